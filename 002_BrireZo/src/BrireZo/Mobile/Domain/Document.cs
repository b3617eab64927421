/*
 * Describes a stored file and the object it belongs to, with its type, name, extension, size and
 * time stamp. ThumbnailDocument is a distinct subtype with no members of its own.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class Document
    {
        public Guid Id { get; set; }
        public Guid CompanyId { get; set; }
        public Guid ObjectId { get; set; }
        public DocumentType DocumentType { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public long FileSize { get; set; }
        public DateTimeOffset TimeStamp { get; set; }

        /// <summary>
        /// Joins name and extension with a dot, so FileName report and FileExtension pdf give
        /// report.pdf.
        /// </summary>
        public string FullFileName { get { return $"{FileName}.{FileExtension}"; } }
        public string Path { get; set; }
        public string TempFile { get; set; }
    }

    /// <summary>
    /// The thumbnail document of a resource's profile picture.
    /// </summary>
    public class ThumbnailDocument : Document
    {
    }
}
