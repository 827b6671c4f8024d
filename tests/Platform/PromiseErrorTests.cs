/*
 * Checks how promises carry a failure. A read of an absent file settles at once with its error,
 * skips Then, runs OnError and is passed on through ForwardTo. Setting an error on a promise with
 * no handler throws back to the caller.
 */
using System.IO;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Promises;
using Xunit;

namespace Game.Tests
{
    [Collection("Platform")]
    public class PromiseErrorTests : IClassFixture<SaveFolder>
    {
        readonly SaveFolder mSaveFolder;

        public PromiseErrorTests(SaveFolder saveFolder)
        {
            mSaveFolder = saveFolder;
        }

        [Fact]
        public void FailedReadRunsErrorCallbackAndForwardsError()
        {
            // Built straight on the fixture's folder, so no environment variable is needed and the
            // platform is not involved.
            var storage = new FileSavegameStorage(mSaveFolder.Path);
            bool thenRan = false;
            System.Exception error = null;

            IPromise<Stream> read = storage.Read("missing");
            read.Then(_ => thenRan = true).OnError(p => error = p.Error);

            Assert.True(read.HasFinished);
            Assert.False(thenRan);
            Assert.IsType<FileNotFoundException>(error);
            Assert.Throws<PromiseHasError>(() => read.Value);

            // The mapping to Length never runs; the target promise receives the read's
            // FileNotFoundException instead.
            Promise<long> length = storage.Read("missing").ForwardTo(new Promise<long>(false), stream => stream.Length);
            Assert.IsType<FileNotFoundException>(length.Error);
        }

        [Fact]
        public void UnhandledErrorIsThrownToTheSetter()
        {
            var promise = new Promise<Nothing>();
            var thrown = Assert.Throws<PromiseHasError>(() => promise.Set(new PlatformException(PlatformError.StorageDeleteError)));
            Assert.Equal(PlatformError.DeleteError, ((PlatformException)thrown.InnerException).PlatformError);
            Assert.True(promise.HasFinished);
        }
    }
}
