/*
 * Runs the FileSyncer upload queue against the local blob storage emulator, with this class acting
 * as its IFileSyncerDelegate in place of the server. GetTempDocument hands out a document whose
 * Path is a short-lived write signature for a blob. PutDocument confirms the document or refuses
 * it with null, depending on _confirm. IsProcessed fails the first check of every document and
 * answers true on the next. The test queues one refused upload and then two confirmed ones, and
 * checks that each listener gets its own document and that the refused files stay on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using AldeVia.Mobile.Domain.Helpers;
using BrireZo.Mobile.Domain;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Job 16's upload queue (002 FileSyncer) against Azurite, with the BrireZo side answered here.</summary>
    public class FileSyncerTests : IFileSyncerDelegate
    {
        /// <summary>
        /// A fresh temp folder per instance holds the source files and the queued copies.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("ttapp-uploads-").FullName;
        /// <summary>
        /// The development storage setting reaches the local emulator; the test creates the
        /// container before any upload.
        /// </summary>
        private readonly CloudBlobContainer _container = CloudStorageAccount.Parse("UseDevelopmentStorage=true").CreateCloudBlobClient().GetContainerReference("documents");
        /// <summary>
        /// Ids of the documents checked once; IsProcessed locks it because checks may come from
        /// different threads.
        /// </summary>
        private readonly HashSet<Guid> _checked = new HashSet<Guid>();
        /// <summary>
        /// Read by PutDocument, where false means a refused confirm.
        /// </summary>
        private bool _confirm = true;

        [Fact]
        public async Task EachUploadHearsOfItsOwnDocumentAndAFailedConfirmKeepsTheQueuedFiles()
        {
            AccessContext.Logger = new EmptyLogger();
            await _container.CreateIfNotExistsAsync();
            // Must run before any request is created, with this object as the delegate.
            FileSyncer.Instance.Initialize(this);

            _confirm = false;
            var refused = await Queue("refused.jpg");
            var none = new Listener();
            await FileSyncer.Instance.UploadFile(refused, none);
            // A refused confirm still tells the listener, with a null document.
            Assert.Null(await none.Completed.Task);

            _confirm = true;
            var (first, second) = (new Listener(), new Listener());
            await FileSyncer.Instance.UploadFile(await Queue("first.jpg"), first);
            await FileSyncer.Instance.UploadFile(await Queue("second.jpg"), second);
            // Twenty seconds leaves room for each document's failed first check and the check
            // after it.
            var done = await Task.WhenAll(first.Completed.Task, second.Completed.Task).WaitAsync(TimeSpan.FromSeconds(20));
            // Each listener receives the document of its own upload, in the order queued.
            Assert.Equal(("first.jpg", "second.jpg"), (done[0].Name, done[1].Name));
            // Both the queued file and its metadata file stay behind for the refused upload.
            Assert.True(File.Exists(refused.FilePath) && File.Exists(refused.MetaDataPath));
        }

        private Task<UploadRequest> Queue(string name)
        {
            var source = Path.Combine(_folder, "source-" + name);
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
            // Writes a three-byte source file and queues it under the given name with a new Guid
            // and DocumentType.License.
            return FileSyncer.Instance.CreateUploadRequest(source, Path.Combine(_folder, name), Guid.NewGuid(), DocumentType.License);
        }

        public bool IsLoggedIn => true;
        public bool HasStoragePermission => true;
        public bool CheckUploadPreferences() => true;

        public Task<T> GetTempDocument<T>(DocumentType type, string fileName, string originalFileName) where T : Document
        {
            var blob = _container.GetBlockBlobReference(fileName);
            var document = Activator.CreateInstance<T>();
            document.Id = Guid.NewGuid();
            document.Name = originalFileName;
            // The blob address plus a write-only signature valid for five minutes, which the
            // upload uses as its target.
            document.Path = blob.Uri + blob.GetSharedAccessSignature(new SharedAccessBlobPolicy { Permissions = SharedAccessBlobPermissions.Write, SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddMinutes(5) });
            return Task.FromResult(document);
        }

        /// <summary>
        /// Null is the refusal that leaves the queued files in place.
        /// </summary>
        public Task<T> PutDocument<T>(T tempDocument, Guid? originalDocumentId) where T : Document => Task.FromResult(_confirm ? tempDocument : null);

        /// <summary>The first check of each document fails as on a dropped connection; the next finds it processed.</summary>
        public Task<bool> IsProcessed<T>(T resultDocument) where T : Document
        {
            // HashSet.Add returns true only the first time an id is added, so only that first
            // check throws.
            lock (_checked)
                if (_checked.Add(resultDocument.Id))
                    throw new HttpRequestException("connection lost");
            return Task.FromResult(true);
        }

        private sealed class Listener : IUploadListener<Document>
        {
            /// <summary>
            /// TrySetResult, so a repeated completion does not throw.
            /// </summary>
            public readonly TaskCompletionSource<Document> Completed = new TaskCompletionSource<Document>();
            public void UploadStarted() { }
            public void UploadCompleted(Document result) => Completed.TrySetResult(result);
        }
    }
}
