namespace WizzForms.PassThroughScans
{
    /// <summary>
    /// How a raw scan passes through: typed with the profile's keystrokes, or written to the COM
    /// port (ComWriter). The credit card commands import this namespace.
    /// </summary>
    internal enum PassThroughScanKinds
    {
        Keystrokes,
        ComPort
    }
}
