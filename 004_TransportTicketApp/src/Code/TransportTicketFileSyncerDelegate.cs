/*
 * Answers the file syncer's questions about login state, storage permission and upload
 * preferences, and performs its document operations. Each document method creates a new
 * TransportTicketDocumentDomain and turns that domain's callback-style call into a Task with
 * AsyncUtils.AsAsync; the Task's result is the value that the domain passes to the callback.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;

namespace TransportTicketApp.Code
{
    public class TransportTicketFileSyncerDelegate : IFileSyncerDelegate
    {
        #region Variables

        Context _context;

        #endregion

        #region Constructor

        public TransportTicketFileSyncerDelegate(Context context)
        {
            _context = context;
        }

        #endregion

        #region IFileSyncerDelegate

        public bool IsLoggedIn
        {
            // The user counts as logged in exactly when the static application user is set.
            get { return TransportTicketApplication.TransportTicketUser != null; }
        }

        public virtual bool HasStoragePermission
        {
            get
            {
                // Both the write and the read external storage permissions are passed to one
                // check.
                return PermissionHelper.HasPermission(
                    _context,
                    Android.Manifest.Permission.WriteExternalStorage,
                    Android.Manifest.Permission.ReadExternalStorage
                );
            }
        }

        /// <summary>
        /// Always allows uploads; the method is virtual so a subclass can return false.
        /// </summary>
        public virtual bool CheckUploadPreferences()
        {
            return true;
        }

        /// <summary>
        /// AsAsync hands the three arguments and a completion callback to the delegate, which
        /// forwards them to the domain.
        /// </summary>
        public Task<T> GetTempDocument<T>(DocumentType type, string fileName, string originalFileName) where T : Document
        {
            return AsyncUtils.AsAsync<DocumentType, string, string, T>(type, fileName, originalFileName,
                delegate (DocumentType arg1, string arg2, string arg3, Action<T> callback)
                {
                    new TransportTicketDocumentDomain().GetTempDocument(arg1, arg2, arg3, callback);
                });
        }

        /// <summary>
        /// The Task completes with the document that the domain's PutDocument passes to its
        /// callback.
        /// </summary>
        public Task<T> PutDocument<T>(T tempDocument, Guid? originalDocumentId) where T : Document
        {
            return AsyncUtils.AsAsync<T, Guid?, T>(tempDocument, originalDocumentId, delegate (T arg1, Guid? arg2, Action<T> arg3)
            {
                new TransportTicketDocumentDomain().PutDocument(arg1, arg2, arg3);
            });
        }

        /// <summary>
        /// The Task completes with the processed flag that the domain reports through its callback.
        /// </summary>
        public Task<bool> IsProcessed<T>(T doc) where T : Document
        {
            return AsyncUtils.AsAsync<T, bool>(doc, delegate (T arg1, Action<bool> arg2)
            {
                new TransportTicketDocumentDomain().IsProcessed(arg1, arg2);
            });
        }

        #endregion
    }
}
