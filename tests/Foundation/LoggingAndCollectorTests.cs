/*
 * Checks that the process-wide logger appends to a file named by the current day. It also checks
 * that the LogsCollector program, run as a separate process, zips named files and folders from a
 * base directory.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DalviVia.WF.Logging;
using Xunit;

namespace WizzForms.Tests.Foundation
{
    public class LoggingAndCollectorTests
    {
        [Fact]
        public void TheGlobalLoggerWritesItsDailyFile()
        {
            // The GUID keeps the marker unique, so an entry left in the same daily file by an
            // earlier run cannot match.
            string marker = "global log " + Guid.NewGuid();
            GlobalLogger.Instance.Info(marker);
            GlobalLogger.Instance.Exception(new InvalidOperationException("broken"), "while testing");

            string file = Path.Combine(TestHost.CommonAppData, "Nautilus", "WizzForms", "Logs", $"Log_{DateTime.Now:yyyyMMdd}.txt");
            string text = File.ReadAllText(file);
            Assert.Contains("[INF]: " + marker, text);
            Assert.Contains("Caller: " + nameof(TheGlobalLoggerWritesItsDailyFile), text);
        }

        [Fact]
        public void LogsCollectorZipsTheNamedFilesAndFolders()
        {
            string baseDir = TestHost.NewTempDirectory();
            Directory.CreateDirectory(Path.Combine(baseDir, "Logs", "Readers"));
            File.WriteAllText(Path.Combine(baseDir, "Logs", "Readers", "M280_20240105.txt"), "reader");
            File.WriteAllText(Path.Combine(baseDir, "Configuration.xml"), "<settings/>");
            string zip = Path.Combine(TestHost.NewTempDirectory(), "sample");

            // The arguments are the archive path without extension, the base directory and
            // comma-separated names under it. A folder goes in with its subfolders, and a missing
            // name is noted in LogsCollector.txt instead of failing the run.
            int code = TestHost.Run("LogsCollector.exe", $"\"{zip}\" \"{baseDir}\" Logs,Configuration.xml,missing.txt", out string output);

            Assert.True(code == 0, output);
            using (var archive = ZipFile.OpenRead(zip + ".zip"))
            {
                var names = archive.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "Configuration.xml", "Logs/Readers/M280_20240105.txt", "LogsCollector.txt" }, names);
                using (var reader = new StreamReader(archive.GetEntry("LogsCollector.txt").Open()))
                {
                    Assert.Contains("File not found: missing.txt", reader.ReadToEnd());
                }
            }

            // A second run to the same output name, and a run with only two arguments, are both
            // expected to exit with 1.
            Assert.Equal(1, TestHost.Run("LogsCollector.exe", $"\"{zip}\" \"{baseDir}\" Logs", out output));
            Assert.Equal(1, TestHost.Run("LogsCollector.exe", "only-two arguments", out output));
        }
    }
}
