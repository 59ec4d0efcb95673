/*
 * Defines the integer enumerations used by the reader interfaces and the interop structs: result
 * and diagnosis codes, barcode and document kinds, light sources, graphic field kinds and the
 * descriptive codes of CBEFF biometric records. Every member has an explicit value, because the
 * numbers, not the names, are what signatures and struct fields carry. Inserting, reordering or
 * renumbering members therefore changes what is sent and read. Several enums are bit sets, several
 * leave gaps in their numbering, and one is declared out of numeric order.
 */
using System;
using System.Runtime.InteropServices;
namespace READERDEMO
{
    /// <summary>
    /// Passed to RFID_Verification_TA and RFID_Verification_CA. -1 marks the undefined choice,
    /// distinct from itoNone at 0, so a zeroed variable reads as itoNone rather than as undefined.
    /// </summary>
    [Guid("84CC36FF-D5C8-4E90-85AF-8AA9A8BD2C08")]
    public enum eBIT_IntegrityOptions
    {
        itoNotDefined = -1,
        itoNone = 0,
        itoMAC = 1,
        itoSigned = 2
    }


    /// <summary>
    /// Passed to RFID_Verification_PAC. As with the integrity options, -1 is the not-defined value
    /// and default(eBIT_SecurityOptions) is scoNone.
    /// </summary>
    [Guid("02315671-F4A0-4397-83C8-DD1DAC1C8E54")]
    public enum eBIT_SecurityOptions
    {
        scoNotDefined = -1,
        scoNone = 0,
        scoPrivacy = 1,
        scoIntegrity = 2,
        /// <summary>
        /// Value 3 is scoPrivacy OR scoIntegrity, so a flag test against either of those members is
        /// also true for it.
        /// </summary>
        scoProvacuIntegrity = 3
    }


    /// <summary>
    /// Stored in tag_MODULETYPEDATA.ModuleType. The four kinds run from 0 to 3 with no gaps.
    /// </summary>
    [Guid("16278645-ED1E-4871-9C07-CC50B9B1FCD0")]
    public enum eBarCodeModuleType
    {
        MODULETYPE_TEXT = 0,
        MODULETYPE_BYTE = 1,
        MODULETYPE_NUM = 2,
        MODULETYPE_SHIFT = 3
    }


    /// <summary>
    /// Returned by the BarCodeReader calls. bcrc_NoErr is the only non-negative member, so any
    /// result below zero is a named failure. The codes sit in three bands with gaps: -4503 to
    /// -4512, -6001 to -6025 and -11001 to -11400. Casting an int that falls in a gap yields an
    /// unnamed value whose ToString is just the number.
    /// </summary>
    [Guid("242D4482-73B3-44ED-B41E-438555ECF43D")]
    public enum eBarCodeResultCodes
    {
        bcrc_NoErr = 0,
        bcrc_NullPtrErr = -6001,
        bcrc_BadArgErr = -6002,
        bcrc_SizeErr = -6003,
        bcrc_RangeErr = -6004,
        bcrc_InternalErr = -6005,
        bcrc_TryExceptErr = -6006,
        bcrc_BarCodeNotFound = -6008,
        bcrc_BarCodeDecodeErr = -6010,
        bcrc_NoUserDLLFound = -6019,
        bcrc_NoIPPDLLFound = -6020,
        bcrc_IppExecErr = -6024,
        bcrc_IppTryExceptErr = -6025,
        bcrc_BARCODE_ERROR_Inputparam = -11001,
        bcrc_BARCODE_ERROR_FInit = -11006,
        bcrc_BARCODE_ERROR_NotLoadIpDecodedll = -11012,
        bcrc_BARCODE_ERROR_InnerProblem = -11100,
        bcrc_BARCODE_ERROR_Decode_1D_BadDecode = -11200,
        bcrc_BARCODE_ERROR_FindRowOrColumn = -11201,
        bcrc_BARCODE_ERROR_Find3X8_2D_X = -11202,
        bcrc_BARCODE_ERROR_Find3X8_2D_Y = -11203,
        bcrc_BARCODE_ERROR_2D_UgolMax = -11204,
        bcrc_BARCODE_ERROR_INDEFINITELY_DECODED = -11210,
        bcrc_BARCODE_ERROR_Dllnotinit = -11300,
        bcrc_BARCODE_ERROR_IPDECODE_DLL_Try_Except = -11400,
        bcrc_IPDECODE_ERROR_LARGEERRORS = -4503,
        bcrc_IPDECODE_ERROR_FAULTCOLUMNS = -4504,
        bcrc_IPDECODE_ERROR_FAULTROWS = -4505,
        bcrc_IPDECODE_ERROR_INCORRECT_ERROR_LEVEL = -4511,
        bcrc_IPDECODE_ERROR_LOADING_DEV_TABLE = -4512
    }


    /// <summary>
    /// Returned by GetBarCodeType and stored in tag_BarcodeInfo. 0 is bct_Unknown, which is also
    /// what an uninitialised field holds.
    /// </summary>
    [Guid("8C2F4BE4-BC63-4B2F-BDFD-40F7D8800588")]
    public enum eBarcodeType
    {
        bct_Unknown = 0,
        bct_Code128 = 1,
        bct_Code39 = 2,
        bct_EAN = 3,
        bct_ITF = 4,
        bct_PDF417 = 5,
        bct_STF = 6,
        bct_MTF = 7,
        bct_IATA = 8,
        bct_CODABAR = 9,
        bct_UPCA = 10,
        bct_CODE93 = 11,
        bct_UPCE = 12,
        bct_EAN13 = 13,
        bct_QRCODE = 14,
        bct_AZTEC = 15,
        bct_DATAMATRIX = 16
    }


    /// <summary>
    /// The two low bits give the side (Right 1, Left 2), and bits 2 to 4 hold one finger code from
    /// 4 to 20 in steps of four. The finger values are therefore codes, not independent flags:
    /// bstMaskMiddleFinger (12) is 4 OR 8. Combine a finger with a side by OR, so Left with
    /// LittleFinger is 2 OR 20 = 22. To read the finger back, mask with 28 and compare for
    /// equality.
    /// </summary>
    [Guid("A49333DC-59E8-45E7-8B85-E1A6FA93FEFF")]
    public enum eCBEFF_BiometricSubTypeMask
    {
        bstMaskRight = 1,
        bstMaskLeft = 2,
        bstMaskThumb = 4,
        bstMaskPointerFinger = 8,
        bstMaskMiddleFinger = 12,
        bstMaskRingFinger = 16,
        bstMaskLittleFinger = 20
    }


    /// <summary>
    /// Apart from btUnknown, each member is a distinct power of two from 1 to 524288, so types
    /// combine by OR: btFacial OR btFingerPrint is 10. Written to
    /// tag_CBEFF_BIR_PATRON_HEADER_VERSION_2.BiometricType.
    /// </summary>
    [Guid("8679A798-9276-4A5C-A725-50F7FBF37422")]
    public enum eCBEFF_BiometricType
    {
        btUnknown = 0,
        btMultiple = 1,
        btFacial = 2,
        btVoice = 4,
        btFingerPrint = 8,
        btIris = 16,
        btRetina = 32,
        btHandGeometry = 64,
        btSignature = 128,
        btKeystroke = 256,
        btLipMovement = 512,
        btThermalFace = 1024,
        btThermalHand = 2048,
        btGait = 4096,
        btBodyOdor = 8192,
        btDNA = 16384,
        btEarShape = 32768,
        btFingerGeometry = 65536,
        btPalmPrint = 131072,
        btVeinPattern = 262144,
        btFootPrint = 524288
    }


    /// <summary>
    /// Codes 0 to 7 plus eyeOther at 255, so every value fits in one byte; 8 to 254 have no name.
    /// </summary>
    [Guid("623E3495-2A60-467D-860B-2E6D35393EC8")]
    public enum eCBEFF_EyeColor
    {
        eyeUnspecified = 0,
        eyeBlack = 1,
        eyeBlue = 2,
        eyeBrown = 3,
        eyeGray = 4,
        eyeGreen = 5,
        eyeMultiColored = 6,
        eyePink = 7,
        eyeOther = 255
    }


    /// <summary>
    /// Consecutive codes 0 to 7, with feUnspecified as the zero default.
    /// </summary>
    [Guid("3D7E8FBA-3CDA-4759-893B-DEC2B5366E4E")]
    public enum eCBEFF_FaceExpression
    {
        feUnspecified = 0,
        feNeutral = 1,
        feSmile1 = 2,
        feSmile2 = 3,
        feRaisedEyebrows = 4,
        feEyesLookingAway = 5,
        feSquinting = 6,
        feFrowning = 7
    }


    /// <summary>
    /// Each member sets bit 0 plus one feature bit of its own: ffmGlasses 3 is 1 OR 2, and ffmBeard
    /// 9 is 1 OR 8. Features combine by OR, so Glasses with Beard gives 11, and a feature is
    /// present when (value &amp; member) == member. Testing (value &amp; member) != 0 is true for
    /// every member, because bit 0 is shared.
    /// </summary>
    [Guid("E5D2834E-7DCB-4760-9880-EF03A918C5AD")]
    public enum eCBEFF_FaceFeatureMask
    {
        ffmGlasses = 3,
        ffmMoustache = 5,
        ffmBeard = 9,
        ffmTeethVisible = 17,
        ffmBlink = 33,
        ffmMouthOpen = 65,
        ffmLeftEyePatch = 129,
        ffmRightEyePatch = 257,
        ffmDarkGlasses = 513,
        ffmDistortionMedical = 1025
    }


    /// <summary>
    /// fitBasic starts at 1 here, while eCBEFF_FaceImageTypeFDIS numbers the same three kinds from
    /// 0. A plain cast between the two shifts the meaning: fitFullFrontal (2) would become
    /// fitFDISTokenFrontal (2).
    /// </summary>
    [Guid("53C04E54-4DD1-45BC-B616-265A29401002")]
    public enum eCBEFF_FaceImageType
    {
        fitUnspecified = 0,
        fitBasic = 1,
        fitFullFrontal = 2,
        fitTokenFrontal = 3,
        fitOther = 4
    }


    /// <summary>
    /// There is no unspecified member, and 0 is fitFDISBasic, so a zeroed field reads as basic.
    /// </summary>
    [Guid("6A42938C-4C73-45F9-BDEC-2547406FA710")]
    public enum eCBEFF_FaceImageTypeFDIS
    {
        fitFDISBasic = 0,
        fitFDISFullFrontal = 1,
        fitFDISTokenFrontal = 2
    }


    /// <summary>
    /// Values 5 to 7 have no name; fpiSwipe is 8 and fpiLiveScanContactless is 9.
    /// </summary>
    [Guid("57F66BD6-3D28-47C3-8FE5-1925CA4272F0")]
    public enum eCBEFF_FingerPalmImpression
    {
        fpiLiveScanPlain = 0,
        fpiLiveScanRolled = 1,
        fpiNonLiveScanPlain = 2,
        fpiNonLiveScanRolled = 3,
        fpiLatent = 4,
        fpiSwipe = 8,
        fpiLiveScanContactless = 9
    }


    /// <summary>
    /// Single fingers run 1 to 5 for the right hand and 6 to 10 for the left, in the same order.
    /// Multi-finger plain captures are 13 to 15 and palm areas are 20 to 36. 11, 12 and 16 to 19
    /// have no name.
    /// </summary>
    [Guid("523F1BEB-9EDC-4C0F-82B8-3DD63DA4EDC7")]
    public enum eCBEFF_FingerPalmPosition
    {
        fppUnknown = 0,
        fppRightThumb = 1,
        fppRightIndexFinger = 2,
        fppRightMiddleFinger = 3,
        fppRightRingFinger = 4,
        fppRightLittleFinger = 5,
        fppLeftThumb = 6,
        fppLeftIndexFinger = 7,
        fppLeftMiddleFinger = 8,
        fppLeftRingFinger = 9,
        fppLeftLittleFinger = 10,
        fppPlainRight4Fingers = 13,
        fppPlainLeft4Fingers = 14,
        fppPlainThumbs2 = 15,
        fppUnknownPalm = 20,
        fppRightFullPalm = 21,
        fppRightWritersPalm = 22,
        fppLeftFullPalm = 23,
        fppLeftWritersPalm = 24,
        fppRightLowerPalm = 25,
        fppRightUpperPalm = 26,
        fppLeftLowerPalm = 27,
        fppLeftUpperPalm = 28,
        fppRightOther = 29,
        fppLeftOther = 30,
        fppRightInterdigital = 31,
        fppRightThenar = 32,
        fppRightHypothenar = 33,
        fppLeftInterdigital = 34,
        fppLeftThenar = 35,
        fppLeftHypothenar = 36
    }


    /// <summary>
    /// Only two values. fownISO_IEC_JTC_1_SC_37 is 257 (0x0101) and goes into usFormatOwner of
    /// tag_CBEFF_HEADER_PATRON_HEADER_VERSION_2.
    /// </summary>
    [Guid("CA75A2E9-17C7-4895-9F16-AFD997AB229F")]
    public enum eCBEFF_FormatOwners
    {
        fownUndefined = 0,
        fownISO_IEC_JTC_1_SC_37 = 257
    }


    /// <summary>
    /// Written in hex, most values carry their group in the high byte and a variant in the low
    /// byte: finger minutiae are 0x0201 and 0x0202, face is 0x0501, signature runs 0x0701 to 0x0706
    /// and hand geometry is 0x0801. The _FDIS members use small numbers from 1 to 11 instead, and
    /// ftypIris_Image_v2 is 0x1000, so the high-byte reading does not hold for them.
    /// </summary>
    [Guid("EF0487C3-D2CC-4A2D-A9E6-757DE69D5595")]
    public enum eCBEFF_FormatTypes
    {
        ftypUndefined = 0,
        ftypFinger_Minutiae = 513,
        ftypFinger_MinutiaeExtended = 514,
        ftypFinger_Pattern = 769,
        ftypFinger_PatternExtended = 770,
        ftypFinger_Image = 1025,
        ftypFace_Image = 1281,
        ftypIris_Image = 1537,
        ftypIris_ImageExtended = 1538,
        ftypSignatureRaw = 1793,
        ftypSignatureRawExtended = 1794,
        ftypSignatureCommonFeature = 1795,
        ftypSignatureCommonFeatureExtended = 1796,
        ftypSignatureBoth = 1797,
        ftypSignatureBothExtended = 1798,
        ftypHandGeometry = 2049,
        ftypHandGeometryExtended = 2050,
        ftypFinger_Minutiae_FDIS = 1,
        ftypFinger_MinutiaeExtended_FDIS = 2,
        ftypFinger_Image_FDIS = 7,
        ftypFace_Image_FDIS = 8,
        ftypIris_Image_FDIS = 9,
        ftypIris_ImageExtended_FDIS = 11,
        ftypIris_Image_v2 = 4096
    }


    /// <summary>
    /// gndrUnknown (255) is a separate code from gndrUnspecified (0); the zero default is the
    /// unspecified one.
    /// </summary>
    [Guid("467DD91E-2A95-479A-85A6-0C6CAFA374AD")]
    public enum eCBEFF_Gender
    {
        gndrUnspecified = 0,
        gndrMale = 1,
        gndrFemale = 2,
        gndrUnknown = 255
    }


    /// <summary>
    /// Codes 0 to 7 plus hairOther at 255, the same layout as eCBEFF_EyeColor.
    /// </summary>
    [Guid("243FD97B-6D43-4A86-97B5-636FEAF45AEC")]
    public enum eCBEFF_HairColor
    {
        hairUnspecified = 0,
        hairBald = 1,
        hairBlack = 2,
        hairBlonde = 3,
        hairBrown = 4,
        hairGray = 5,
        hairWhite = 6,
        hairRed = 7,
        hairOther = 255
    }


    [Guid("56FE08E0-4AF3-407A-8D7C-3FF6F2A51B60")]
    public enum eCBEFF_ImageColorSpace
    {
        icsUnspecified = 0,
        ics24BitRGB = 1,
        icsYUV422 = 2,
        ics8BitGrayscale = 3,
        icsOther = 4
    }


    /// <summary>
    /// Codes 0 to 5, with both uncompressed forms first, so under this numbering a value below 2
    /// means no compression.
    /// </summary>
    [Guid("83E4850E-A0D1-4ADC-96A8-08D4CCE1DFB9")]
    public enum eCBEFF_ImageCompressionAlgorithm
    {
        icaUncompressedNoBitPacking = 0,
        icaUncompressedBitPacked = 1,
        icaCompressedWSQ = 2,
        icaCompressedJPEG = 3,
        icaCompressedJPEG2000 = 4,
        icaCompressedPNG = 5
    }


    /// <summary>
    /// Only two codes. 0 is idtJPEG, which is also what a zeroed field reads as.
    /// </summary>
    [Guid("78EFCA21-4C2D-4334-9A3B-A7B5CAB875F2")]
    public enum eCBEFF_ImageDataType
    {
        idtJPEG = 0,
        idtJPEG2000 = 1
    }


    /// <summary>
    /// istUnknown is 7 while istUnspecified is 0; they are separate codes.
    /// </summary>
    [Guid("D9CE6199-3610-4BC6-A5DF-A2BA2FA629C7")]
    public enum eCBEFF_ImageSourceType
    {
        istUnspecified = 0,
        istPhotoUnknown = 1,
        istPhotoDigitalCamera = 2,
        istPhotoScanner = 3,
        istVideoFrameUnknown = 4,
        istVideoFrameAnalogueCamera = 5,
        istVideoFrameDigitalCamera = 6,
        istUnknown = 7
    }


    [Guid("604036C7-8C0E-4DC5-8C4C-ACD12BBC576B")]
    public enum eCBEFF_ScaleUnits
    {
        suUnspecified = 0,
        suPixelsPerInch = 1,
        suPixelsPerCentimeter = 2
    }


    /// <summary>
    /// Diagnosis codes are grouped by theme in bands of ten, for example 20 to 28 for light and
    /// contrast checks, 90 to 95 for OVI and 150 to 156 for portrait comparison. Numbers between
    /// the named ones, such as 6, 9 or 29, have no member. chd_Pass is 1 and 0 is chd_Unknown, so a
    /// zeroed result is not a pass.
    /// </summary>
    [Guid("1B8EAE14-6DD4-4AF8-A032-3596DB5BBB89")]
    public enum eCheckDiagnose
    {
        chd_Unknown = 0,
        chd_Pass = 1,
        chd_InvalidInputData = 2,
        chd_InternalError = 3,
        chd_ExceptionInModule = 4,
        chd_UncertainVerification = 5,
        chd_NecessaryImageNotFound = 7,
        chd_PhotoSidesNotFound = 8,
        chd_InvalidChecksum = 10,
        chd_SyntaxError = 11,
        chd_LogicError = 12,
        chd_SourcesComparisonError = 13,
        chd_FieldsComparisonLogicError = 14,
        chd_InvalidFieldFormat = 15,
        chd_TrueLuminiscenceError = 20,
        chd_FalseLuminiscenceError = 21,
        chd_FixedPatternError = 22,
        chd_LowContrastInIRLight = 23,
        chd_IncorrectBackgroundLight = 24,
        chd_BackgroundComparisonError = 25,
        chd_IncorrectTextColor = 26,
        chd_PhotoFalseLuminiscence = 27,
        chd_TooMuchShift = 28,
        chd_FibersNotFound = 30,
        chd_TooManyObjects = 31,
        chd_SpecksInUV = 33,
        chd_TooLowResolution = 34,
        chd_InvisibleElementPresent = 40,
        chd_VisibleElementAbsent = 41,
        chd_ElementShouldBeColored = 42,
        chd_ElementShouldBeGrayscale = 43,
        chd_PhotoWhiteIRDontMatch = 44,
        chd_UVDullPaper_MRZ = 50,
        chd_FalseLuminiscenceInMRZ = 51,
        chd_UVDullPaper_Photo = 52,
        chd_UVDullPaper_Blank = 53,
        chd_UVDullPaperError = 54,
        chd_FalseLuminiscenceInBlank = 55,
        chd_BadAreaInAxial = 60,
        chd_FalseIPIParameters = 65,
        chd_FieldPosCorrector_Highlight_IR = 80,
        chd_FieldPosCorrector_GlaresInPhotoArea = 81,
        chd_OVI_IR_Invisible = 90,
        chd_OVI_InsufficientArea = 91,
        chd_OVI_ColorInvariable = 92,
        chd_OVI_BadColor_Front = 93,
        chd_OVI_BadColor_Side = 94,
        chd_OVI_Wide_Color_Spread = 95,
        chd_HologramElementAbsent = 100,
        chd_Hologram_Side_Top_Images_Absent = 101,
        chd_PhotoPattern_Interrupted = 110,
        chd_PhotoPattern_Shifted = 111,
        chd_PhotoPattern_DifferentColors = 112,
        chd_PhotoPattern_IR_Visible = 113,
        chd_PhotoPattern_Not_Intersect = 114,
        chd_PhotoSize_Is_Wrong = 115,
        chd_PhotoPattern_InvalidColor = 116,
        chd_PhotoPattern_Shifted_Vert = 117,
        chd_PhotoPattern_PatternNotFound = 118,
        chd_PhotoPattern_DifferentLinesThickness = 119,
        chd_Photo_IsNot_Rectangle = 120,
        chd_Photo_Corners_Is_Wrong = 121,
        chd_TextColorShouldBeBlue = 130,
        chd_TextColorShouldBeGreen = 131,
        chd_TextColorShouldBeRed = 132,
        chd_TextShouldBeBlack = 133,
        chd_BarcodeWasReadWithErrors = 140,
        chd_BarcodeDataFormatError = 141,
        chd_BarcodeSizeParamsError = 142,
        chd_PortraitComparison_PortraitsDiffer = 150,
        chd_PortraitComparison_NoServiceReply = 151,
        chd_PortraitComparison_ServiceError = 152,
        chd_PortraitComparison_NotEnoughImages = 153,
        chd_PortraitComparison_NoLivePhoto = 154,
        chd_PortraitComparison_NoServiceLicense = 155,
        chd_PortraitComparison_NoPortraitDetected = 156,
        chd_MobileImages_UnsuitableLightConditions = 160,
        chd_MobileImages_WhiteUVNoDifference = 161,
        chd_FingerprintsComparison_Mismatch = 170
    }


    /// <summary>
    /// Members are not declared in numeric order: dtOther (99) comes before 29, 30 and 20 to 28,
    /// and numbering then continues from 100 to 238. Values 1 to 10, 18, 19 and 31 have no member.
    /// Enum.GetValues sorts by value, so lists built from it do not follow this declaration order.
    /// </summary>
    [Guid("2B6A1D19-C396-47D3-AA47-E0185AD8CDEB")]
    public enum eDIDocType
    {
        dtNotDefined = 0,
        dtPassport = 11,
        dtIdentityCard = 12,
        dtDiplomaticPassport = 13,
        dtServicePassport = 14,
        dtSeamanIdentityDocument = 15,
        dtIdentityCardForResidence = 16,
        dtTravelDocument = 17,
        dtOther = 99,
        dtVisaID2 = 29,
        dtVisaID3 = 30,
        dtNationalIdentityCard = 20,
        dtSocialIdentityCard = 21,
        dtAliensIdentityCard = 22,
        dtPrivilegedIdentityCard = 23,
        dtResidencePermitIdentityCard = 24,
        dtOriginCard = 25,
        dtEmergencyPassport = 26,
        dtAliensPassport = 27,
        dtAlternativeIdentityCard = 28,
        dtAuthorizationCard = 32,
        dtBeginnerPermit = 33,
        dtBorderCrossingCard = 34,
        dtChauffeurLicense = 35,
        dtChauffeurLicenseUnder18 = 36,
        dtChauffeurLicenseUnder21 = 37,
        dtCommercialDrivingLicense = 38,
        dtCommercialDrivingLicenseInstructionalPermit = 39,
        dtCommercialDrivingLicenseUnder18 = 40,
        dtCommercialDrivingLicenseUnder21 = 41,
        dtCommercialInstructionPermit = 42,
        dtCommercialNewPermit = 43,
        dtConcealedCarryLicense = 44,
        dtConcealedFirearmPermit = 45,
        dtConditionalDrivingLicense = 46,
        dtDepartmentOfVeteransAffairsIdentityCard = 47,
        dtDiplomaticDrivingLicense = 48,
        dtDrivingLicense = 49,
        dtDrivingLicenseInstructionalPermit = 50,
        dtDrivingLicenseInstructionalPermitUnder18 = 51,
        dtDrivingLicenseInstructionalPermitUnder21 = 52,
        dtDrivingLicenseLearnersPermit = 53,
        dtDrivingLicenseLearnersPermitUnder18 = 54,
        dtDrivingLicenseLearnersPermitUnder21 = 55,
        dtDrivingLicenseNovice = 56,
        dtDrivingLicenseNoviceUnder18 = 57,
        dtDrivingLicenseNoviceUnder21 = 58,
        dtDrivingLicenseRegisteredOffender = 59,
        dtDrivingLicenseRestrictedUnder18 = 60,
        dtDrivingLicenseRestrictedUnder21 = 61,
        dtDrivingLicenseTemporaryVisitor = 62,
        dtDrivingLicenseTemporaryVisitorUnder18 = 63,
        dtDrivingLicenseTemporaryVisitorUnder21 = 64,
        dtDrivingLicenseUnder18 = 65,
        dtDrivingLicenseUnder21 = 66,
        dtEmploymentDrivingPermit = 67,
        dtEnhancedChauffeurLicense = 68,
        dtEnhancedChauffeurLicenseUnder18 = 69,
        dtEnhancedChauffeurLicenseUnder21 = 70,
        dtEnhancedCommercialDrivingLicense = 71,
        dtEnhancedDrivingLicense = 72,
        dtEnhancedDrivingLicenseUnder18 = 73,
        dtEnhancedDrivingLicenseUnder21 = 74,
        dtEnhancedIdentityCard = 75,
        dtEnhancedIdentityCardUnder18 = 76,
        dtEnhancedIdentityCardUnder21 = 77,
        dtEnhancedOperatorsLicense = 78,
        dtFirearmsPermit = 79,
        dtFullProvisionalLicense = 80,
        dtFullProvisionalLicenseUnder18 = 81,
        dtFullProvisionalLicenseUnder21 = 82,
        dtGenevaConventionsIdentityCard = 83,
        dtGraduatedDrivingLicenseUnder18 = 84,
        dtGraduatedDrivingLicenseUnder21 = 85,
        dtGraduatedInstructionPermitUnder18 = 86,
        dtGraduatedInstructionPermitUnder21 = 87,
        dtGraduatedLicenseUnder18 = 88,
        dtGraduatedLicenseUnder21 = 89,
        dtHandgunCarryPermit = 90,
        dtIdentityAndPrivilegeCard = 91,
        dtIdentityCardMobilityImpaired = 92,
        dtIdentityCardRegisteredOffender = 93,
        dtIdentityCardTemporaryVisitor = 94,
        dtIdentityCardTemporaryVisitorUnder18 = 95,
        dtIdentityCardTemporaryVisitorUnder21 = 96,
        dtIdentityCardUnder18 = 97,
        dtIdentityCardUnder21 = 98,
        dtIgnitionInterlockPermit = 100,
        dtImmigrantVisa = 101,
        dtInstructionPermit = 102,
        dtInstructionPermitUnder18 = 103,
        dtInstructionPermitUnder21 = 104,
        dtInterimDrivingLicense = 105,
        dtInterimIdentityCard = 106,
        dtIntermediateDrivingLicense = 107,
        dtIntermediateDrivingLicenseUnder18 = 108,
        dtIntermediateDrivingLicenseUnder21 = 109,
        dtJuniorDrivingLicense = 110,
        dtLearnerInstructionalPermit = 111,
        dtLearnerLicense = 112,
        dtLearnerLicenseUnder18 = 113,
        dtLearnerLicenseUnder21 = 114,
        dtLearnerPermit = 115,
        dtLearnerPermitUnder18 = 116,
        dtLearnerPermitUnder21 = 117,
        dtLimitedLicense = 118,
        dtLimitedPermit = 119,
        dtLimitedTermDrivingLicense = 120,
        dtLimitedTermIdentityCard = 121,
        dtLiquorIdentityCard = 122,
        dtNewPermit = 123,
        dtNewPermitUnder18 = 124,
        dtNewPermitUnder21 = 125,
        dtNonUsCitizenDrivingLicense = 126,
        dtOccupationalDrivingLicense = 127,
        dtOneidaTribeOfIndiansIdentityCard = 128,
        dtOperatorLicense = 129,
        dtOperatorLicenseUnder18 = 130,
        dtOperatorLicenseUnder21 = 131,
        dtPermanentDrivingLicense = 132,
        dtPermitToReenter = 133,
        dtProbationaryAutoLicense = 134,
        dtProbationaryDrivingLicenseUnder18 = 135,
        dtProbationaryDrivingLicenseUnder21 = 136,
        dtProbationaryVehicleSalespersonLicense = 137,
        dtProvisionalDrivingLicense = 138,
        dtProvisionalDrivingLicenseUnder18 = 139,
        dtProvisionalDrivingLicenseUnder21 = 140,
        dtProvisionalLicense = 141,
        dtProvisionalLicenseUnder18 = 142,
        dtProvisionalLicenseUnder21 = 143,
        dtPublicPassengerChauffeurLicense = 144,
        dtRacingAndGamingComissionCard = 145,
        dtRefugeeTravelDocument = 146,
        dtRenewalPermit = 147,
        dtRestrictedCommercialDrivingLicense = 148,
        dtRestrictedDrivingLicense = 149,
        dtRestrictedPermit = 150,
        dtSeasonalPermit = 151,
        dtSeasonalResidentIdentityCard = 152,
        dtSeniorCitizenIdentityCard = 153,
        dtSexOffender = 154,
        dtSocialSecurityCard = 155,
        dtTemporaryDrivingLicense = 156,
        dtTemporaryDrivingLicenseUnder18 = 157,
        dtTemporaryDrivingLicenseUnder21 = 158,
        dtTemporaryIdentityCard = 159,
        dtTemporaryInstructionPermitIdentityCard = 160,
        dtTemporaryInstructionPermitIdentityCardUnder18 = 161,
        dtTemporaryInstructionPermitIdentityCardUnder21 = 162,
        dtTemporaryVisitorDrivingLicense = 163,
        dtTemporaryVisitorDrivingLicenseUnder18 = 164,
        dtTemporaryVisitorDrivingLicenseUnder21 = 165,
        dtUniformedServicesIdentityCard = 166,
        dtVehicleSalespersonLicense = 167,
        dtWorkerIdentificationCredential = 168,
        dtCommercialDrivingLicenseNovice = 169,
        dtCommercialDrivingLicenseNoviceUnder18 = 170,
        dtCommercialDrivingLicenseNoviceUnder21 = 171,
        dtPassportCard = 172,
        dtPermanentResidentCard = 173,
        dtPersonalIdentificationVerification = 174,
        dtTemporaryOperatorLicense = 175,
        dtDrivingLicenseUnder19 = 176,
        dtIdentityCardUnder19 = 177,
        dtVisa = 178,
        dtTemporaryPassport = 179,
        dtVotingCard = 180,
        dtHealthCard = 181,
        dtCertificateOfCitizenship = 182,
        dtAddressCard = 183,
        dtAirportImmigrationCard = 184,
        dtAlienRegistrationCard = 185,
        dtAPEHCard = 186,
        dtCouponToDrivingLicense = 187,
        dtCrewMemberCertificate = 188,
        dtDocumentForReturn = 189,
        dtECard = 190,
        dtEmploymentCard = 191,
        dtHKSARImmigrationForm = 192,
        dtImmigrantCard = 193,
        dtLabourCard = 194,
        dtLaissezPasser = 195,
        dtLawyerIdentityCertificate = 196,
        dtLicenseCard = 197,
        dtPassportStateless = 198,
        dtPassportChild = 199,
        dtPassportConsular = 200,
        dtPassportDiplomaticService = 201,
        dtPassportOfficial = 202,
        dtPassportProvisional = 203,
        dtPassportSpecial = 204,
        dtPermissionToTheLocalBorderTraffic = 205,
        dtRegistrationCertificate = 206,
        dtSEDESOLCard = 207,
        dtSocialCard = 208,
        dtTBCard = 209,
        dtVehiclePassport = 210,
        dtWDocument = 211,
        dtDiplomaticIdentityCard = 212,
        dtConsularIdentityCard = 213,
        dtIncomeTaxCard = 214,
        dtResidencePermit = 215,
        dtDocumentOfIdentity = 216,
        dtBorderCrossingPermit = 217,
        dtPassportLimitedValidity = 218,
        dtSIMCard = 219,
        dtTaxCard = 220,
        dtCompanyCard = 221,
        dtDomesticPassport = 222,
        dtIdentityCertificate = 223,
        dtResidentIdCard = 224,
        dtArmedForcesIdentityCard = 225,
        dtProfessionalCard = 226,
        dtRegistrationStamp = 227,
        dtDriverCard = 228,
        dtDriverTrainingCertificate = 229,
        dtQualificationDrivingLicense = 230,
        dtMembershipCard = 231,
        dtPublicVehicleDriverAuthorityCard = 232,
        dtMarineLicense = 233,
        dtTemporaryLearnerDrivingLicense = 234,
        dtTemporaryCommercialDrivingLicense = 235,
        dtInterimInstructionalPermit = 236,
        dtCertificateOfCompetency = 237,
        dtCertificateOfProficiency = 238
    }


    /// <summary>
    /// Zero, the default, is dplMaxAvailable; dplStrictISO has to be set explicitly.
    /// </summary>
    [Guid("14C898A0-2AA9-4B3D-9585-CCDA91D199EE")]
    public enum eDataProcessingLevel
    {
        dplMaxAvailable = 0,
        dplStrictISO = 1
    }


    /// <summary>
    /// White, UV365 and IR are the single bits 1, 2 and 4, so lights combine by OR. fdsMaterial is
    /// 6, the same value as fdsUV365 OR fdsIR, so a bit test for IR or UV is also true for it. No
    /// member is 0, so a zeroed eFDSLight names no light.
    /// </summary>
    [Guid("1E623069-9FC8-4F6B-B5FA-D8BD25ED8028")]
    public enum eFDSLight
    {
        fdsWhite = 1,
        fdsUV365 = 2,
        fdsIR = 4,
        fdsMaterial = 6
    }


    /// <summary>
    /// Three choices, 0 to 2, with faLocal as the zero default.
    /// </summary>
    [Guid("B7133978-3BCF-4DFB-B7DC-EE60A8F81FB7")]
    public enum eFaceAPIType
    {
        faLocal = 0,
        faInternet = 1,
        faCustom = 2
    }


    /// <summary>
    /// Taken by AddImageFromFileEx, AddImageFromBitmapEx and GetGraphicalField. Codes 201 to 211
    /// and 250 cover field kinds. Codes 300 to 309 are single fingers: left hand 300 to 304 and
    /// right hand 305 to 309, each from thumb to little. No member is 0, so
    /// default(eGraphicFieldType) has no name.
    /// </summary>
    [Guid("724AFD94-329F-4561-AE32-C1997E0CFB58")]
    public enum eGraphicFieldType
    {
        gf_Portrait = 201,
        gf_Fingerprint = 202,
        gf_Eye = 203,
        gf_Signature = 204,
        gt_BarCode = 205,
        gt_Proof_Of_Citizenship = 206,
        gt_Document_Front = 207,
        gt_Document_Rear = 208,
        gf_ColorDynamic = 209,
        gf_GhostPortrait = 210,
        gf_Stamp = 211,
        gt_Other = 250,
        gf_Finger_LeftThumb = 300,
        gf_Finger_LeftIndex = 301,
        gf_Finger_LeftMiddle = 302,
        gf_Finger_LeftRing = 303,
        gf_Finger_LeftLittle = 304,
        gf_Finger_RightThumb = 305,
        gf_Finger_RightIndex = 306,
        gf_Finger_RightMiddle = 307,
        gf_Finger_RightRing = 308,
        gf_Finger_RightLittle = 309
    }


    /// <summary>
    /// Codes 0 to 5, with ift_Unknown as the zero default.
    /// </summary>
    [Guid("88475001-96BB-4250-BF1E-189561C0D5B4")]
    public enum eInputFaceType
    {
        ift_Unknown = 0,
        ift_DocumentPrinted = 1,
        ift_DocumentRFID = 2,
        ift_Live = 3,
        ift_LiveWithDoc = 4,
        ift_External = 5
    }


    /// <summary>
    /// Even codes in pairs, each mono format followed by its RGB form two higher: Raw 2 and 4, JPEG
    /// 6 and 8, JPEG_LS 10 and 12, JPEG2000 14 and 16. Within this enum, value + 2 turns a mono
    /// format into its RGB one.
    /// </summary>
    [Guid("B8E7F189-17AC-44DA-94FF-E0B685987C61")]
    public enum eIrisImageFormat
    {
        iifMono_Raw = 2,
        iifRGB_Raw = 4,
        iifMono_JPEG = 6,
        iifRGB_JPEG = 8,
        iifMono_JPEG_LS = 10,
        iifRGB_JPEG_LS = 12,
        iifMono_JPEG2000 = 14,
        iifRGB_JPEG2000 = 16
    }


    /// <summary>
    /// Shares only value 2 with eIrisImageFormat. Here 10 is bifMono_JPEG2000 and 14 is
    /// bifMono_PNG, whereas the older enum uses 14 for mono JPEG2000, so a cast between the two
    /// changes which format is named.
    /// </summary>
    [Guid("B6EA64B4-B50C-4B0B-8F2A-A937424EA37F")]
    public enum eIrisImageFormat_v2
    {
        bifMono_Raw = 2,
        bifMono_JPEG2000 = 10,
        bifMono_PNG = 14
    }
}
