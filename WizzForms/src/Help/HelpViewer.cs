using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WizzForms.Help
{
    /// <summary>
    /// Shows the user manual: the first .htm/.html/.txt file of the Help folder beside the program.
    /// </summary>
    internal class HelpViewer : Form
    {
        /// <summary>
        /// Builds the viewer with the manual, or the "not found" text when the folder has none.
        /// </summary>
        public HelpViewer()
        {
            Text = Properties.Resources.Help;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(700, 500);

            ManualPath = FindManual(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help"));
            var box = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
            if (ManualPath == null)
            {
                box.Text = Properties.Resources.HelpFile;
            }
            else if (ManualPath.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
            {
                box.Text = File.ReadAllText(ManualPath);
            }
            else
            {
                var browser = new WebBrowser { Dock = DockStyle.Fill, Url = new Uri(ManualPath) };
                Controls.Add(browser);
                return;
            }
            Controls.Add(box);
        }

        /// <summary>
        /// The manual shown; null when none was found.
        /// </summary>
        public string ManualPath { get; }

        private static string FindManual(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return null;
            }
            return Directory.GetFiles(folder)
                .Where(f => new[] { ".htm", ".html", ".txt" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault();
        }
    }
}
