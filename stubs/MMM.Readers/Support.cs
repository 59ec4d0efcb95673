// Stands in for the page-reader SDK: the stand-in's own machinery behind the device - watching
// the glass on the reader's thread, the settings files and the SDK's log file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace MMM.Readers
{
    /// <summary>
    /// Looks at a folder every 100 ms on its own thread: each subfolder holding a file "ready" is
    /// handed to onItem once (again after it was removed and put back); onItem returning false
    /// leaves it for the next look. onLost runs once when the folder itself disappears.
    /// </summary>
    internal sealed class GlassWatcher
    {
        private readonly string folder;
        private readonly Func<string, bool> onItem;
        private readonly Action onLost;
        private readonly string excluded;
        private readonly HashSet<string> seen = new HashSet<string>();
        private volatile bool stopped;
        private Thread thread;

        internal GlassWatcher(string folder, Func<string, bool> onItem, Action onLost, string excluded)
        {
            this.folder = folder;
            this.onItem = onItem;
            this.onLost = onLost;
            this.excluded = excluded;
        }

        internal void Start()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "Reader glass" };
            thread.Start();
        }

        /// <summary>Waits briefly for the thread, which may be held in a callback.</summary>
        internal void Stop()
        {
            stopped = true;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(500);
            }
        }

        private void Run()
        {
            bool lost = false;
            while (!stopped)
            {
                try
                {
                    if (!Directory.Exists(folder))
                    {
                        if (!lost)
                        {
                            lost = true;
                            onLost?.Invoke();
                        }
                    }
                    else
                    {
                        lost = false;
                        LookOnce();
                    }
                }
                catch (Exception e)
                {
                    SdkLog.Write("Glass: " + e.Message);
                }

                Thread.Sleep(100);
            }
        }

        private void LookOnce()
        {
            string[] items = Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal).ToArray();
            seen.RemoveWhere(item => !items.Contains(item));
            foreach (string item in items)
            {
                if (stopped)
                {
                    return;
                }

                if (seen.Contains(item) || Path.GetFileName(item) == excluded || !File.Exists(Path.Combine(item, "ready")))
                {
                    continue;
                }

                if (onItem(item))
                {
                    seen.Add(item);
                }
            }
        }
    }

    /// <summary>Structs of settings kept as "field.path=value" lines (invariant culture).</summary>
    internal static class SettingsFile
    {
        internal static T Read<T>(string path) where T : struct
        {
            object box = default(T);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        Set(box, line.Substring(0, split).Trim().Split('.'), 0, line.Substring(split + 1).Trim());
                    }
                }
            }

            return (T)box;
        }

        internal static void Write<T>(string path, T settings) where T : struct
        {
            var text = new StringBuilder();
            Append(text, string.Empty, settings);
            WriteAllText(path, text.ToString());
        }

        /// <summary>Replaces the file whole, so that a reader never sees half of it.</summary>
        internal static void WriteAllText(string path, string text)
        {
            string temporary = path + ".new";
            File.WriteAllText(temporary, text);
            if (File.Exists(path))
            {
                File.Replace(temporary, path, null);
            }
            else
            {
                File.Move(temporary, path);
            }
        }

        /// <summary>Unknown names and values that do not parse are left as they are.</summary>
        private static void Set(object box, string[] names, int index, string value)
        {
            FieldInfo field = box.GetType().GetField(names[index]);
            if (field == null)
            {
                return;
            }

            if (index < names.Length - 1)
            {
                object inner = field.GetValue(box);
                Set(inner, names, index + 1, value);
                field.SetValue(box, inner);
                return;
            }

            try
            {
                field.SetValue(box, field.FieldType.IsEnum
                    ? Enum.Parse(field.FieldType, value)
                    : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
            }
        }

        private static void Append(StringBuilder text, string prefix, object value)
        {
            foreach (FieldInfo field in value.GetType().GetFields())
            {
                object fieldValue = field.GetValue(value);
                Type type = field.FieldType;
                if (type.IsValueType && !type.IsPrimitive && !type.IsEnum)
                {
                    Append(text, prefix + field.Name + ".", fieldValue);
                }
                else
                {
                    text.Append(prefix).Append(field.Name).Append('=')
                        .Append(Convert.ToString(fieldValue, CultureInfo.InvariantCulture)).Append('\n');
                }
            }
        }
    }

    /// <summary>The SDK's own log file, while logging is on.</summary>
    internal static class SdkLog
    {
        private static readonly object Sync = new object();
        private static string path;

        internal static ErrorCode Open(string file)
        {
            lock (Sync)
            {
                path = file;
            }

            Write(file == null ? "Logging off" : "Logging on");
            return ErrorCode.eNone;
        }

        internal static void Write(string text)
        {
            lock (Sync)
            {
                if (path == null)
                {
                    return;
                }

                try
                {
                    File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + text + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
