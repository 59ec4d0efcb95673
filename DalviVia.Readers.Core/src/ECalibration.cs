namespace DalviVia.Readers.Core
{
    /// <summary>
    /// Default is 0, so an unset value means Default.
    /// </summary>
    public enum ECalibration
    {
        Default,
        VeriDocs,
        DalviViaValidaiton,

        // The page-reader helper's modes and the names the host sends them by (as text).
        None = Default,
        CALIBRATION_NONE = Default,
        _8_bit = 3,
        CALIBRATION_ONLY_WITH_SHARP = _8_bit,
        _uv = 4,
        CALIBRATION_SOLVARIO_ID_CHECKED = _uv
    }
}
