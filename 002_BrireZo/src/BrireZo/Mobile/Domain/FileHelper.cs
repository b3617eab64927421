/*
 * Wraps file system work in tasks started with Task.Factory.StartNew so callers can await it:
 * listing a folder's files, deleting one or many files, moving a file, and deleting a whole
 * directory tree. The remove, move and clear operations catch exceptions and log them through
 * AccessContext.Logger, so awaiting them does not throw for file system errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BrireZo.Mobile.Domain
{
    public class FileHelper
    {
        public static Task<List<string>> GetAllFiles(string folder, string searchPattern = null)
        {
            return Task.Factory.StartNew(() =>
            {
                var ret = new List<string>();
                // A missing folder gives an empty list rather than an error, and a null
                // searchPattern matches all files.
                if(Directory.Exists(folder))
                {
                    var files = Directory.GetFiles(folder, searchPattern ?? "*");
                    if(files.Length == 0)
                    {
                        return ret;
                    }

                    ret.AddRange(files.ToList());
                }
                return ret;
            });
        }

        public static Task RemoveFile(string filePath)
        {
            return Task.Factory.StartNew(() =>
            {
                // Null or empty paths are skipped without logging.
                if (!String.IsNullOrEmpty(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch(Exception e)
                    {
                        AccessContext.Logger.LogException(e);
                    }
                }
            });
        }

        public static Task MoveFile(string fromFilePath, string toFilePath)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var fileInfoFrom = new FileInfo(fromFilePath);
                    var fileInfoTo = new FileInfo(toFilePath);
                    // A missing source ends the task quietly. The target's directory is created
                    // first so File.Move has a place to put the file, and an existing target file
                    // makes File.Move throw, which is logged.
                    if (!fileInfoFrom.Exists)
                    {
                        return;
                    }
                    if (!fileInfoTo.Directory.Exists)
                    {
                        fileInfoTo.Directory.Create();
                    }
                    File.Move(fromFilePath, toFilePath);
                }
                catch (Exception e)
                {
                    AccessContext.Logger.LogException(e);
                }
            });
        }

        /// <summary>
        /// Starts one removal task per path and completes when all have finished; since RemoveFile
        /// catches its own delete errors, this task does not fault from them.
        /// </summary>
        public static Task RemoveFiles(List<string> files)
        {
            var tasks = new List<Task>();
            foreach (var file in files)
            {
                tasks.Add(RemoveFile(file));
            }
            return Task.WhenAll(tasks.ToArray());
        }

        public static Task ClearDirectory(string folder)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // GetAttributes throws for a path that does not exist, so a missing folder
                    // ends in the logger. An existing folder is deleted with all its contents.
                    bool isDir = File.GetAttributes(folder).HasFlag(FileAttributes.Directory);
                    if (isDir && Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }
                }
                catch (Exception e)
                {
                    AccessContext.Logger.LogException(e);
                }
            });
        }
    }
}
