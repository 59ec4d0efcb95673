using System;
using CustomHotkey;
using DalviVia.WF.Logging;

namespace WizzForms
{
    /// <summary>
    /// The program-wide helpers: memory collection after a scan, and the global hotkeys that the
    /// hotkey message filter (SendKeys.HotkeyMessageFilter) turns into events: 5000 Ctrl+F12 (TWAIN
    /// scan), 5001 F9 (page-reader image dialog), 5002 F8 and 5003 F10 (credit card window with the
    /// previous scan or empty), 5004 Ctrl+F9 (M280 save-image dialog).
    /// </summary>
    internal static class Application
    {
        internal const int HotkeyTwainChange = 5000;
        internal const int HotkeySaveImage = 5001;
        internal const int HotkeyCreditCardPrevScan = 5002;
        internal const int HotkeyCreditCardEmpty = 5003;
        internal const int HotkeySaveImageDialog = 5004;

        private static readonly RegisterHotKeyClass _scanHotkey = new RegisterHotKeyClass();
        private static readonly RegisterHotKeyClass _dialogHotkey = new RegisterHotKeyClass();
        private static readonly RegisterHotKeyClass _saveImageDialogHotkey = new RegisterHotKeyClass();
        private static readonly RegisterHotKeyClass _creditCardPrevHotkey = new RegisterHotKeyClass();
        private static readonly RegisterHotKeyClass _creditCardEmptyHotkey = new RegisterHotKeyClass();

        /// <summary>
        /// Frees the memory a scan's images held.
        /// </summary>
        public static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Registers Ctrl+F12, the TWAIN scan hotkey.
        /// </summary>
        public static void RegisterHotKeyButtonForScan()
        {
            Register(_scanHotkey, HotkeyTwainChange, new Hotkey((int)System.Windows.Forms.Keys.F12, Hotkey.MOD_CONTROL));
        }

        /// <summary>
        /// Releases the TWAIN scan hotkey (while the profile editor is open).
        /// </summary>
        public static void UnRegisterHotKeyButton()
        {
            _scanHotkey.Dispose();
        }

        /// <summary>
        /// Registers F9 for the page-reader image dialog, and Ctrl+F9 for the M280 save-image
        /// dialog.
        /// </summary>
        public static void RegisterHotKeyButtonFor3mDialog()
        {
            Register(_dialogHotkey, HotkeySaveImage, new Hotkey((int)System.Windows.Forms.Keys.F9, 0));
            Register(_saveImageDialogHotkey, HotkeySaveImageDialog, new Hotkey((int)System.Windows.Forms.Keys.F9, Hotkey.MOD_CONTROL));
        }

        /// <summary>
        /// Releases the image dialog hotkeys.
        /// </summary>
        public static void UnRegisterHotKeyButtonFor3mDialog()
        {
            _dialogHotkey.Dispose();
            _saveImageDialogHotkey.Dispose();
        }

        /// <summary>
        /// Registers F8 (credit card window with the previous scan) and F10 (empty window).
        /// </summary>
        public static void RegisterHotKeyButtonForCreditCardInt()
        {
            Register(_creditCardPrevHotkey, HotkeyCreditCardPrevScan, new Hotkey((int)System.Windows.Forms.Keys.F8, 0));
            Register(_creditCardEmptyHotkey, HotkeyCreditCardEmpty, new Hotkey((int)System.Windows.Forms.Keys.F10, 0));
        }

        /// <summary>
        /// Releases the credit card window hotkeys.
        /// </summary>
        public static void UnRegisterHotKeyButtonForCreditCardInt()
        {
            _creditCardPrevHotkey.Dispose();
            _creditCardEmptyHotkey.Dispose();
        }

        /// <summary>
        /// Registers the hotkey on the thread's queue, where the message filter sees it; a refusal
        /// (the key is taken, or there is no user32) is logged and the program goes on without it.
        /// </summary>
        private static void Register(RegisterHotKeyClass holder, int id, Hotkey hotkey)
        {
            try
            {
                if (holder.RegisterHotkey(IntPtr.Zero, id, hotkey, null) == 0)
                {
                    GlobalLogger.Instance.Warning("Hot key " + hotkey.String + " is not registered");
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Warning("Hot key " + hotkey.String + " cannot be registered: " + ex.Message);
            }
        }
    }
}
