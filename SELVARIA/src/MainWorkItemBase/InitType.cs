namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// Reason for an initialization pass, as given on each member.
    /// </summary>
    public enum InitType
    { 
        Startup,    // set up the app for the first time or the app woke up after the crash
        OnPowerResume,     // unlock the app (retore UI, connect to device, etc)
        SessionUnlock     // unlock windows session(retore UI, connect to device, etc)
    }
}
