/*
 * Stores savegames as plain files under one base directory, which the constructor creates if
 * missing. Every path argument is resolved through GetFullPath, which roots it under that
 * directory and adds an extension. Because file access here is synchronous, results come back as
 * already-resolved promises. Instantiate and InitializeUserStorage have nothing to prepare, and
 * the virtual methods are the points a subclass overrides to delay or fail operations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Platforms.Dalvevio.Promises;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public class FileSavegameStorage : ISavegameStorage
    {
        private readonly string mBasePath;
        private readonly string mExtension;

        public bool IsEnabled => true;
        public bool CanReadModificationTime => true;

        public FileSavegameStorage(string basePath, string extension = "jars")
        {
            // Made absolute so that the StartsWith check in GetFullPath compares against the same
            // form as the full paths returned by GetAvailableSavegames.
            mBasePath = Path.GetFullPath(basePath);
            mExtension = extension;

            if (!Directory.Exists(mBasePath))
            {
                Directory.CreateDirectory(mBasePath);
            }
        }

        public void Dispose()
        {
        }

        public virtual IPromise<Nothing> Instantiate()
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public virtual IPromise<Nothing> InitializeUserStorage()
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public virtual IPromise<IEnumerable<string>> GetAvailableSavegames()
        {
            // Lists only top-level files with the default extension, so files saved with a custom
            // extension are left out. The newest write comes first, and entries are full paths,
            // which GetFullPath keeps rooted as they are.
            return new Promise<IEnumerable<string>>().Set(Directory.GetFiles(mBasePath, "*." + mExtension, SearchOption.TopDirectoryOnly)
                .Select(file => new
                {
                    file,
                    fileInfo = new FileInfo(file)
                })
                .OrderByDescending(a => a.fileInfo.LastWriteTimeUtc)
                .Select(a => a.file)
            );
        }

        public virtual IPromise<Stream> Read(string path, string customExtension = null, StorageOperationFlags operationFlags = StorageOperationFlags.None)
        {
            try
            {
                // Open failures such as a missing file come back as an errored promise instead of
                // being thrown; nothing here disposes the opened stream, so the caller owns it.
                return new Promise<Stream>().Set(File.OpenRead(GetFullPath(path, customExtension)));
            }
            catch (Exception exception)
            {
                return new Promise<Stream>(false).Set(exception);
            }
        }

        public bool Exists(string path, string customExtension = null)
        {
            return File.Exists(GetFullPath(path, customExtension));
        }

        public DateTime? ReadModificationTime(string path, string customExtension = null)
        {
            var fullPath = GetFullPath(path, customExtension);
            return File.Exists(fullPath) ? new FileInfo(fullPath).LastWriteTimeUtc as DateTime? : null;
        }

        public virtual IPromise<Nothing> Delete(string path, string customExtension = null)
        {
            // Unlike Read, exceptions from Delete and Write propagate from the call rather than
            // going into the promise; deleting a missing file is not an error.
            File.Delete(GetFullPath(path, customExtension));
            return new Promise<Nothing>().Set(new Nothing());
        }

        public virtual IPromise<Nothing> Write(StorageParams parameter, MemoryStream data, StorageOperationFlags operationFlags = StorageOperationFlags.None)
        {
            // File.Create overwrites any existing file, and WriteTo writes the whole buffer
            // regardless of the stream's position.
            using (var fs = File.Create(GetFullPath(parameter.Path, parameter.CustomExtension)))
            {
                data.WriteTo(fs);
            }

            return new Promise<Nothing>().Set(new Nothing());
        }

        private string GetFullPath(string path, string customExtension)
        {
            // With base "/saves" and extension "jars", "slot1" becomes "/saves/slot1.jars" and
            // "slot1.jars" only gains the root; with customExtension "bak", "slot1" becomes
            // "/saves/slot1.bak", because a custom extension is always appended.
            if (!path.StartsWith(mBasePath))
            {
                path = Path.Combine(mBasePath, path);
            }

            if (string.IsNullOrEmpty(customExtension))
            {
                // The extension text from Path.GetExtension includes the dot, for example ".jars",
                // so the suffix test matches it.
                if (!Path.GetExtension(path).EndsWith(mExtension))
                {
                    path = path + "." + mExtension;
                }
            }
            else
            {
                path = path + "." + customExtension;
            }

            return path;
        }

        public void WriteModificationTime(DateTime date, string path, string customExtension = null)
        {
            throw new PlatformNotSupportedException();
        }
    }
}
