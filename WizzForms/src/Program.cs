using System;
using System.IO;
using System.Windows.Forms;
using DalviVia.Configuration.WizzForms;
using DalviVia.WF.Logging;
using Microsoft.Win32;
using SELVARIA.MainWorkItemBase;
using SELVARIA.Parsers;
using SELVARIA.Shared;
using SELVARIA.Shared.Services;
using Shared;

namespace WizzForms
{
    /// <summary>
    /// The program's start: builds the root work item with the services its code looks up, runs
    /// it and keeps the tray message loop going until Exit.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Starts WizzForms: the hidden owner form, the tray shell, the saving and card-issuing
        /// services, the root work item, then the WinForms message loop on the tray shell.
        /// </summary>
        [STAThread]
        internal static int Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.AddMessageFilter(new SendKeys.HotkeyMessageFilter());

            try
            {
                Start();
                return 0;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "WizzForms start");
                Console.Error.WriteLine("WizzForms: " + ex);
                return 1;
            }
        }

        /// <summary>
        /// Builds and runs the root work item, registers the global hotkeys and follows power resume
        /// and session unlock while the tray shell's loop runs; returns when it has ended.
        /// </summary>
        private static void Start()
        {
            using (var shellForm = new Form { ShowInTaskbar = false, WindowState = FormWindowState.Minimized })
            using (var shell = new ApplicationContext())
            {
                // The owner form needs a handle so that dialogs and Invoke calls can use it.
                shellForm.CreateControl();
                GlobalLogger.Instance.Info("WizzForms: owner form " + shellForm.Handle + ", tray shell ready");

                var root = CreateRootWorkItem(shellForm, shell);
                CreateWpfApplication();
                root.Run();
                RegisterHotkeys();
                SystemEvents.PowerModeChanged += OnPowerModeChanged;
                SystemEvents.SessionSwitch += OnSessionSwitch;
                System.Windows.Forms.Application.Run(shell);
                SystemEvents.PowerModeChanged -= OnPowerModeChanged;
                SystemEvents.SessionSwitch -= OnSessionSwitch;
                // Exit has terminated it already; this ends it when the loop stopped otherwise.
                root.Terminate();
            }
        }

        /// <summary>
        /// The global hotkeys of the saved settings: Ctrl+F12 (TWAIN scan); F9 and Ctrl+F9 while the
        /// page reader's image dialog is on; F8 and F10 while the credit card interface is on, in
        /// the Plus edition or higher.
        /// </summary>
        internal static void RegisterHotkeys()
        {
            Application.RegisterHotKeyButtonForScan();
            if (DalviVia.PageReader.AssemblySettings.Default.ImageDialogType != (int)DalviVia.PageReader.ScanImageDialogType.None)
            {
                Application.RegisterHotKeyButtonFor3mDialog();
            }
            if (ExternalConfig.EnableCreditCardInterface && DalviVia.LicenseManager.Utils.IsPlusEditionOrHigher())
            {
                Application.RegisterHotKeyButtonForCreditCardInt();
            }
        }

        /// <summary>
        /// The readers are looked for again after power resume.
        /// </summary>
        internal static void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                CardReadersManager.Instance.InitReadersOnSystemEvents(InitType.OnPowerResume);
            }
        }

        /// <summary>
        /// The readers are looked for again after the session is unlocked.
        /// </summary>
        internal static void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason == SessionSwitchReason.SessionUnlock)
            {
                CardReadersManager.Instance.InitReadersOnSystemEvents(InitType.SessionUnlock);
            }
        }

        /// <summary>
        /// The WPF application object of the process, which the WPF windows and the wait window
        /// (DalviVia.UI Waiter reads Application.Current.MainWindow) need; it lives until the process ends.
        /// </summary>
        private static void CreateWpfApplication()
        {
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
            }
        }

        /// <summary>
        /// The root work item with the hidden owner form, the tray shell, the saving service (files
        /// under the application path) and the card-issuing service, initialised as root.
        /// </summary>
        internal static WorkItem CreateRootWorkItem(Form shellForm, ApplicationContext shell)
        {
            var appPath = ApplicationSettings.Default.AppPath;
            Directory.CreateDirectory(appPath);

            var root = new WorkItem();
            root.Services.Add<Form>(shellForm);
            root.Services.Add<ApplicationContext>(shell);
            root.Services.Add<ISavingService>(new SavingService(appPath));
            root.Services.AddNew<CardIssuingService, ICardIssuingService>();
            root.InitializeRootWorkItem();
            return root;
        }
    }
}
