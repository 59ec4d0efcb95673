// Stands in for the page-reader SDK (namespace MMM.Readers.FullPage): the data items a full-page
// reader hands over, the barcode plug-in payload, the reader state and the reader settings.
namespace MMM.Readers.FullPage
{
    /// <summary>
    /// Kinds of data item. Every 1D barcode kind lies from DT_BARCODE to DT_POSTNET (the caller
    /// tests that range); GS1 DataBar lies outside it.
    /// </summary>
    public enum DataType
    {
        DT_IMAGE_VISIBLE_FRONT = 1,
        DT_IMAGE_VISIBLE_REAR,
        DT_IMAGE_IR_FRONT,
        DT_IMAGE_IR_REAR,
        DT_IMAGE_BLACK_FRONT,
        DT_IMAGE_BLACK_REAR,
        DT_MRZ,
        DT_PDF417,
        DT_BARCODE,
        DT_POSTNET,
        DT_GS1_DATABAR,

        DT_RF_CODELINE = 100,
        DT_RF_PORTRAIT,
        DT_RF_SIGNATURE_OR_USUAL_SIGN,
        DT_RF_DATA_GROUP_1,
        DT_RF_DATA_GROUP_2,
        DT_RF_DATA_GROUP_3,
        DT_RF_DATA_GROUP_4,
        DT_RF_DATA_GROUP_5,
        DT_RF_DATA_GROUP_6,
        DT_RF_DATA_GROUP_7,
        DT_RF_DATA_GROUP_8,
        DT_RF_DATA_GROUP_9,
        DT_RF_DATA_GROUP_10,
        DT_RF_DATA_GROUP_11,
        DT_RF_DATA_GROUP_12,
        DT_RF_DATA_GROUP_13,
        DT_RF_DATA_GROUP_14,
        DT_RF_DATA_GROUP_15,
        DT_RF_DATA_GROUP_16,
        DT_RF_STEREO_IMAGE_RIGHT,
        DT_RF_STEREO_IMAGE_LEFT,
        DT_RF_STEREO_IMAGE_FOLLOWING_DATA,
        DT_RF_FACE_BIOMETRIC_IMAGE,

        // Payload ValidationCode.
        DT_RF_DG1_VALIDATION = 200,
        DT_RF_DG2_VALIDATION,
        DT_RF_DG3_VALIDATION,
        DT_RF_DG4_VALIDATION,
        DT_RF_DG5_VALIDATION,
        DT_RF_DG6_VALIDATION,
        DT_RF_DG7_VALIDATION,
        DT_RF_DG8_VALIDATION,
        DT_RF_DG9_VALIDATION,
        DT_RF_DG10_VALIDATION,
        DT_RF_DG11_VALIDATION,
        DT_RF_DG12_VALIDATION,
        DT_RF_DG13_VALIDATION,
        DT_RF_DG14_VALIDATION,
        DT_RF_DG15_VALIDATION,
        DT_RF_DG16_VALIDATION,
        DT_RF_MSE_KEY_VALIDATION,
        DT_RF_SOD_VALIDATION,
        DT_RF_CERTIFICATE_PATH_VALIDATION,
        DT_RF_FINGERPRINTS_LOADED,
        DT_RF_PALMPRINTS_LOADED,
        DT_RF_IRISES_LOADED,

        // Payload TriState.
        DT_RF_ACTIVE_AUTH_RESULT = 300,
        DT_RF_CHIP_AUTH_RESULT,
        DT_RF_MSE_KEY_AUTH_RESULT,

        // Payload text.
        DT_RF_FEATURETYPE = 400,
        DT_RF_ACQUISITIONDESCRIPTOR,
        DT_RF_DATEOFBIRTH,
        DT_RF_EXPIRATIONDATE,
        DT_RF_DATEOFEXPIRY,
        DT_RF_FULLNAME,
        DT_RF_HOLDERADDRESS,
        DT_RF_LASTNAME,
        DT_RF_FIRSTNAME,
        DT_RF_DATEOFISSUANCE,
        DT_RF_NATIONALITY,
        DT_RF_ISSUINGAUTHORITY,

        // Payload the eIDAS structures below.
        DT_RF_EIDASISSUINGENTITY = 500,
        DT_RF_EIDASVALIDITYPERIOD,
        DT_RF_EIDAS_PLACE_OF_BIRTH,
        DT_RF_EIDAS_PLACE_OF_RESIDENCE
    }

    public delegate void DataDelegate(DataType type, object data);

    public enum ReaderState
    {
        eStopped = 0,
        eActive = 1
    }

    /// <summary>How PluginData.puData is to be read: bytes (ISO 8859-1, UTF-8) or a string.</summary>
    public enum DataFormat
    {
        DF_ISO8859_1 = 1,
        DF_UTF8,
        DF_ASCII,
        DF_TEXT,
        DF_UTF16
    }

    /// <summary>A barcode found by a plug-in.</summary>
    public class PluginData
    {
        /// <summary>The side it was found on: "side1" (front) or "side2" (rear).</summary>
        public string puFieldName;
        /// <summary>byte[] for the byte formats, string for the others.</summary>
        public object puData;
        public DataFormat puDataFormat;
        /// <summary>The plug-in that found it.</summary>
        public string puFeatureName;
    }

    // Reader settings: plain fields, so that a copy from GetSettings can be changed in place and
    // written back with UpdateSettings.
    public struct ReaderSettings
    {
        public DataToSendSettings puDataToSend;
        public ImageSettings puImageSettings;
        public CameraSettings puCameraSettings;
    }

    public struct DataToSendSettings
    {
        /// <summary>Flags of the data items to send.</summary>
        public int send;
        public int compression;
    }

    public struct ImageSettings
    {
        public bool faceFind;
        public bool faceFindPassport;
        public bool allowGlareDetection;
        public int maxBlack;
        public int debarrelImages;
    }

    public struct CameraSettings
    {
        public int scaleFactor;
        public int cropImages;
        public int zeroBlack;
        public bool puUseTrueColour;
        public LightSettings vis;
        public LightSettings ir;
        public LightSettings uv;
    }

    public struct LightSettings
    {
        public float exp;
        public float scaleBrightness;
        public bool puUseSequentialImaging;
        public float gamma;
        public Modules.Camera.AmbientRemovalMethod puAmbientRemoval;
    }

    // eIDAS chip data; the stand-in's glass has no file for them, so they are never handed over.
    public struct EIDASIssuingEntity
    {
        public int EntityChoice;
    }

    public struct EIDASValidityPeriod
    {
        public int PeriodChoice;
        public EIDASValidityPeriodChoice Choice;
    }

    public struct EIDASValidityPeriodChoice
    {
        public char[] ExpiryDate;
        public EIDASPeriodRange PeriodRange;
    }

    public struct EIDASPeriodRange
    {
        public char[] ExpiryDate;
        public char[] IssuanceDate;
    }

    public struct EIDASGeneralPlace
    {
        public int GeneralPlaceChoice;
        public EIDASGeneralPlaceChoice Choice;
    }

    public struct EIDASGeneralPlaceChoice
    {
        public char[] FreeTextPlace;
        public char[] NoPlaceInfo;
        public EIDASStructuredPlace StructuredPlace;
    }

    public struct EIDASStructuredPlace
    {
        public char[] City;
        public char[] Country;
        public char[] State;
        public char[] Street;
        public char[] ZipCode;
    }

    public struct EIDASPlaceOfResidence
    {
        public int ResidenceChoice;
        public EIDASPlaceOfResidenceChoice Choice;
    }

    public struct EIDASPlaceOfResidenceChoice
    {
        public EIDASGeneralPlace Residence;
        public EIDASMultipleResidences MultipleResidences;
    }

    public struct EIDASMultipleResidences
    {
        public EIDASGeneralPlace[] Residences;
    }
}
