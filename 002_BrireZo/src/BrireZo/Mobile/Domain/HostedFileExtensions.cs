/*
 * Turns a storage blob into a HostedFile, reading size and modification time from its properties
 * and name parts from its URI.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Blob;

namespace BrireZo.Mobile.Domain
{
    public static class HostedFileExtensions
    {
        public static HostedFile ToDomain ( this CloudBlockBlob blob )
        {
            // A missing blob or missing properties gives null instead of a HostedFile.
            if ( blob == null ||
                 blob.Properties == null )
            {
                return null;
            }

            var properties = blob.Properties;
            var url       = blob.Uri.ToString();

            // For a blob named "docs/report.pdf", Extension is "pdf" with the dot removed and
            // ContainerType is "docs", the first path segment. Without LastModified, the time
            // stamp falls back to the current UTC time.
            var result = new HostedFile
            {
                Size        = properties.Length,
                TimeStamp   = properties.LastModified ?? (DateTime.UtcNow.UtcAsOffset()),
                Url         = url,
                FileName    = Path.GetFileNameWithoutExtension ( url ),
                Extension   = Path.GetExtension ( url ).Replace ( ".", "" ),
                ContainerType   = blob.Name.Split ( '/' ).FirstOrDefault()
            };

            return result;
        }
    }
}
