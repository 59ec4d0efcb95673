using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CustomHotkey
{
    /// <summary>
    /// One system-wide hotkey registered with user32 RegisterHotKey and released on Dispose.
    /// Windows posts WM_HOTKEY (wParam = the id) to the given window, or, for IntPtr.Zero, to the
    /// registering thread's queue, where a WinForms IMessageFilter sees it. With a callback and no
    /// window, a hidden message window of its own receives the hotkey and calls the callback.
    /// user32 exists only on Windows: under Mono RegisterHotkey throws DllNotFoundException.
    /// </summary>
    public sealed class RegisterHotKeyClass : IDisposable
    {
        private const int WM_HOTKEY = 0x0312;

        private IntPtr _hwnd;
        private int _id;
        private bool _registered;
        private CallbackWindow _window;

        /// <summary>
        /// Registers the hotkey under the id (an application id, 0x0000 to 0xBFFF), replacing the
        /// one this object held before. Returns 0 when Windows refuses it (the combination is taken
        /// or reserved, or there is no key), 1 otherwise.
        /// </summary>
        /// <param name="hwnd">The window that gets WM_HOTKEY; IntPtr.Zero for the thread's queue.</param>
        /// <param name="id">The id WM_HOTKEY carries in wParam.</param>
        /// <param name="hotkey">The key combination.</param>
        /// <param name="callback">Called with the hotkey as sender when it is pressed; null to leave
        /// the message to the window or the message filter.</param>
        public int RegisterHotkey(IntPtr hwnd, int id, Hotkey hotkey, EventHandler callback)
        {
            Unregister();
            if (hotkey == null || hotkey.String == "None")
            {
                return 0;
            }

            if (callback != null && hwnd == IntPtr.Zero)
            {
                _window = new CallbackWindow(id, hotkey, callback);
                hwnd = _window.Handle;
            }

            if (!RegisterHotKey(hwnd, id, (uint)hotkey.Modifiers, (uint)hotkey.Key))
            {
                DestroyWindow();
                return 0;
            }

            _hwnd = hwnd;
            _id = id;
            _registered = true;
            return 1;
        }

        /// <summary>
        /// Releases the hotkey, if one is registered.
        /// </summary>
        public void Dispose()
        {
            Unregister();
        }

        private void Unregister()
        {
            if (_registered)
            {
                _registered = false;
                UnregisterHotKey(_hwnd, _id);
            }
            DestroyWindow();
        }

        private void DestroyWindow()
        {
            if (_window != null)
            {
                _window.DestroyHandle();
                _window = null;
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// A hidden message-only window that calls the callback on its hotkey.
        /// </summary>
        private sealed class CallbackWindow : NativeWindow
        {
            private static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

            private readonly int _id;
            private readonly Hotkey _hotkey;
            private readonly EventHandler _callback;

            public CallbackWindow(int id, Hotkey hotkey, EventHandler callback)
            {
                _id = id;
                _hotkey = hotkey;
                _callback = callback;
                CreateHandle(new CreateParams { Parent = HWND_MESSAGE });
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_HOTKEY && m.WParam.ToInt32() == _id)
                {
                    _callback(_hotkey, EventArgs.Empty);
                    return;
                }
                base.WndProc(ref m);
            }
        }
    }
}
