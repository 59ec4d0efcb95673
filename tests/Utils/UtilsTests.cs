using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DalviVia.Configuration.WizzForms;
using DalviVia.Online.Utils;
using DalviVia.Utils;
using DalviVia.Utils.Saving;
using DalviVia.Utils.Saving.NormalFormat;
using Xunit;

namespace WizzForms.Tests.DalviViaUtils
{
    public class UtilsTests
    {
        private static readonly string UtilsSettingsFile =
            Path.Combine(TestHost.CommonAppData, "Nautilus", "WizzForms", "Settings", "Utils.xml");

        [Fact]
        public void ImagesOfAScanAreNamedFromTheTemplateAndTheCardFields()
        {
            string[] names = TestHost.InFreshDomain(() =>
            {
                SetScan("John", "Smith", "D123-456", new DateTime(2026, 12, 13, 15, 40, 12));
                AssemblyUtilsSettings.Default.TemplateFileName = string.Empty;
                AssemblyUtilsSettings.Default.CustomFileNameFormat = "NameStation-ScanCount-LastName";
                AssemblyUtilsSettings.Default.ScanCount = 7;
                FileNameFormatter.NameStation = "Gate 1";

                // As ImageProcessing's PathUtilities builds the per-scan paths and ActualSaver fills them in.
                string pathToImage = new FileHelper("/images", Saver.GetFileName(ESaveState.Default), "") { NameScan = "{0}" }.GetFullPath();
                var unrecognized = new FileHelper("/images", Saver.GetFileName(ESaveState.Unknown)) { NameScan = "Unrecognize_Back" };
                string customImage = new FileNameFormatter { directory = "/images", type = EOutputFileType.Document, key = "{0}" }.GetFileName();
                return new[]
                {
                    string.Format(pathToImage, "Scan_Front"),
                    unrecognized.GetFullPath(),
                    string.Format(customImage, ""),
                    string.Format(customImage, "Scan_Back"),
                    new FileNameFormatter { directory = "/images", type = EOutputFileType.ImagesByKey, key = "Scan_Back" }.GetFileName(),
                    new FileNameFormatter { directory = "/faces", type = EOutputFileType.FaceImage }.GetFileName()
                };
            });

            Assert.Equal(new[]
            {
                Path.Combine("/images", "Smith_John_D123-456_13-12-2026_15-40-12_Scan_Front.png"),
                Path.Combine("/images", "Unrecognized_13-12-2026_15-40-12_Back.png"),
                Path.Combine("/images", "Gate 1-7-Smith.png"),
                Path.Combine("/images", "Gate 1-7-SmithScan_Back.png"),
                Path.Combine("/images", "Gate 1-7-SmithScan_Back.png"),
                Path.Combine("/faces", "Gate 1-7-SmithFace.png")
            }, names);
        }

        [Fact]
        public void AHelperExeOfTheOutputFolderIsStartedAndItsExitReported()
        {
            var exited = new ManualResetEventSlim();
            var reported = new ManualResetEventSlim();
            using (Process process = ProcessFactory.StartProcess("LogsCollector", out bool _))
            {
                Assert.NotNull(process);
                process.Exited += (sender, e) => exited.Set();
                ProcessHelper.SetActionOnExit(reported.Set, "LogsCollector");

                Assert.True(exited.Wait(30000), "Exited was not raised");
                Assert.True(reported.Wait(30000), "the exit was not reported");
                // Started without arguments, the logs collector exits with 1.
                Assert.Equal(1, process.ExitCode);
            }

            Assert.Null(ProcessFactory.StartProcess("NoSuchHelper", out bool _));
        }

        [Fact]
        public void UtilsSettingsAreSavedAndReadBackByAFreshProgram()
        {
            byte[] kept = File.Exists(UtilsSettingsFile) ? File.ReadAllBytes(UtilsSettingsFile) : null;
            File.Delete(UtilsSettingsFile);
            try
            {
                object[] defaults = TestHost.InFreshDomain(() =>
                {
                    var settings = AssemblyUtilsSettings.Default;
                    var read = new object[] { settings.EnableIdValidation, settings.ScanCount, settings.FaceDetectorScore, settings.UseFaceDetector3 };
                    settings.EnableIdValidation = true;
                    settings.TemplateFileName = "LastName_Time";
                    settings.EnableCustomFileFormat = true;
                    settings.CustomFileNameFormat = "ScanCount";
                    settings.ScanCount = 12;
                    settings.FaceDetectorScore = 0.75f;
                    settings.UseFaceDetector3 = false;
                    settings.FaceDetectionTimeout = 9;
                    settings.InternetCheckAddress = "127.0.0.1:8080";
                    settings.Save(true);
                    return read;
                });
                Assert.Equal(new object[] { false, 0, 0.5f, true }, defaults);

                object[] saved = TestHost.InFreshDomain(() =>
                {
                    var settings = AssemblyUtilsSettings.Default;
                    return new object[]
                    {
                        settings.EnableIdValidation, settings.TemplateFileName, settings.EnableCustomFileFormat, settings.CustomFileNameFormat,
                        settings.ScanCount, settings.FaceDetectorScore, settings.UseFaceDetector3, settings.FaceDetectionTimeout, settings.InternetCheckAddress
                    };
                });
                Assert.Equal(new object[] { true, "LastName_Time", true, "ScanCount", 12, 0.75f, false, 9, "127.0.0.1:8080" }, saved);
            }
            finally
            {
                if (kept == null)
                {
                    File.Delete(UtilsSettingsFile);
                }
                else
                {
                    File.WriteAllBytes(UtilsSettingsFile, kept);
                }
            }
        }

        [Fact]
        public void TemplateWordsAreReplacedWholeAndUnfitCharactersDropped()
        {
            string[] names = TestHost.InFreshDomain(() =>
            {
                SetScan("Jo/hn", "O'Neil{x}", "A:1*", new DateTime(2026, 12, 13, 9, 5, 3));
                AssemblyUtilsSettings.Default.TemplateFileName = "StartWithImageType LastName_Number TimeAMPM <Time>";
                var normal = new FileNameTempate("Jo/hn", "O'Neil{x}", "A:1*");
                var creditCard = new FileNameTempate("Jo/hn", "O'Neil{x}", "A:1*") { isCreditCardInt = true };
                creditCard.NameConstruct();
                AssemblyUtilsSettings.Default.CustomFileNameFormat = "EndWithImageType=FirstName";
                var custom = new FileNameFormatter { directory = "", type = EOutputFileType.ImagesByKey, key = "IR_Back" };
                return new[] { normal.GetFileName(), creditCard.GetFileName(), custom.GetFileName() };
            });

            Assert.Equal(new[]
            {
                "{0} O'Neilx_A1 12-13-2026_090503AM 13-12-2026_09-05-03",
                // The credit-card window formats its own time into {0} and replaces the words kept.
                "StartWithImageType O'Neilx_A1 TimeAMPM {0}",
                "IR_Back=John.png"
            }, names);
        }

        [Fact]
        public void TheExitActionRunsAtOnceForAnAbsentProgramAndAfterARunningOneExits()
        {
            bool ranAtOnce = false;
            ProcessHelper.SetActionOnExit(() => ranAtOnce = true, "NoSuchProgram" + Guid.NewGuid().ToString("N"));
            Assert.True(ranAtOnce);

            // This test runner, a program run by mono, counts under the name of its exe.
            var runnerExited = new ManualResetEventSlim();
            ProcessHelper.SetActionOnExit(runnerExited.Set, Path.GetFileName(Environment.GetCommandLineArgs()[0]));
            Assert.False(runnerExited.Wait(500), "the running test runner was taken for absent");

            // A program of a name of its own: a copy of sleep.
            string name = "wfhost" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string directory = TestHost.NewTempDirectory();
            string program = Path.Combine(directory, name);
            File.Copy("/bin/sleep", program);
            try
            {
                using (Process process = Process.Start(program, "2"))
                {
                    SpinWait.SpinUntil(() => File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains(name), 5000);
                    var ran = new ManualResetEventSlim();
                    ProcessHelper.SetActionOnExit(ran.Set, name);

                    Assert.False(ran.Wait(500), "the action ran while the program was running");
                    Assert.True(process.WaitForExit(10000));
                    Assert.True(ran.Wait(5000), "the action did not run after the exit");
                }
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void TheInternetCheckConnectsToTheAddressOfTheSetting()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(TestHost.InFreshDomain(IsAvailable, address));
            }
            finally
            {
                listener.Stop();
            }

            Assert.False(TestHost.InFreshDomain(IsAvailable, address));
        }

        [Fact]
        public async Task UiTasksRunOffTheCallingThreadAndNextFollowsEvenAFailure()
        {
            int caller = Thread.CurrentThread.ManagedThreadId;
            int worker = caller;
            await new Task(() => worker = Thread.CurrentThread.ManagedThreadId).Run(TaskSchedulerType.UI);
            Assert.NotEqual(caller, worker);

            var previous = new TaskCompletionSource<bool>();
            bool ran = false;
            Task next = previous.Task.Next(() => ran = true);
            Assert.False(ran);
            previous.SetException(new InvalidOperationException("failed"));
            await next;
            Assert.True(ran);
        }

        private static bool IsAvailable(string address)
        {
            AssemblyUtilsSettings.Default.InternetCheckAddress = address;
            return InternetChecker.isInternetAvailable();
        }

        /// <summary>
        /// The current scan as the readers leave it, in memory only (nothing is saved).
        /// </summary>
        private static void SetScan(string firstName, string lastName, string number, DateTime time)
        {
            var settings = AssemblySettings.Default;
            settings.FirstName = firstName;
            settings.LastName = lastName;
            settings.Number = number;
            settings.TypeSaveFormat = ".png";
            ExternalConfig.ScanTime = time;
        }
    }
}
