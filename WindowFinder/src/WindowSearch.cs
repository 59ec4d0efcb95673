using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace WindowFinder
{
    /// <summary>
    /// Finds top-level and child windows by caption and brings them to the front, through user32.
    /// A caption matches when it contains the text searched for, ignoring case, so that "Notepad"
    /// finds "notes.txt - Notepad".
    /// </summary>
    public static class WindowSearch
    {
        private const int SW_RESTORE = 9;

        private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        /// <summary>
        /// The first visible top-level window whose caption contains the text; IntPtr.Zero when
        /// there is none or the text is empty.
        /// </summary>
        public static IntPtr FindByCaption(string caption)
        {
            if (string.IsNullOrEmpty(caption))
            {
                return IntPtr.Zero;
            }

            IntPtr found = IntPtr.Zero;
            EnumWindows((hwnd, lParam) =>
            {
                if (IsWindowVisible(hwnd) && Matches(GetCaption(hwnd), caption))
                {
                    found = hwnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// The first child window of parent (at any depth) whose caption contains the text;
        /// IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr FindChildByCaption(IntPtr parent, string caption)
        {
            if (parent == IntPtr.Zero || string.IsNullOrEmpty(caption))
            {
                return IntPtr.Zero;
            }

            IntPtr found = IntPtr.Zero;
            EnumChildWindows(parent, (hwnd, lParam) =>
            {
                if (Matches(GetCaption(hwnd), caption))
                {
                    found = hwnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// Restores the window if it is minimised and makes it the foreground window. Returns false
        /// when Windows refuses (the window is gone or the foreground lock applies).
        /// </summary>
        public static bool Activate(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero || !IsWindow(hwnd))
            {
                return false;
            }
            if (IsIconic(hwnd))
            {
                ShowWindow(hwnd, SW_RESTORE);
            }
            return SetForegroundWindow(hwnd);
        }

        /// <summary>
        /// Activates the top-level window that holds the child and gives the child the keyboard
        /// focus (the input queues are joined for the call, as SetFocus only works within one).
        /// </summary>
        public static bool ActivateChild(IntPtr parent, IntPtr child)
        {
            if (!Activate(parent))
            {
                return false;
            }

            uint targetThread = GetWindowThreadProcessId(child, out uint processId);
            uint thisThread = GetCurrentThreadId();
            bool attached = targetThread != thisThread && AttachThreadInput(thisThread, targetThread, true);
            try
            {
                return SetFocus(child) != IntPtr.Zero || GetFocus() == child;
            }
            finally
            {
                if (attached)
                {
                    AttachThreadInput(thisThread, targetThread, false);
                }
            }
        }

        /// <summary>
        /// The window the user is working in.
        /// </summary>
        public static IntPtr GetForeground()
        {
            return GetForegroundWindow();
        }

        /// <summary>
        /// The caption of the window ("" when it has none).
        /// </summary>
        public static string GetCaption(IntPtr hwnd)
        {
            int length = GetWindowTextLength(hwnd);
            if (length <= 0)
            {
                return string.Empty;
            }
            var text = new StringBuilder(length + 1);
            GetWindowText(hwnd, text, text.Capacity);
            return text.ToString();
        }

        /// <summary>
        /// The name of the program that owns the window (e.g. "notepad"); "" when it has ended.
        /// </summary>
        public static string GetProcessName(IntPtr hwnd)
        {
            GetWindowThreadProcessId(hwnd, out uint processId);
            try
            {
                using (var process = Process.GetProcessById((int)processId))
                {
                    return process.ProcessName;
                }
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The visible top-level windows that have a caption, in Z order.
        /// </summary>
        public static IList<IntPtr> GetTopLevelWindows()
        {
            var windows = new List<IntPtr>();
            EnumWindows((hwnd, lParam) =>
            {
                if (IsWindowVisible(hwnd) && GetWindowTextLength(hwnd) > 0)
                {
                    windows.Add(hwnd);
                }
                return true;
            }, IntPtr.Zero);
            return windows;
        }

        private static bool Matches(string windowCaption, string caption)
        {
            return windowCaption.IndexOf(caption, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr parent, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool IsWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hwnd, int command);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint attach, uint attachTo, bool doAttach);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
    }
}
