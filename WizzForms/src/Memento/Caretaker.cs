using WizzForms.SendKeys;

namespace WizzForms.Memento
{
    /// <summary>
    /// Keeps the snapshot of the keystroke list taken when a profile was loaded or saved, so the
    /// editor knows whether there are unsaved changes.
    /// </summary>
    public class Caretaker
    {
        private KeystrokeListMemento _saved;

        /// <summary>
        /// Takes the snapshot of the list as it is now.
        /// </summary>
        public void SaveState(KeystrokeList keystrokes)
        {
            _saved = new KeystrokeListMemento(keystrokes);
        }

        /// <summary>
        /// True when the list differs from the snapshot: a keystroke added, removed or moved, or
        /// an expression or its arguments changed. Before any snapshot nothing counts as changed.
        /// </summary>
        public bool IsStateChanged(KeystrokeList keystrokes)
        {
            if (_saved == null)
            {
                return false;
            }
            return !_saved.SameAs(new KeystrokeListMemento(keystrokes));
        }
    }
}
