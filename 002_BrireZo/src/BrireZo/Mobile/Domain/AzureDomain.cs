/*
 * Uploads a byte array to Azure Blob Storage through a URL that carries its own shared access
 * signature, so no account credentials are set up here.
 */
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage.Blob;
using System;

namespace BrireZo.Mobile.Domain
{
    public class AzureDomain : BaseDomain
    {
        public static Task UploadBlob(string sasUrl, byte[] byteArray)
        {
            var blob = new CloudBlockBlob(new Uri(sasUrl));

            return blob.UploadFromByteArrayAsync(byteArray, 0, byteArray.Length);
        }

        public static void UploadBlob(string path, Action<bool> callback)
        {
        }
    }
}
