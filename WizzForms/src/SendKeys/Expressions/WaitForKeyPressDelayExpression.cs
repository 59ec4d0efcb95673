using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using CustomHotkey;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// "Key press": waits until the user presses the chosen key combination (e.g. after the
    /// program moved to a field the user completes by hand); types nothing. The request goes to
    /// the program's hotkey message filter as WM_USER+1 (wParam the key, lParam the modifiers) on
    /// this thread, the UI thread that types; the filter registers the hotkey and sets
    /// WaitingForKeyPress when it is pressed (or cannot be registered). Messages are pumped while
    /// waiting, so the filter runs. Windows only: under Mono the post throws DllNotFoundException.
    /// </summary>
    internal sealed class WaitForKeyPressDelayExpression : Expression
    {
        /// <summary>
        /// The message the hotkey message filter takes as a request to wait for a key.
        /// </summary>
        public const int WM_HOTKEYSTART = 0x0401;

        private static readonly XmlSerializer HotkeySerializer = new XmlSerializer(typeof(Hotkey));

        /// <summary>
        /// Set when the awaited key was pressed or the wait was given up.
        /// </summary>
        public static readonly EventWaitHandle WaitingForKeyPress = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// The key combination, as the XML of a Hotkey (empty: none).
        /// </summary>
        [ExpressionArgument(0, "")]
        public string Key { get; set; }

        /// <summary>
        /// The key combination of an argument; "None" for an empty one. XML that is not a hotkey
        /// throws InvalidOperationException.
        /// </summary>
        public static Hotkey ParseHotkey(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new Hotkey();
            }
            using (var reader = new StringReader(xml))
            {
                return (Hotkey)HotkeySerializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The argument text of a key combination.
        /// </summary>
        public static string FormatHotkey(Hotkey hotkey)
        {
            using (var writer = new StringWriter())
            {
                HotkeySerializer.Serialize(writer, hotkey ?? new Hotkey());
                return writer.ToString();
            }
        }

        public override object Evaluate(object value)
        {
            Hotkey hotkey = ParseHotkey(Key);
            if (hotkey.String == "None")
            {
                return null;
            }

            WaitingForKeyPress.Reset();
            if (!PostThreadMessage(GetCurrentThreadId(), WM_HOTKEYSTART, new IntPtr(hotkey.KeyCode), new IntPtr(hotkey.Modifiers)))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            while (!WaitingForKeyPress.WaitOne(50))
            {
                System.Windows.Forms.Application.DoEvents();
            }
            return null;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostThreadMessage(uint threadId, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
    }
}
