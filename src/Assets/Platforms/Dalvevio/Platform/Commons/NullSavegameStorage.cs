/*
 * Storage that keeps nothing. Every operation succeeds at once with an already-resolved promise
 * and either discards data or returns empty data. Reads give a fresh empty stream, listing gives
 * an empty list, Exists is always false and no modification time is ever known, so callers see a
 * working store that stays empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Platforms.Dalvevio.Promises;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public class NullSavegameStorage : ISavegameStorage
    {
        public void Dispose()
        {
        }

        public bool IsEnabled => true;
        /// <summary>
        /// Reports true, yet ReadModificationTime always returns null, so callers checking this
        /// flag must still handle null.
        /// </summary>
        public bool CanReadModificationTime => true;

        public IPromise<Nothing> Instantiate()
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public IPromise<Nothing> InitializeUserStorage()
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public IPromise<IEnumerable<string>> GetAvailableSavegames()
        {
            return new Promise<IEnumerable<string>>().Set(new List<string>());
        }

        public IPromise<Stream> Read(string path, string customExtension = null, StorageOperationFlags operationFlags = StorageOperationFlags.None)
        {
            // A new empty stream is returned on every call, so reading any path yields zero bytes.
            return new Promise<Stream>().Set(new MemoryStream());
        }

        /// <summary>
        /// The passed stream is neither read nor disposed, so the caller keeps ownership of it.
        /// </summary>
        public IPromise<Nothing> Write(StorageParams parameter, MemoryStream stream, StorageOperationFlags operationFlags = StorageOperationFlags.None)
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public bool Exists(string path, string customExtension = null)
        {
            return false;
        }

        public DateTime? ReadModificationTime(string path, string customExtension = null)
        {
            return null;
        }

        public IPromise<Nothing> Delete(string path, string customExtension = null)
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public string GetNextCustomSavePath()
        {
            return "";
        }

        public void WriteModificationTime(DateTime date, string path, string customExtension = null)
        {
        }
    }
}
