/*
 * Queues files for upload through metadata files stored beside them and uploads them in a
 * three-step exchange with the server. CreateUploadRequest moves a file into place and writes its
 * UploadRequest as JSON to a .txt file, and GetRequests reads those files back so pending requests
 * can be found again. FileSyncer is a lazily created shared instance that needs Initialize with a
 * delegate before any upload. Each upload asks the delegate for a temp document holding an upload
 * URL, puts the bytes to Azure, confirms through the delegate and then deletes the local files.
 * Single uploads can then poll the delegate until the server reports the document processed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AldeVia.Mobile.Domain;
using Newtonsoft.Json;

namespace BrireZo.Mobile.Domain
{
    public class UploadRequest
    {
        /// <summary>
        /// Json.NET can rebuild the request from its metadata file through this constructor by
        /// matching parameter names to properties.
        /// </summary>
        public UploadRequest(Guid objectId, string filePath, string metaDataPath, DocumentType documentType, Guid? originalDocumentId = null)
        {
            ObjectId = objectId;
            FilePath = filePath;
            MetaDataPath = metaDataPath;
            DocumentType = documentType;
            OriginalDocumentId = originalDocumentId;
        }

        public Guid ObjectId { get; set; }
        public string FilePath { get; set; }
        public DocumentType DocumentType { get; set; }
        public Guid? OriginalDocumentId { get; set; }
        public string MetaDataPath { get; set; }
    }

    public class FileSyncer
    {
        /// <summary>
        /// Guards only the creation of the instance; uploads themselves do not take this lock.
        /// </summary>
        private static object _lockObj = new object();

        private IFileSyncerDelegate _delegate;
        private static FileSyncer _instance;

        /// <summary>
        /// The second null test inside the lock stops two threads that both passed the first test
        /// from each creating an instance.
        /// </summary>
        public static FileSyncer Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new FileSyncer();
                        }
                    }
                }
                return _instance;
            }
        }

        private FileSyncer()
        {

        }

        /// <summary>
        /// Must run before any upload. Calling it again replaces the delegate for all later
        /// uploads, since every caller shares one instance.
        /// </summary>
        public void Initialize(IFileSyncerDelegate @delegate)
        {
            _delegate = @delegate;
        }

        /// <summary>
        /// The checks run before the list is looked at, so an empty list still throws when the
        /// syncer is uninitialized, logged out or without storage permission. The listener only
        /// hears of non-empty batches.
        /// </summary>
        public async Task UploadFiles(List<UploadRequest> files, IBulkUploadListener listener = null)
        {
            PreUploadChecks();
            if (files.Any())
            {
                listener?.UploadStarted();
                // Files upload one at a time, and the listener gets a map from each request to
                // whether it succeeded.
                var results = await TryUploadFiles(files);
                listener?.UploadCompleted(results);
            }
        }

        /// <summary>
        /// A missing delegate is reported as ArgumentException before any of its members is read;
        /// CheckUploadPreferences runs only after both checks pass.
        /// </summary>
        private void PreUploadChecks()
        {
            if (_delegate == null) throw new ArgumentException("Initialize() has not been called.");
            if (!_delegate.IsLoggedIn) throw new FileSyncerException(FileSyncerExceptionType.InvalidLogin);
            if (!_delegate.HasStoragePermission) throw new FileSyncerException(FileSyncerExceptionType.MissingStoragePermission);
            _delegate.CheckUploadPreferences();
        }

        /// <summary>
        /// With a listener and a returned document, completion is reported later by CheckProgress;
        /// otherwise the listener hears at once, with null when the upload failed.
        /// </summary>
        public async Task UploadFile<T>(UploadRequest request, IUploadListener<T> listener = null) where T : Document
        {
            PreUploadChecks();
            listener?.UploadStarted();
            var resultDocument = await TryUploadFile<T>(request);

            if (resultDocument != null && listener != null)
            {
                CheckProgress(resultDocument, listener);
            }
            else
            {
                listener?.UploadCompleted(resultDocument);
            }
        }

        /// <summary>
        /// Polls every 2 seconds for up to 30 ticks, which is about 60 seconds. Each upload has its
        /// own timer, so each listener hears of its own document. A check that fails counts as not
        /// processed yet.
        /// </summary>
        private void CheckProgress<T>(T resultDocument, IUploadListener<T> listener) where T : Document
        {
            var progressTimeout = 30;
            Log("Start checking progress");

            System.Threading.Timer progressTimer = null;
            // The timer callback captures progressTimeout and progressTimer. Each tick counts down
            // before checking, so the 30th tick ends polling even when the check is still false.
            progressTimer = new System.Threading.Timer(async state =>
            {
                progressTimeout--;

                bool processed = false;
                try
                {
                    processed = await _delegate.IsProcessed<T>(resultDocument);
                }
                catch (Exception e)
                {
                    AccessContext.Logger.LogException(e);
                }

                Log($"Processed:{processed}");

                if (processed || progressTimeout <= 0)
                {
                    progressTimer.Dispose();
                    Log(processed ? "File was processed." : "Process timed out (took >60s)");
                    // A timeout hands the listener null rather than the uploaded document.
                    listener.UploadCompleted(processed ? resultDocument : default(T));
                }
            }, null, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2));
        }

        private async Task<Dictionary<UploadRequest, bool>> TryUploadFiles(List<UploadRequest> files)
        {
            var result = new Dictionary<UploadRequest, bool>();
            Log($"Preparing to upload {files.Count} files");
            foreach (var file in files)
            {
                // A failed upload is recorded as false and does not stop the rest, since
                // TryUploadFile catches its own exceptions. The same request instance listed twice
                // makes Add throw.
                var success = await TryUploadFile<Document>(file) != null;
                result.Add(file, success);
            }
            return result;
        }

        private async Task<T> TryUploadFile<T>(UploadRequest uploadRequest) where T : Document
        {
            try
            {
                var path = uploadRequest.FilePath;
                // An empty object id or a missing file returns null and leaves the file and its
                // metadata in place.
                if (uploadRequest.ObjectId == Guid.Empty) return default(T);
                if (!File.Exists(path)) return default(T);
                var imageBytes = await File.ReadAllBytesAsync(path);
                // An empty file is dropped: its file and metadata are deleted rather than kept for
                // another try.
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    Log("Won't run as bytes are not valid.");
                    RemoveRequest(uploadRequest);
                    return default(T);
                }

                var type = uploadRequest.DocumentType;
                // The server gets a random .tmp name along with the original file name when the
                // temp document is requested.
                var tempFileName = Guid.NewGuid().ToString() + ".tmp";
                var fileName = new FileInfo(path).Name;
                Log("Getting temp document from server");

                var tempDocument = await _delegate.GetTempDocument<T>(type, tempFileName, fileName);

                Log("Temp document received " + (tempDocument != null ? "successfully" : "with failure"));

                // The temp document's Path holds the upload URL. It is taken out and cleared
                // before the document is sent back, and size, time and owning object are filled in
                // from the local request.
                var sasUrl = tempDocument.Path;
                tempDocument.Path = null;
                tempDocument.TimeStamp = DateTimeOffset.Now;
                tempDocument.FileSize = imageBytes.Length;
                tempDocument.ObjectId = uploadRequest.ObjectId;

                Log("Uploading to Azure");
                // An exception here or in the confirm is caught below and returns null, so the
                // files stay in place.
                await AzureDomain.UploadBlob(sasUrl, imageBytes);
                Log("Upload to Azure completed");

                Log("Confirming to BrireZo");
                var res = await _delegate.PutDocument<T>(tempDocument, uploadRequest.OriginalDocumentId);

                Log("Confirm completed " + (res != null ? "successfully" : "with failure"));

                // The files stay for a later retry when the confirm returns null.
                if (res != null) RemoveRequest(uploadRequest);

                return res;
            }
            catch (Exception e)
            {
                AccessContext.Logger.LogException(e);
            }
            return default(T);
        }

        private void Log(string value)
        {
        }

        /// <summary>
        /// Deletion runs in the background without being awaited, so the upload result can return
        /// before the files are gone.
        /// </summary>
        private void RemoveRequest(UploadRequest uploadRequest)
        {
            Task.Run(async () =>
            {
                Log("Removing files");
                var removeList = new List<string>();
                removeList.Add(uploadRequest.MetaDataPath);
                removeList.Add(uploadRequest.FilePath);
                await FileHelper.RemoveFiles(removeList);
            });
        }

        /// <summary>
        /// The metadata file sits beside the file, with .txt appended to the full name: photo.jpg
        /// gives photo.jpg.txt.
        /// </summary>
        private string GetMetaDataFile(string imageFilePath)
        {
            var file = new FileInfo(imageFilePath);
            var fileName = file.Name;
            return Path.Combine(file.Directory.FullName, fileName + ".txt");
        }

        /// <summary>
        /// Returns null for a missing source. The file is moved first and the metadata written
        /// beside its new path, so GetRequests finds both in the target folder.
        /// </summary>
        public async Task<UploadRequest> CreateUploadRequest(string sourceFilePath, string targetPath, Guid objectId, DocumentType type, Guid? originalDocumentId = null)
        {
            if (!File.Exists(sourceFilePath)) return null;
            await FileHelper.MoveFile(sourceFilePath, targetPath);

            var metaDataFile = GetMetaDataFile(targetPath);
            var uploadRequest = new UploadRequest(objectId, targetPath, metaDataFile, type, originalDocumentId);
            var json = JsonConvert.SerializeObject(uploadRequest);
            await File.WriteAllTextAsync(metaDataFile, json);

            // A .nomedia file in the target folder tells Android media scanners to skip the queued
            // files.
            var noMediaFilePath = Path.Combine(new FileInfo(uploadRequest.FilePath).Directory.FullName, ".nomedia");
            if (!File.Exists(noMediaFilePath))
            {
                File.Create(noMediaFilePath).Dispose();
            }

            return uploadRequest;
        }

        /// <summary>
        /// Every .txt file in each folder is treated as metadata. One that fails to read or parse
        /// is deleted along with the file named by stripping .txt, so photo.jpg.txt takes photo.jpg
        /// with it and a broken entry does not come back.
        /// </summary>
        public async Task<List<UploadRequest>> GetRequests(params string[] folders)
        {
            var result = new List<UploadRequest>();
            foreach (var folder in folders)
            {
                var methdataFiles = await FileHelper.GetAllFiles(folder, $"*.txt");
                foreach (var metadataFile in methdataFiles)
                {
                    try
                    {
                        var json = await File.ReadAllTextAsync(metadataFile);
                        UploadRequest req = JsonConvert.DeserializeObject<UploadRequest>(json);
                        if (req == null)
                            throw new ArgumentException("Invalid metadatafile");
                        result.Add(req);
                    }
                    catch
                    {
                        var imageFile = Path.Combine(Path.GetDirectoryName(metadataFile), Path.GetFileNameWithoutExtension(metadataFile));
                        await FileHelper.RemoveFiles(new List<string> { metadataFile, imageFile });
                    }
                }
            }
            return result;
        }
    }
}
