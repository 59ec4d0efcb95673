using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The keystrokes of the profile being edited, as a bindable list: the editor's list box shows
    /// it and follows its changes.
    /// </summary>
    public class KeystrokeList : BindingList<Keystroke>
    {
        public KeystrokeList()
        {
        }

        public KeystrokeList(IEnumerable<Keystroke> keystrokes)
            : base(keystrokes.ToList())
        {
        }
    }
}
