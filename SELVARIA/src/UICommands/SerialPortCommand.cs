/*
 * Builds the serial port submenu for one reader: a port drop-down, a separator and a configure
 * entry. The drop-down lists the ports found at construction plus a None entry and preselects the
 * reader's saved port. When the saved port is missing, it can look for E-Seek devices and ask the
 * user to adopt one. Choosing a port, or accepting a found device, stores the port on the reader,
 * records the device path in the card readers manager and fires the device initialize event.
 * Static fields keep the E-Seek search result and the handled ports for every drop-down in the
 * process.
 */
using SELVARIA.EseekUtils;
using SELVARIA.MainWorkItemBase;
using SELVARIA.MainWorkItemBase.ComPort;
using SELVARIA.Shared;
using DalviVia.WF.Logging;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SELVARIA.UICommands
{
    public class SerialPortCommand : UICommand
    {
        /// <summary>
        /// Kept from construction; nothing else in this class reads it.
        /// </summary>
        private WorkItem _wi;

        /// <summary>
        /// Holds the drop-down built most recently for the magnetic stripe reader; a later
        /// SerialPortCommand for the same reader replaces it.
        /// </summary>
        public static SerialPortsComboBoxCommand MagneticStripeReader { get; set; }
        public static SerialPortsComboBoxCommand BarcodeScanner { get; set; }

        public SerialPortCommand(WorkItem wi, Reader reader)
        {
            _text = reader.DisplayName;
            _wi = wi;

            // The drop-down publishes itself through the static properties below, so other code
            // can reach it, for example to call SetDefaultItem.
            var spBox = new SerialPortsComboBoxCommand(wi, reader);
            if (reader.Equals(Reader.MagneticStripeReader))
            {
                MagneticStripeReader = spBox;
            }
            else if (reader.Equals(Reader.BarcodeScanner))
            {
                BarcodeScanner = spBox;
            }
            this.Items.Add(spBox);
            this.Items.Add(UICommand.Separator);
            // Item order sets menu order: drop-down, separator line, then the configure entry.
            this.Items.Add(new ConfigureSerialPortCommand(wi, reader));
        }
    }

    public class SerialPortsComboBoxCommand : ComboBoxCommand
    {
        private WorkItem _wi;
        private static MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;
        private static ImageProcessing.EseekSettings eseekcfg = ImageProcessing.EseekSettings.Default;
        private Reader _reader;
        /// <summary>
        /// Each instance has its own seeker, but the search runs at most once, as the check further
        /// down shows.
        /// </summary>
        private EseekSeeker eseekSeeker = new EseekSeeker();
        /// <summary>
        /// Points at the same list object as EseekCOMport once the search result is copied into it,
        /// so removing a port here also removes it from the static cache.
        /// </summary>
        private List<string> portEseek = new List<string>();
        /// <summary>
        /// Shared by all drop-downs, so a port answered for one reader is not offered again to the
        /// other or to a rebuilt menu.
        /// </summary>
        private static List<string> excludedPorts = new List<string>();
        private static List<string> EseekCOMport = new List<string>();

        public override int Width
        {
            // Read by ToolStripMenuItemEx.CreateMenu to size the hosted combo box.
            get { return 300; }
        }

        public override System.Windows.Forms.ComboBoxStyle DropDownStyle
        {
            // A drop-down list allows no typed text, so every selection is one of the listed
            // SerialPortInfo entries.
            get { return System.Windows.Forms.ComboBoxStyle.DropDownList; }
        }

        /// <summary>
        /// Three outcomes in order: leave it when CompareReaders fails, preselect the saved port
        /// when present, otherwise fall back to None and try the E-Seek search.
        /// </summary>
        public SerialPortsComboBoxCommand(WorkItem wi, Reader reader)
        {
            _wi = wi;
            _reader = reader;

            var availablePorts = SerialReader.GetAvailablePorts();
            // None goes last, so with ports COM1 and COM3 the list shows COM1, COM3, None.
            this.Items = availablePorts.Concat(new[] { SerialPortInfo.None }).ToArray();

            var allAvailablePorts = "Ports: " + string.Join(",", availablePorts.ToList());
            GlobalLogger.Instance.Info(allAvailablePorts);

            if (!SELVARIA.MainWorkItemBase.ComPort.ComSeeker.CompareReaders(reader.PortName, reader.DisplayName))
            {
                GlobalLogger.Instance.Info("CompareReaders");
                // Returns before DefaultItem is set, so no entry is preselected and no search
                // runs.
                return;
            }

            var defaultItem = availablePorts.FirstOrDefault(info => info.Name == _reader.PortName);
            if (defaultItem == null)
            {
                GlobalLogger.Instance.Info("A default " + _reader.PortName + " port has not been detected. The default port is set to None");
                this.DefaultItem = SerialPortInfo.None;
                // Clearing PortName stops a missing port from being kept as the reader's choice;
                // the code then goes on to the auto search.
                _reader.PortName = string.Empty;
            }
            else
            {
                this.DefaultItem = defaultItem;
                // Records the device path only when the port also matches the device named in the
                // settings, then updates the M280 start flag from both paths.
                DefaultSetPathEssek(defaultItem);
                SELVARIA.MainWorkItemBase.CardReadersManager.Instance.InitEseekM280OnWfStart = IsEssekM280Select();
                if (_reader.Equals(Reader.MagneticStripeReader))
                {
                    GlobalLogger.Instance.Info(string.Join(" ", new string[] { cfg.ReadingDevice, UICommands_Resources.Magnetic_Stripe_Reader, "is selected by default." }));
                    // Once a known reader's saved port is found, the auto search is skipped.
                    return;
                }
                if (_reader.Equals(Reader.BarcodeScanner))
                {
                    GlobalLogger.Instance.Info(string.Join(" ", new string[] { cfg.BarcodeDevice, UICommands_Resources._2D_Barcode_Scanner, "is selected by default." }));
                    return;
                }
            }

            if (!eseekcfg.EnableAutoSearchForEseekBarcodeReader)
            {
                GlobalLogger.Instance.Info("Auto search for a Eseek barcode reader is disabled");
                return;
            }

            // The search runs only once; after that the cached list is used.
            if (!EseekSeeker.IsSearchStarted)
                EseekCOMport = eseekSeeker.LookForNewEssek();

            if (EseekCOMport == null)
            {
                GlobalLogger.Instance.Info("new E-Seek reader has not been detected");
                return;
            }

            // From here on the cached list is modified in place, because portEseek and
            // EseekCOMport are the same object.
            portEseek = EseekCOMport;

            foreach (string excludedPort in excludedPorts)
            { portEseek.Remove(excludedPort); }

            foreach (string eseekPort in portEseek)
            {
                SerialPortInfo eseekInfo = availablePorts.FirstOrDefault(x => x.Name == eseekPort);
                // A port reported by the search but missing from the current port list is skipped
                // without a prompt.
                if (eseekInfo == null) continue;

                string question = "ESeek '" + eseekInfo.Description + "' scanner/reader has been found on COM-Port #" + eseekPort.Replace("COM", "") + ".\n Would you like to use this device?";
                // This check runs only when a found port is in the list, and it ends the loop
                // before any dialog is shown.
                if (eseekcfg.EnableDontAskMeAboutEseekAgain)
                {
                    GlobalLogger.Instance.Info("Don't ask me about the reader again");
                    break;
                }
                using (SELVARIA.MainWorkItemBase.ComPort.AddEssekDeviceDlg aedd = new SELVARIA.MainWorkItemBase.ComPort.AddEssekDeviceDlg(question))
                {
                    DialogResult dr = aedd.ShowDialog();
                    if (dr != DialogResult.Yes)
                    {
                        // A declined port is excluded too, so it is not asked about again; the
                        // loop then offers the next found port.
                        excludedPorts.Add(eseekPort);
                        continue;
                    }

                    excludedPorts.Add(eseekPort);
                    this.DefaultItem = eseekInfo;
                    _reader.PortName = eseekPort;
                    SetPathEssek(eseekInfo);
                    SELVARIA.MainWorkItemBase.CardReadersManager.Instance.InitEseekM280OnWfStart = IsEssekM280Select();
                    _wi.EventTopics["event://Device/Initialize"].Fire(this, new DataEventArgs<Reader>(_reader), _wi, PublicationScope.WorkItem);
                    // The first accepted port wins; later found ports are not offered to this
                    // reader.
                    break;
                }
            }
        }

        /// <summary>
        /// Called before Execute; it returns false to block a selection and shows an error box when
        /// both readers would share one port.
        /// </summary>
        public override bool CanExecute(object argument)
        {
            var info = argument as SerialPortInfo;
            if (info == null) return false;

            // Selecting the current port again is not an executable change.
            if (info.Name == _reader.PortName) return false;

            // An entry without a name skips the duplicate check, so it can always be selected.
            if (String.IsNullOrEmpty(info.Name)) return true;

            // Set to 2 when the scanner picks the magnetic reader's port and to 1 in the reverse
            // case, then formatted into the error message; 0 means no clash.
            var portIndex = 0;
            if (_reader.Equals(Reader.BarcodeScanner) && info.Name.Equals(Reader.MagneticStripeReader.PortName))
            {
                portIndex = 2;
            }

            if (_reader.Equals(Reader.MagneticStripeReader) && info.Name.Equals(Reader.BarcodeScanner.PortName))
            {
                portIndex = 1;
            }

            if (portIndex != 0)
            {
                MessageBox.Show(string.Format(SELVARIA.Properties.Resources.DuplicatePortSelection, portIndex),
                    @"WizzForms: COM-port selection error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                return false;
            }
            return true;
        }

        public override void Execute(object argument)
        {
            var info = argument as SerialPortInfo;
            // A null or non-SerialPortInfo argument sets PortName to null.
            var portName = info != null ? info.Name : null;
            _reader.PortName = portName;
            _wi.EventTopics["event://Device/Initialize"].Fire(this, new DataEventArgs<Reader>(_reader), _wi, PublicationScope.WorkItem);
            // With a null argument this does nothing, so the manager keeps the paths it already
            // had.
            SetPathEssek(info);
            SELVARIA.MainWorkItemBase.CardReadersManager.Instance.RefreshM280();
        }

        /// <summary>
        /// OnChange makes a hosting ToolStripComboBoxEx reselect the new DefaultItem.
        /// </summary>
        public void SetDefaultItem(object item)
        {
            this.DefaultItem = item;
            OnChange();
        }

        /// <summary>
        /// Stores the entry's Sibling path in the slot for this reader: slot 1 for the magnetic
        /// reader, slot 2 for the barcode scanner. Other readers store nothing.
        /// </summary>
        private void SetPathEssek(SerialPortInfo serialPortInfo)
        {
            if (serialPortInfo != null)
            {
                if (_reader.Equals(Reader.MagneticStripeReader))
                {
                    SELVARIA.MainWorkItemBase.CardReadersManager.Instance.pathEseekM280_1 = serialPortInfo.Sibling;

                }
                if (_reader.Equals(Reader.BarcodeScanner))
                {
                    SELVARIA.MainWorkItemBase.CardReadersManager.Instance.pathEseekM280_2 = serialPortInfo.Sibling;
                }
            }
        }

        private void DefaultSetPathEssek(SerialPortInfo serialPortInfo)
        {
            if (serialPortInfo != null)
            {
                if (_reader.Equals(Reader.MagneticStripeReader) && cfg.ReadingDevice == serialPortInfo.Name)
                {
                    SELVARIA.MainWorkItemBase.CardReadersManager.Instance.pathEseekM280_1 = serialPortInfo.Sibling;

                }
                if (_reader.Equals(Reader.BarcodeScanner) && cfg.BarcodeDevice == serialPortInfo.Name)
                {
                    SELVARIA.MainWorkItemBase.CardReadersManager.Instance.pathEseekM280_2 = serialPortInfo.Sibling;
                }
            }
        }

        /// <summary>
        /// True when at least one of the two M280 path slots holds text, whichever reader filled
        /// it.
        /// </summary>
        private bool IsEssekM280Select()
        {
            if (!string.IsNullOrEmpty(MainWorkItemBase.CardReadersManager.Instance.pathEseekM280_1) ||
                !string.IsNullOrEmpty(MainWorkItemBase.CardReadersManager.Instance.pathEseekM280_2))
                return true;
            else
                return false;
        }
    }
}
