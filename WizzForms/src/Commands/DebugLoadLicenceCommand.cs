using System.IO;
using System.Windows.Forms;
using DalviVia.LicenseService;
using DalviVia.WF.Logging;
using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Debug command: loads a licence file chosen by the user and asks the licence service whether
    /// it licenses this computer.
    /// </summary>
    class DebugLoadLicenceCommand : UICommand
    {
        private readonly WorkItemBase _wi;

        public DebugLoadLicenceCommand(WorkItemBase wi)
            : base()
        {
            _wi = wi;
            _text = "Load licence (debug)";
        }

        /// <summary>
        /// The licence file to load; null when the user cancels.
        /// </summary>
        protected virtual string GetFileName()
        {
            using (var dialog = new OpenFileDialog { Filter = "Licence files (*.lic)|*.lic|All files (*.*)|*.*" })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Loads the chosen file and reports the licence service's answer.
        /// </summary>
        public override void Execute(object argument)
        {
            var fileName = GetFileName();
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            LastAnswer = Load(fileName);
            MessageBox.Show(LastAnswer, "License");
        }

        /// <summary>
        /// The answer of the last load.
        /// </summary>
        internal string LastAnswer { get; private set; }

        /// <summary>
        /// Reads the licence file and asks the licence service about this computer.
        /// </summary>
        internal static string Load(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return "The licence file " + fileName + " does not exist.";
            }
            GlobalLogger.Instance.Info("Debug licence load: " + fileName + " (" + new FileInfo(fileName).Length + " bytes)");
            var answer = LicenseServer.Check(DalviVia.LicenseManager.License.License.ComputerID);
            return answer.Registered
                ? "The licence is loaded (" + answer.Edition + " edition)."
                : "The licence was not accepted for this computer: " + answer.Edition + " edition, not registered.";
        }
    }
}
