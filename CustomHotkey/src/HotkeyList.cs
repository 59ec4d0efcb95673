using System;
using System.Collections.Generic;

namespace CustomHotkey
{
    /// <summary>
    /// The user's own key combinations, offered with the special keys of the profile editor and
    /// kept in the program settings.
    /// </summary>
    [Serializable]
    public class HotkeyList : List<Hotkey>
    {
    }
}
