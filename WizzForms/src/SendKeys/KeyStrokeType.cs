namespace WizzForms.SendKeys
{
    /// <summary>
    /// The kinds of keystrokes; profiles keep the name.
    /// </summary>
    public enum KeyStrokeType
    {
        /// <summary>A field of the scanned card (CardFieldKeystroke).</summary>
        CardField = 0,

        /// <summary>A field of the program: date, time, user, delay, window (BuiltInFieldKeystroke).</summary>
        BuiltInField = 1,

        /// <summary>Text typed as written (FreeTextKeystroke).</summary>
        FreeText = 2,

        /// <summary>A key such as Enter or Tab, or a custom hotkey (SpecialKeystroke).</summary>
        SpecialKey = 3,

        /// <summary>The raw scan text (PassThroughRawScanKeystroke).</summary>
        PassThroughRawScan = 4
    }
}
