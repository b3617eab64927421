/*
 * Holds the details of a file kept on the server. The Size setter recomputes SizeLabel through
 * ByteCountToStringFormat, so the label follows the last size assigned.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class HostedFile
    {
        private long _size = 0;
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }

        public string FullFileName
        {
            // A dot is always inserted, so an empty Extension yields a name ending in ".".
            get { return FileName + "." + Extension; }
        }

        public long Size
        {
            get { return _size; }
            set
            {
                _size = value;
                SizeLabel = _size.ByteCountToStringFormat();
            }
        }
        public string SizeLabel { get; set; }
        public DateTimeOffset TimeStamp { get; set; }
        public string Url { get; set; }
        public string ContainerType { get; set; }
    }
}
