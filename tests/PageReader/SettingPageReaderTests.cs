using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DalviVia.PageReader;
using Xunit;

namespace WizzForms.Tests.PageReader
{
    public class SettingPageReaderTests
    {
        private static readonly string SettingsFile =
            Path.Combine(TestHost.CommonAppData, "Nautilus\\WizzForms\\Settings", "DalviVia.PageReader.xml");

        [Fact]
        public void ThePageReaderDialogListsTheReadersAndSavesTheChoice()
        {
            File.Delete(SettingsFile);
            try
            {
                string[] listed = TestHost.InFreshDomain(() =>
                {
                    using (var dialog = new SettingPageReader())
                    {
                        dialog.ReadersInitialise(new List<string> { "PV50C1234", "7ABC" });
                        dialog.Show();
                        var combo = Control<ComboBox>(dialog, "comboScanners");
                        var items = new List<string>();
                        foreach (object item in combo.Items)
                        {
                            items.Add((string)item);
                        }

                        combo.SelectedIndex = 2;
                        Control<RadioButton>(dialog, "ScanPDF417andMRZ").Checked = true;
                        Control<RadioButton>(dialog, "radioManualDialog").Checked = true;
                        Control<Button>(dialog, "butOK").PerformClick();
                        return items.ToArray();
                    }
                });
                Assert.Equal(new[] { "None", "PV50C1234", "7ABC" }, listed);

                int[] saved = TestHost.InFreshDomain(() => new[]
                {
                    AssemblySettings.Default.NamePageReader == "7ABC" ? 1 : 0,
                    AssemblySettings.Default.ScanMode,
                    AssemblySettings.Default.ImageDialogType
                });
                Assert.Equal(new[] { 1, 4, 2 }, saved);

                // A stored reader that is no longer connected is not selected.
                string selected = TestHost.InFreshDomain(() =>
                {
                    using (var dialog = new SettingPageReader())
                    {
                        dialog.ReadersInitialise(new List<string> { "PV50C1234" });
                        return Control<ComboBox>(dialog, "comboScanners").Text;
                    }
                });
                Assert.NotEqual("7ABC", selected);
            }
            finally
            {
                File.Delete(SettingsFile);
            }
        }

        private static T Control<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }
    }
}
