/*
 * Builds the upload folder paths once, on first use of the class: a TransportTicketApp folder
 * under external Pictures, its uploads folder, and temp and registrations folders inside that. No
 * directory is created.
 */
using System;
using System.IO;
using Android.OS;

namespace TransportTicketApp
{
    public class FolderPaths
    {
        static readonly string ImageFolderPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryPictures, "TransportTicketApp");
        public static readonly string UploadFolderPath = Path.Combine(FolderPaths.ImageFolderPath, "uploads");
        public static readonly string TempUploadFolderPath = Path.Combine(FolderPaths.UploadFolderPath, "temp");
        public static readonly string RegistrationsUploadFolderPath = Path.Combine(FolderPaths.UploadFolderPath, "registrations");
    }
}
