// Device stand-in: Java.IO.File over the host file system, written from what the app calls.
using System.IO;

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }

        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        public File ParentFile => System.IO.Path.GetDirectoryName(AbsolutePath) is string parent ? new File(parent) : null;

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            System.IO.File.WriteAllBytes(Path, new byte[0]);
            return true;
        }

        /// <summary>
        /// Only files are deleted; a directory gives false here, unlike Java, which also deletes an
        /// empty directory.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(Path))
                return false;
            System.IO.File.Delete(Path);
            return true;
        }

        /// <summary>
        /// The directory is created when missing and the prefix length goes unchecked, unlike Java,
        /// which throws in both cases.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            Directory.CreateDirectory(directory.Path);
            var file = new File(directory, prefix + System.Guid.NewGuid().ToString("N").Substring(0, 12) + suffix);
            file.CreateNewFile();
            return file;
        }

        public override string ToString() => Path;
    }
}
