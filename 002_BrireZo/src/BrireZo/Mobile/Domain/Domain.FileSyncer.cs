/*
 * Declares what a file syncer asks of its host: login and storage-permission state, an
 * upload-preferences check, and asynchronous document steps typed by the same Document subtype T.
 */
using System;
using System.Threading.Tasks;
using MobileClocking;
using BrireZo.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public interface IFileSyncerDelegate
    {
        Boolean IsLoggedIn { get; }

        Boolean HasStoragePermission { get; }

        Boolean CheckUploadPreferences();

        Task<T> GetTempDocument<T>(DocumentType type, String fileName, String originalFileName) where T : Document;

        Task<T> PutDocument<T>(T tempDocument, Guid? originalDocumentId) where T : Document;

        Task<Boolean> IsProcessed<T>(T resultDocument) where T : Document;
    }
}
