/*
 * Tests settings persistence in two ways: the application's settings saved to a machine-wide file
 * and read back in a fresh application domain, and SampleSettings, a SettingsBase subclass that
 * stores values of several kinds in an XML file in a temporary folder. A fresh domain restarts the
 * static settings, so the second read can only come from disk. Unknown keys in the file are left
 * out, and an unreadable file falls back to defaults while the error is recorded in static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;
using DalviVia.Configuration.Materializers;
using DalviVia.Configuration.WizzForms;
using Xunit;

namespace WizzForms.Tests.Foundation
{
    public class SettingsTests
    {
        /// <summary>
        /// The file is shared by runs on the machine, so the test deletes it before and after to
        /// start from defaults and leave nothing behind.
        /// </summary>
        private static readonly string WizzFormsSettingsFile =
            Path.Combine(TestHost.CommonAppData, "Nautilus\\WizzForms\\Settings", "Configuration.xml");

        [Fact]
        public void WizzFormsSettingsAreSavedAndReadBackByAFreshProgram()
        {
            File.Delete(WizzFormsSettingsFile);
            try
            {
                string[] defaults = TestHost.InFreshDomain(() =>
                {
                    // These are read before any assignment, so they are the defaults; setting the
                    // properties with no save call is expected to leave the file on disk.
                    var read = new[] { ExternalConfig.TypeSaveFormat, ExternalConfig.Number, ExternalConfig.PathSaveImage };
                    ExternalConfig.Number = "D1234567";
                    ExternalConfig.TypeSaveFormat = ".png";
                    ExternalConfig.EnableSaveFace = true;
                    return read;
                });
                Assert.Equal(new[] { ".jpg", "", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) }, defaults);
                Assert.True(File.Exists(WizzFormsSettingsFile));

                object[] saved = TestHost.InFreshDomain(() =>
                    new object[] { ExternalConfig.Number, ExternalConfig.TypeSaveFormat, ExternalConfig.EnableSaveFace, AssemblySettings.Default.IsFirstRun });
                Assert.Equal(new object[] { "D1234567", ".png", true, true }, saved);
            }
            finally
            {
                File.Delete(WizzFormsSettingsFile);
            }
        }

        [Fact]
        public void ValuesOfEveryKindRoundTripAndUnknownKeysAreLeftOut()
        {
            string directory = TestHost.NewTempDirectory();
            var first = SampleSettings.In(directory);
            Assert.True(first.IsDefaultValues());
            // Count takes 5 from its attribute; Margins declares no default and is null.
            Assert.Equal(5, first["Count"]);
            Assert.Null(first["Margins"]);

            first["Count"] = 42;
            first["Enabled"] = false;
            first["Name"] = "Gate 1";
            first["Parity"] = System.IO.Ports.Parity.Even;
            first["Margins"] = new List<int> { 1, 2 };
            first.Save(true);

            string file = Path.Combine(directory, "Sample.xml");
            // A setting with an unknown key is spliced into the group by text replacement; reading
            // skips it, so the indexer then throws KeyNotFoundException.
            File.WriteAllText(file, File.ReadAllText(file).Replace("</group>", "<setting key=\"Removed\">x</setting></group>"));

            var second = SampleSettings.In(directory);
            Assert.False(second.IsDefaultValues());
            Assert.Equal(42, second["Count"]);
            Assert.Equal(false, second["Enabled"]);
            Assert.Equal("Gate 1", second["Name"]);
            Assert.Equal(System.IO.Ports.Parity.Even, second["Parity"]);
            // The list comes back through the JSON materializer registered in SampleSettings.
            Assert.Equal(new List<int> { 1, 2 }, second["Margins"]);
            Assert.Throws<KeyNotFoundException>(() => second["Removed"]);
        }

        [Fact]
        public void AnUnreadableFileGivesTheDefaultsAndIsRecorded()
        {
            string directory = TestHost.NewTempDirectory();
            File.WriteAllText(Path.Combine(directory, "Sample.xml"), "<settings><group");

            var settings = SampleSettings.In(directory);

            Assert.True(settings.IsDefaultValues());
            // HasErrors and PrintErrors are static and shared across settings objects, so checking
            // for the folder ties the reported error to this file.
            Assert.True(SettingsBase.HasErrors);
            Assert.Contains(directory, SettingsBase.PrintErrors());
        }

        private class SampleSettings : SettingsBase
        {
            private static string _directory;

            // The base constructor reads the file, so the folder is known before it runs.
            public static SampleSettings In(string directory)
            {
                _directory = directory;
                return new SampleSettings();
            }

            [SettingAutoRegistration(DefaultValue = 5, Group = "Sample")]
            public int Count => (int)this["Count"];

            [SettingAutoRegistration(Group = "Sample")]
            public List<int> Margins => (List<int>)this["Margins"];

            public bool IsDefaultValues() => IsDefault();

            protected override AssemblyName GetCurrentAssemblyName() => GetType().Assembly.GetName();

            protected override string GetDirectoryPath() => _directory;

            protected override string GetFileNamePrefix() => "Sample";

            protected override void ImportSettings()
            {
            }

            /// <summary>
            /// Keeps the base materializers and adds a JSON one for List&lt;int&gt;, used by
            /// Margins.
            /// </summary>
            protected override void RegisterCustomTypesMaterializers()
            {
                base.RegisterCustomTypesMaterializers();
                AddTypeMaterializer(new JsonCustomtTypeMaterializer(typeof(List<int>)));
            }

            /// <summary>
            /// These are registered in code with type, group and default, beside Count and Margins,
            /// which are registered through their attributes.
            /// </summary>
            protected override void RegisterSettings()
            {
                AddSetting("Enabled", typeof(bool), "Sample", true);
                AddSetting("Name", typeof(string), "Sample", string.Empty);
                AddSetting("Parity", typeof(System.IO.Ports.Parity), "Sample", System.IO.Ports.Parity.None);
            }
        }
    }
}
