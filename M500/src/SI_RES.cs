namespace M500
{
    /// <summary>
    /// The resolution a sensor image (M500_SI) was taken at. M500_SI keeps it in its Res field but
    /// neither saves nor reads it, and nothing else uses it, so no resolutions are named here.
    /// </summary>
    public enum SI_RES
    {
    }
}
