/*
 * Identifies the device or source that produced a scan. Members after DalviViaDemoReader continue
 * from the explicit 15, and the rest follow in declaration order, so inserting a member shifts
 * every later number, which matters wherever values travel as numbers.
 */
namespace DalviVia.Readers.Core
{
    public enum ReaderType
    {
        None,
        CR100,
        AT9k,
        AT9kMK2,
        AT10k,
        QS1000,
        QS2000,
        CR5400,
        AutoSelectedGemalto,
        Unknown,
        /// <summary>
        /// M280 (value 10) makes ImageTypeCorresponding.GetCorrespondString return "Scan" for every
        /// image type.
        /// </summary>
        M280,
        M500,
        TT800,
        Regula,
        DalviViaDemoReader,

        // Gemalto page-reader models (by serial number) and SDK reader families (calibration).
        PV40 = 15,
        PV50C,
        XPress15G,
        Xpress15C,
        PV60C,
        UltraLite,
        UNDEFINED_NEEDDETECT,
        e_pr1_green,
        e_pr1_blue,
        e_prIR_ProxOnly,
        e_prIR_Prog,
        e_pr300Bundle_Blue,
        e_pr300Bundle_Green,
        e_pr_iii_green,
        e_pr_ii_green,

        // Other sources of scans.
        Ocr,
        Pm35,
        Pr35,
        Mr50,
        Unreal,
        Pr50,
        Webcam,
        ScanSave,
        AdditionalHandMRZ,
        FingerprintSignature,
        SDCOM,
        CANADA,
        CANADA_BC,
        CROSSMATCH,
        SCAN_COMP,
        ID_2,
        Idtech,
        Idtechl00,
        IdtechX35,
        Magtek3bins,
        Leadtools,
        Plustek,
        PassportScanner,
        MudraScanner,
        SolvaRioMrz,
        Samsung
    }
}
