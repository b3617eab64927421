/*
 * Declares contracts for supplying authentication headers and for receiving start and completion
 * events of single and bulk document uploads; bulk completion maps each UploadRequest to a success
 * flag.
 */
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public interface IAuthMethod
    {
        // Methode voor authenticatie
        Dictionary<string, string> GetHeaders();
    }

    public interface IBulkUploadListener
    {
        void UploadStarted();
        void UploadCompleted(Dictionary<UploadRequest, bool> results);
    }

    public interface IUploadListener<T> where T : Document
    {
        void UploadStarted();
        void UploadCompleted(T result);
    }
}
