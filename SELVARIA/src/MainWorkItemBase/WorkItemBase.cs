/*
 * Abstract CAB WorkItem that wires the barcode scanner and the magnetic stripe reader to the
 * abstract OnDataLoaded(object). Calling InitializeReader() subscribes that handler to both
 * readers and to CardReadersManager, then refreshes each native reader. Event-broker subscriptions
 * handle requests to initialize a device and to configure one; configuring shows a port-settings
 * dialog and reinitializes the reader only on OK. RestartTimer arms a one-shot WinForms timer
 * that, after DelayReady seconds, quietly refreshes both readers and calls the
 * SetReaderReadyProgress hook. The constructor also stores a customization GUID read from a file
 * in the shared settings.
 */
using System;
using System.Windows.Forms;
using SELVARIA.Shared;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Shared;
using ICardIssuingService = Shared.ICardIssuingService;
using Microsoft.Practices.CompositeUI;
using System.IO;
using DalviVia.WF.Logging;

namespace SELVARIA.MainWorkItemBase
{
    public abstract class WorkItemBase : WorkItem
    {
        [ServiceDependency(Required = true)]
        public ICardIssuingService Parser { get; set; }

        /// <summary>
        /// Shared default settings instance. The constructor writes CustomizationMode into it.
        /// </summary>
        protected MainWorkItemBaseSettings _mainCfg = MainWorkItemBaseSettings.Default;

        /// <summary>
        /// DelayReady is in seconds, so 3 gives 3000 ms. Zero or a negative value makes
        /// RestartTimer do nothing.
        /// </summary>
        public int Delay => (_mainCfg.DelayReady * 1000);

        private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Enabled = false };

        public WorkItemBase()
        {
            _mainCfg.CustomizationMode = GetCustomizationGuid();
            // The timer is stopped first so each start fires only once. Refresh errors here are
            // only traced, not shown.
            _timer.Tick += (sender, e) =>
            {
                _timer.Stop();
                RefreshReaderSafe(Reader.BarcodeScanner);
                RefreshReaderSafe(Reader.MagneticStripeReader);
                SetReaderReadyProgress();
            };
        }

        /// <summary>
        /// A missing file, unparsable text or any I/O error yields Guid.Empty. Only a successful
        /// parse is logged.
        /// </summary>
        private static Guid GetCustomizationGuid()
        {
            string cfgFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                     "Nautilus", "WizzForms", "Customization.cfg"
                                     );
            try
            {
                if (!File.Exists(cfgFileName))
                {
                    return Guid.Empty;
                }
                string guid = File.ReadAllText(cfgFileName);
                Guid parsedGuid = Guid.Empty;
                if (Guid.TryParse(guid, out parsedGuid))
                {
                    GlobalLogger.Instance.Info("Customization: " + guid);
                }
                return parsedGuid;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "GetCustomizationGuid");
                return Guid.Empty;
            }
        }

        /// <summary>
        /// ThreadOption.Publisher runs the handler on the publisher's thread, so overrides cannot
        /// assume the UI thread. It forwards the string payload to the abstract handler.
        /// </summary>
        [EventSubscription("event://DataLoaded", Thread = ThreadOption.Publisher)]
        public virtual void OnDataLoaded(object sender, DataEventArgs<string> e)
        {
            OnDataLoaded(e.Data);
        }

        [EventSubscription("event://Device/Initialize")]
        public void OnInitializeDevice(object sender, DataEventArgs<Reader> e)
        {
            InitializeReader(e.Data);
        }

        [EventSubscription("event://Device/Configure")]
        public void OnConfigureDevice(object sender, DataEventArgs<Reader> e)
        {
            Reader reader = e.Data;
            // A null result means the dialog was cancelled, and the reader keeps its settings.
            SerialPortSettings settings = ConfugureReader(reader.PortSettings);
            if (settings != null)
            {
                reader.PortSettings = settings;
                InitializeReader(reader);
            }
        }

        protected virtual void SetReaderReadyProgress() { }
             
        protected virtual System.Windows.Forms.Form GetOwnerForm()
        {
            return null;
        }

        protected override void OnRunStarted()
        {
            base.OnRunStarted();
        }

        protected virtual SerialPortSettings ConfugureReader(SerialPortSettings portSettings)
        {
            using (SerialPortConfigurationForm form = new SerialPortConfigurationForm())
            {
                form.Text = Application.ProductName + " - " + form.Text;
                form.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                
                // The dialog edits a clone, so Cancel leaves the reader's settings untouched.
                form.Settings = portSettings.Clone();

                // Null by default, which leaves the dialog without an explicit owner.
                var owner = GetOwnerForm();

                if (form.ShowDialog(owner) == DialogResult.OK)
                {
                    return form.Settings;
                }
            }
            return null;
        }

        protected void RestartTimer()
        {
            // Stopping before starting restarts the countdown from the full delay even if it was
            // already running.
            if (Delay > 0)
            {
                _timer.Interval = Delay;
                _timer.Stop();
                _timer.Start();
            }
        }

        /// <summary>
        /// Each call adds the handlers again, so two calls would deliver each read to OnDataLoaded
        /// twice.
        /// </summary>
        public void InitializeReader()
        {
            Reader.BarcodeScanner.DataLoaded += new CardReader.LoadedEventHandler(OnDataLoaded);
            Reader.MagneticStripeReader.DataLoaded += new CardReader.LoadedEventHandler(OnDataLoaded);

            InitializeReader(Reader.BarcodeScanner);
            InitializeReader(Reader.MagneticStripeReader);

            CardReadersManager.Instance.Initialize(new Action<object>(OnDataLoaded));
        }

        /// <summary>
        /// Used for explicit device requests. Unlike RefreshReaderSafe, it shows the exception in a
        /// message box before tracing it.
        /// </summary>
        private void InitializeReader(Reader reader)
        {
            try
            {
                reader.RefreshNativeReader();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString(),
                    MainWorkItemBaseResources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleRefreshReaderError(ex);
            }
        }

        private void RefreshReaderSafe(Reader reader)
        {
            try
            {
                reader.RefreshNativeReader();
            }
            catch (Exception ex)
            {
                HandleRefreshReaderError(ex);
            }
        }

        private void HandleRefreshReaderError(Exception exception)
        {
            HandleError("Cannot refresh device.", exception);
        }

        private void HandleError(string message, Exception exception)
        {
            // Failures go only to Trace listeners.
            System.Diagnostics.Trace.WriteLine(message + System.Environment.NewLine + exception.ToString());
        }
        public abstract void OnDataLoaded(object data);
    }
}
