/*
 * Packs a list of files and directories, named relative to a base directory, into a new zip
 * archive and records its own progress in a log list. CreateSample logs its inputs, makes the base
 * the process current directory, creates the archive and passes each name to Compress, which adds
 * entries and appends to the same list. The list is then written into the archive as
 * LogsCollector.txt. The result is 0 on success and 1 on failure, and the log is written beside
 * the output path only when an exception escapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace DalviVia.LogsCollector
{
    internal class Compressor
    {
        /// <summary>
        /// Shared by both methods; its contents become LogsCollector.txt inside the archive or,
        /// when an exception escapes, the _error.log file.
        /// </summary>
        private readonly List<string> _logs = new List<string>();

        internal int CreateSample(string outPathname, string baseCatalog, string[] names)
        {
            try
            {
                _logs.Add(DateTime.Now.ToString() + "  Start ZipArchive" + outPathname);
                _logs.Add(DateTime.Now.ToString() + "\toutPathname = \"" + outPathname + "\"");
                _logs.Add(DateTime.Now.ToString() + "\tbaseCatalog = \"" + baseCatalog + "\"");
                _logs.Add(DateTime.Now.ToString() + "\tnames = \"" + string.Join(";", names) + "\"");

                // From here on, relative names and Compress's Path.Combine with the current
                // directory resolve against baseCatalog; the change applies to the whole process.
                Environment.CurrentDirectory = baseCatalog;

                // Refuses to overwrite an existing archive or to create a missing folder; this
                // early 1 returns without writing an error log.
                if (!Directory.Exists(Path.GetDirectoryName(outPathname)) || File.Exists(outPathname))
                    return 1;

                using (var zipArchive = ZipFile.Open(outPathname, ZipArchiveMode.Create))
                {
                    foreach (string name in names)
                    {
                        try
                        {
                            // A failure for one name is logged and the loop moves on to the next,
                            // so one bad name doesn't lose the rest.
                            Compress(name, zipArchive);
                        }
                        catch (Exception ex)
                        {
                            _logs.Add(DateTime.Now.ToString() + " # Compress exception: " + ex);
                        }
                    }


                    _logs.Add(DateTime.Now.ToString() + "  End ZipArchive");
                    // The count is read before this line is added, so it excludes this line.
                    _logs.Add(DateTime.Now.ToString() + "  Add LogsCollector.txt  (" + _logs.Count + ")");
                    using (var entryStream = zipArchive.CreateEntry("LogsCollector.txt", CompressionLevel.Fastest).Open())
                    using (var writer = new BinaryWriter(entryStream))
                        writer.Write(String.Join("\r\n", _logs).ToCharArray());
                }

                return 0;
            }
            catch (Exception ex)
            {
                _logs.Add(DateTime.Now.ToString() + " # Main exception: " + ex);
            }

            // Reached only after an exception; for example, if out.zip fails, out.zip_error.log
            // receives the log.
            File.WriteAllText(outPathname + "_error.log", string.Join("\r\n", _logs));

            return 1;
        }


        private void Compress(string path, ZipArchive zip)
        {
            _logs.Add(DateTime.Now.ToString() + "  Compress " + path);

            var fileInfo = new FileInfo(path);

            // Only a positive attribute value with the Directory flag takes the directory branch;
            // anything else, including a missing path, goes to the file branch, where a missing
            // file is logged and skipped.
            if (fileInfo.Attributes > 0 && fileInfo.Attributes.HasFlag(FileAttributes.Directory))
            {
                var files = Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).ToList();

                _logs.Add(DateTime.Now.ToString() + "    files.Count = " + files.Count);

                foreach (string f in files)
                {
                    try
                    {
                        var fi = new FileInfo(f);
                        if (!fi.Exists)
                            continue;

                        _logs.Add(DateTime.Now.ToString() + "     fileSize = " + fi.Length + "  " + fi.FullName + " => " + f);

                        // The entry name keeps the enumerated path, so folder structure is
                        // preserved: base C:\App with name logs reads C:\App\logs\a.txt and stores
                        // it as logs\a.txt.
                        zip.CreateEntryFromFile(Path.Combine(Environment.CurrentDirectory, f), f);
                    }
                    catch (IOException)
                    {
                        // An IOException, such as one from a file held open elsewhere, is retried
                        // by copying the file into a new temp folder named by a GUID and zipping
                        // the copy under the original entry name.
                        string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                        try
                        {
                            Directory.CreateDirectory(filePath);
                            var fi = new FileInfo(f);
                            File.Copy(f, Path.Combine(filePath, Path.GetFileName(fi.FullName)));
                            zip.CreateEntryFromFile(Path.Combine(filePath, Path.GetFileName(fi.FullName)), f);
                            Directory.Delete(filePath, true);
                        }
                        catch (Exception e)
                        {
                            _logs.Add(string.Format("Failed to compress file: {0} {1}", f, e));
                        }
                    }
                    catch (Exception e)
                    {
                        _logs.Add(string.Format("Failed to compress file: {0} {1}", f, e));
                    }
                }
            }
            else
            {
                if (!File.Exists(path))
                {
                    _logs.Add("File not found: " + path);
                    return;
                }

                // A single file is stored under its bare file name, so any folders in the given
                // path are dropped from the entry.
                string file = Path.GetFileName(path);

                try
                {
                    zip.CreateEntryFromFile(path, file);
                }
                catch (Exception e)
                {
                    _logs.Add(string.Format("Failed to compress file: {0} {1}", file, e));
                }
            }
        }
    }
}
