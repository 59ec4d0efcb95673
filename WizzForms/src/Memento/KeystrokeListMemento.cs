using System.Collections.Generic;
using System.Linq;
using WizzForms.SendKeys;

namespace WizzForms.Memento
{
    /// <summary>
    /// A snapshot of a keystroke list: for each keystroke its kind, code and expression, as the
    /// profile file would keep them.
    /// </summary>
    public sealed class KeystrokeListMemento
    {
        private readonly List<string> _entries;

        public KeystrokeListMemento(KeystrokeList keystrokes)
        {
            _entries = keystrokes == null
                ? null
                : KeystrokeInfoList.FromKeystrokes(keystrokes).Select(Describe).ToList();
        }

        /// <summary>
        /// True when both snapshots hold the same keystrokes in the same order.
        /// </summary>
        public bool SameAs(KeystrokeListMemento other)
        {
            if (_entries == null || other._entries == null)
            {
                return _entries == null && other._entries == null;
            }
            return _entries.SequenceEqual(other._entries);
        }

        private static string Describe(KeystrokeInfo info)
        {
            string text = info.Type + "\u0001" + info.Code;
            if (info.Expression != null)
            {
                text += "\u0001" + info.Expression.ID;
                if (info.Expression.Arguments != null)
                {
                    text += "\u0001" + string.Join("\u0002", info.Expression.Arguments.Select(a => a ?? string.Empty));
                }
            }
            return text;
        }
    }
}
