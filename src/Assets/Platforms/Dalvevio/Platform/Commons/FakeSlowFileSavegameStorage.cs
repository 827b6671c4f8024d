/*
 * Wraps the disk-backed save storage to imitate a slow device. Each operation returns a pending
 * promise at once and runs the base operation only after a per-operation delay on the application
 * clock, then forwards that operation's outcome. Static flags force a single failing read or
 * write, and each flag clears as soon as it fires. The delays run as coroutines started through
 * the platform's Application, so they advance only while that service runs frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Assets.Platforms.Dalvevio.Promises;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public class FakeSlowFileSavegameStorage : FileSavegameStorage
    {
        private readonly IPlatform mPlatform;

        /// <summary>
        /// These flags are static, so they apply to every instance; set one to true to make only
        /// the next matching call fail.
        /// </summary>
        public static bool FAKE_READ_ERROR;
        public static bool FAKE_WRITE_CORRUPTED_ERROR;
        public static bool FAKE_WRITE_OUT_OF_STORAGE_ERROR;

        public FakeSlowFileSavegameStorage(IPlatform platform, string basePath, string extension = "jars") : base(basePath, extension)
        {
            mPlatform = platform;
        }

        public override IPromise<Nothing> Instantiate()
        {
            var promise = new Promise<Nothing>();
            // The base Instantiate starts only after 2 seconds, and the caller's promise stays
            // pending until then.
            Delay(() => base.Instantiate().ForwardTo(promise), 2);

            return promise;
        }

        public override IPromise<Nothing> InitializeUserStorage()
        {
            var promise = new Promise<Nothing>();
            Delay(() => base.InitializeUserStorage().ForwardTo(promise), 2);

            return promise;
        }


        public override IPromise<IEnumerable<string>> GetAvailableSavegames()
        {
            var promise = new Promise<IEnumerable<string>>();
            Delay(() => Forward(() => base.GetAvailableSavegames(), promise));

            return promise;
        }

        public override IPromise<Stream> Read(string path, string customExtension = null, StorageOperationFlags operationFlags = StorageOperationFlags.None)
        {
            var promise = new Promise<Stream>();

            if (FAKE_READ_ERROR)
            {
                // The flag is cleared before scheduling, so only this read fails; a plain
                // Exception arrives after 0.5 seconds.
                FAKE_READ_ERROR = false;

                Delay(() => { promise.Set(new Exception()); }, 0.5f);
            }
            else
            {
                Delay(() => base.Read(path, customExtension, operationFlags).ForwardTo(promise), 0.5f);
            }
            return promise;
        }

        public override IPromise<Nothing> Write(StorageParams parameter, MemoryStream data, StorageOperationFlags operationFlags = StorageOperationFlags.None)
        {
            var promise = new Promise<Nothing>();
            // Snapshots the bytes at call time, so the delayed write stores what was passed in
            // even if the caller reuses its stream; the copy is disposed on both the success path
            // and the error path.
            var copy = new MemoryStream(data.ToArray());

            // Corruption is checked first, so when both flags are set only the corrupted error
            // fires; the out-of-storage flag stays set for the next write.
            if (FAKE_WRITE_CORRUPTED_ERROR)
            {
                FAKE_WRITE_CORRUPTED_ERROR = false;

                Delay(() => { promise.Set(new PlatformException(PlatformError.StorageCorrupted)); }, 0.5f);
            }
            else if (FAKE_WRITE_OUT_OF_STORAGE_ERROR)
            {
                FAKE_WRITE_OUT_OF_STORAGE_ERROR = false;

                Delay(() => { promise.Set(new PlatformException(PlatformError.StorageOutOfStorage)); }, 0.5f);
            }
            else
            {
                Delay(() =>
                {
                    IPromise<Nothing> written;
                    try
                    {
                        written = base.Write(parameter, copy, operationFlags);
                    }
                    catch (Exception e)
                    {
                        copy.Dispose();
                        promise.Set(e);
                        return;
                    }
                    written.Then(action =>
                    {
                        copy.Dispose();
                        promise.Set(action.Value);
                    }).OnError(action =>
                    {
                        copy.Dispose();
                        promise.Set(action.Error);
                    });
                }, 0.5f);
            }
            return promise;
        }

        public override IPromise<Nothing> Delete(string path, string customExtension = null)
        {
            var promise = new Promise<Nothing>();
            Delay(() => Forward(() => base.Delete(path, customExtension), promise), 3);
            return promise;
        }

        /// <summary>
        /// The base operations throw rather than fail their promise, so a throw fails the
        /// caller's promise instead of escaping the coroutine.
        /// </summary>
        private static void Forward<T>(Func<IPromise<T>> operation, Promise<T> promise)
        {
            IPromise<T> started;
            try
            {
                started = operation();
            }
            catch (Exception e)
            {
                promise.Set(e);
                return;
            }
            started.ForwardTo(promise);
        }

        /// <summary>
        /// The default one-second delay is the one GetAvailableSavegames uses.
        /// </summary>
        private void Delay(Action action, float delay = 1)
        {
            mPlatform.Application.StartCoroutine(StartCoroutine(action, delay));
        }

        private IEnumerator StartCoroutine(Action action, float delay)
        {
            // The target is computed once and the loop yields one frame per pass, so the action
            // runs on the first frame where Time reaches it; for example, at Time 10.0 with a
            // delay of 0.5 it runs on the first frame with Time at or above 10.5.
            var targetTime = mPlatform.Application.Time + delay;

            while (targetTime > mPlatform.Application.Time)
            {
                yield return null;
            }

            action?.Invoke();
        }
    }
}
