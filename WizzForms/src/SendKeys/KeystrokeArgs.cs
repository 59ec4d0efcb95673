namespace WizzForms.SendKeys
{
    /// <summary>
    /// What a keystroke's value is taken from. The plain arguments carry nothing (built-in fields
    /// need nothing); CardFieldKeystrokeArgs carry the scan.
    /// </summary>
    public class KeystrokeArgs
    {
        /// <summary>
        /// Arguments with no scan.
        /// </summary>
        public static readonly KeystrokeArgs Empty = new KeystrokeArgs();
    }
}
