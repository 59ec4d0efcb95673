/*
 * Declares integer enums, each tagged with a fixed COM identifier through a Guid attribute. They
 * give names to iris image properties, iris image types and eye subtypes, error and notification
 * codes from parsing document data, LED colours, analysis options, MRZ check outcomes and kinds of
 * minutiae extended data. Every member has an explicit value, so the numbers stay the same
 * whatever order the members are declared in, and stored or passed values are those integers
 * rather than the names. eIrisImageProperties packs several fields into one integer, each read
 * through its own _Mask member. eLexAnalysisDepth uses single-bit values that can be ORed. The
 * other enums are plain lists of codes.
 */
namespace READERDEMO
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;

  #region READERDEMOLib enum types
  /// <summary>
  /// Packs independent fields into one integer: each field is read by ANDing the whole value with
  /// that field's _Mask member and comparing the result with the field's named values. Several
  /// names share the value 0, so Enum.ToString on 0 may return any one of them, and code should
  /// compare numbers rather than names.
  /// </summary>
  [Guid("80F8C096-09C8-4B18-8BE5-E4E9C02469FD")]
  public enum eIrisImageProperties
  {
    /// <summary>
    /// Horizontal orientation uses the two lowest bits (mask 3). For example, a stored value of 9
    /// gives 9 &amp; 3 = 1, which is Base.
    /// </summary>
    iipmHorzOrientation_Undefined = (int)0,
    iipmHorzOrientation_Base = (int)1,
    iipmHorzOrientation_Flipped = (int)2,
    iipmHorzOrientation_Mask = (int)3,
    /// <summary>
    /// Vertical orientation uses bits 2 and 3 (mask 12). For the same value 9, 9 &amp; 12 = 8,
    /// which is Flipped, so 9 reads as horizontally Base and vertically Flipped.
    /// </summary>
    iipmVertOrientation_Undefined = (int)0,
    iipmVertOrientation_Base = (int)4,
    iipmVertOrientation_Flipped = (int)8,
    iipmVertOrientation_Mask = (int)12,
    /// <summary>
    /// Previous compression uses bits 6 and 7 (mask 192). Lossless and Lossy each set one of those
    /// bits, and 192 is both bits together.
    /// </summary>
    iipmPreviousCompression_Undefined = (int)0,
    iipmPreviousCompression_Lossless = (int)64,
    iipmPreviousCompression_Lossy = (int)128,
    iipmPreviousCompression_Mask = (int)192,
    /// <summary>
    /// Scan type uses bits 4 and 5 (mask 48), and its zero value is Corrected rather than
    /// Undefined. For example, a value of 49 gives 49 &amp; 48 = 48, which is InterlaceField, and
    /// 49 &amp; 3 = 1, which is horizontal Base.
    /// </summary>
    iipmScanType_Corrected = (int)0,
    iipmScanType_Progressive = (int)16,
    iipmScanType_InterlaceFrame = (int)32,
    iipmScanType_InterlaceField = (int)48,
    /// <summary>
    /// The mask has the same number as iipmScanType_InterlaceField, so Enum.ToString or a debugger
    /// may show either name for 48. The meaning depends on whether the value is used as a mask or
    /// as a masked result.
    /// </summary>
    iipmScanType_Mask = (int)48,
    /// <summary>
    /// Occlusions use bit 6 (64), the same bit as iipmPreviousCompression_Lossless, and occlusion
    /// filling below uses bit 7 (128), the same bit as Lossy. A single integer therefore yields
    /// different readings depending on which mask is applied. For example, 64 &amp; 192 = 64 reads
    /// as Lossless, while 64 &amp; 64 = 64 reads as Processed.
    /// </summary>
    iipmOcclusions_Undefined = (int)0,
    iipmOcclusions_Processed = (int)64,
    iipmOcclusions_Mask = (int)64,
    /// <summary>
    /// ZeroFill is 0 and UnitFill is 128, so the single bit 128 tells them apart.
    /// </summary>
    iipmOcclusionFilling_ZeroFill = (int)0,
    iipmOcclusionFilling_UnitFill = (int)128,
    iipmOcclusionFilling_Mask = (int)128,
    /// <summary>
    /// Boundary extraction uses bit 8 (256), which no other field's mask covers, so it can be set
    /// or tested without touching the lower fields.
    /// </summary>
    iipmBoundaryExtraction_Undefined = (int)0,
    iipmBoundaryExtraction_Processed = (int)256,
    iipmBoundaryExtraction_Mask = (int)256,
  }

  /// <summary>
  /// A two-value code with no masks. Because 0 is iitUndefined, default(eIrisImageTransformation)
  /// and any field left uninitialised read as Undefined.
  /// </summary>
  [Guid("184B4E36-72B4-46E3-9150-AD67FE2714E8")]
  public enum eIrisImageTransformation
  {
    iitUndefined = (int)0,
    iitStandard = (int)1,
  }

  /// <summary>
  /// Plain codes rather than flags. The type carries no Flags attribute, and 7 is not a combination
  /// of named bits that callers are expected to test separately. A value outside 1, 2, 3 and 7
  /// still converts without error, but it has no name.
  /// </summary>
  [Guid("2238AAFD-D477-4F87-9D65-03FBC42C35DF")]
  public enum eIrisImageType_v2
  {
    /// <summary>
    /// No member has the value 0, so default(eIrisImageType_v2) is an unnamed value. Code that
    /// leaves a field of this type unset does not get any of the listed types.
    /// </summary>
    bitUncropped = (int)1,
    bitVGA = (int)2,
    bitCropped = (int)3,
    bitCroppedAndMasked = (int)7,
  }

  /// <summary>
  /// Eye subtype codes. The zero member iftUndefined is the default for an unset field, which keeps
  /// "no eye given" separate from right (1) and left (2).
  /// </summary>
  [Guid("B9127594-759C-4460-B667-A022B7EB7862")]
  public enum eIrisSubtype
  {
    iftUndefined = (int)0,
    iftEyeRight = (int)1,
    iftEyeLeft = (int)2,
  }

  /// <summary>
  /// Result codes from parsing and checking document data. The success code is positive and every
  /// failure is a negative Int32, because each failure value has the top bit set. Callers can
  /// therefore tell success from failure by sign as well as by comparing with errLDS_Ok.
  /// </summary>
  [Guid("6904BF02-B62F-45B5-8F65-0CB8EFC2B886")]
  public enum eLDS_ParsingErrorCodes
  {
    /// <summary>
    /// The only positive member of this enum. 0 is not a member, so default(eLDS_ParsingErrorCodes)
    /// is neither success nor a named error.
    /// </summary>
    errLDS_Ok = (int)1,
    /// <summary>
    /// Structure-level failures start here. -2147483647 is 0x80000001 in hexadecimal, and the
    /// members that follow are small offsets added to 0x80000000.
    /// </summary>
    errLDS_ASN_IncorrectData = -2147483647,
    errLDS_ASN_NotEnoughData = -2147483646,
    errLDS_ASN_Contents_UnexpectedData = -2147483645,
    errLDS_ASN_SignedData_IncorrectData = -2147483640,
    errLDS_ASN_SignedData_EncapContents_IncorrectData = -2147483639,
    errLDS_ASN_SignedData_Version_IncorrectData = -2147483638,
    errLDS_ASN_SignedData_DigestAlgorithms_IncorrectData = -2147483631,
    errLDS_ASN_LDSObject_IncorrectData = -2147483629,
    errLDS_ASN_LDSObject_Version_IncorrectData = -2147483628,
    errLDS_ASN_LDSObject_DigestAlgorithm_IncorrectData = -2147483627,
    errLDS_ASN_LDSObject_DGHashes_IncorrectData = -2147483626,
    /// <summary>
    /// Declared out of numeric order: its value, 0x80000012, sits just below the LDSObject group
    /// above it. Explicit values mean this order has no effect on any number.
    /// </summary>
    errLDS_ASN_LDSObject_VersionInfo_IncorrectData = -2147483630,
    errLDS_ASN_Certificate_IncorrectData = -2147483625,
    errLDS_ASN_Certificate_Version_IncorrectData = -2147483624,
    errLDS_ASN_Certificate_SN_IncorrectData = -2147483623,
    errLDS_ASN_Certificate_Signature_IncorrectData = -2147483622,
    errLDS_ASN_Certificate_Issuer_IncorrectData = -2147483621,
    errLDS_ASN_Certificate_Validity_IncorrectData = -2147483620,
    errLDS_ASN_Certificate_Subject_IncorrectData = -2147483619,
    errLDS_ASN_Certificate_SubjectPK_IncorrectData = -2147483618,
    errLDS_ASN_Certificate_Extensions_IncorrectData = -2147483617,
    errLDS_ASN_SignerInfo_IncorrectData = -2147483616,
    errLDS_ASN_SignerInfo_Version_IncorrectData = -2147483615,
    errLDS_ASN_SignerInfo_SID_IncorrectData = -2147483614,
    errLDS_ASN_SignerInfo_DigestAlg_IncorrectData = -2147483613,
    errLDS_ASN_SignerInfo_SignedAttrs_IncorrectData = -2147483612,
    errLDS_ASN_SignerInfo_SignAlg_IncorrectData = -2147483611,
    errLDS_ASN_SignerInfo_Signature_IncorrectData = -2147483610,
    errLDS_ASN_SignerInfo_UnsignedAttrs_IncorrectData = -2147483609,
    /// <summary>
    /// 0x80000030 begins a further run of codes in the same 0x80000000 range. These failures come
    /// after the structure parsed.
    /// </summary>
    errLDS_ICAO_LDSObject_UnsupportedDigestAlgorithm = -2147483600,
    errLDS_ICAO_SignedData_SignerInfos_Empty = -2147483599,
    errLDS_ICAO_SignerInfo_UnsupportedDigestAlgorithm = -2147483598,
    errLDS_ICAO_SignerInfo_UnsupportedSignatureAlgorithm = -2147483597,
    errLDS_ICAO_SignerInfo_MessageDigestError = -2147483596,
    errLDS_ICAO_SignerInfo_SignedAttrs_Missed = -2147483594,
    /// <summary>
    /// Also out of order: 0x80000035 is one less than errLDS_ICAO_SignerInfo_SignedAttrs_Missed
    /// above it, which causes no clash because every member value is written out.
    /// </summary>
    errLDS_Auth_SignerInfo_CantFindCertificate = -2147483595,
    /// <summary>
    /// The authentication codes occupy 0x80000050 and up, and the data group codes after them start
    /// at 0x80000070.
    /// </summary>
    errLDS_Auth_Error = -2147483568,
    errLDS_Auth_UnsupportedSignatureAlgorithm = -2147483567,
    errLDS_Auth_UnsupportedPublicKeyAlgorithm = -2147483566,
    errLDS_Auth_MessedAlgorithms = -2147483565,
    errLDS_Auth_PublicKeyDataInvalid = -2147483564,
    errLDS_Auth_AlgorithmParametersDataInvalid = -2147483563,
    errLDS_Auth_SignatureDataInvalid = -2147483562,
    errLDS_Auth_UnsupportedDigestAlgorithm = -2147483561,
    errLDS_Auth_SignatureDataIncorrect = -2147483560,
    errLDS_Auth_AlgorithmParametersNotDefined = -2147483559,
    errLDS_Auth_SignatureCheckFailed = -2147483558,
    errLDS_DG_WrongTag = -2147483536,
    errLDS_DG_Contents_UnexpectedData = -2147483535,
    /// <summary>
    /// The values from here on are 0x81000011 and higher, a separate range from the 0x80000000
    /// codes above. Both ranges remain negative.
    /// </summary>
    errLDS_BAP_SymmetricCypher_CantInitialize = -2130706415,
    errLDS_PACE_Info_NotAvailable = -2130706400,
    errLDS_PACE_SymmetricCypher_CantInitialize = -2130706399,
    errLDS_PACE_KeyAgreement_CantInitialize = -2130706398,
    errLDS_PACE_EphemeralKeys_CantCreate = -2130706397,
    errLDS_PACE_Mapping_CantDecodeNonce = -2130706396,
    errLDS_PACE_SharedSecret_CantCreate = -2130706395,
    errLDS_PACE_DomainParams_UnsupportedFormat = -2130706394,
    errLDS_PACE_EphemeralKeys_Incorrect = -2130706393,
    errLDS_PACE_Mapping_EphemeralKeys_Incorrect = -2130706392,
    errLDS_PACE_Mapping_CantPerform = -2130706391,
    errLDS_PACE_NonMatchingAuthTokens = -2130706390,
    errLDS_PACE_CAM_Data_Incorrect = -2130706389,
    errLDS_PACE_CAM_Data_CantVerify = -2130706388,
    errLDS_PACE_CAM_Data_NonMatching = -2130706387,
    errLDS_PACE_IM_Scheme_Incorrect = -2130706386,
    errLDS_PACE_IM_RandomMapping_Failed = -2130706385,
    /// <summary>
    /// Codes in this run and the following runs step by one within blocks that begin at 0x81000030,
    /// 0x81000040, 0x81000050 and 0x81000070, so each prefix keeps its own block.
    /// </summary>
    errLDS_CA_CantFindPublicKey = -2130706384,
    errLDS_CA_CantFindInfo = -2130706383,
    errLDS_CA_IncorrectVersion = -2130706382,
    errLDS_CA_CantFindDomainParameters = -2130706381,
    errLDS_CA_KeyAgreement_CantInitialize = -2130706380,
    errLDS_CA_PublicKey_UnsupportedAlgorithm = -2130706379,
    errLDS_CA_EphemeralKeys_CantCreate = -2130706378,
    errLDS_CA_SharedSecret_CantCreate = -2130706377,
    errLDS_CA_NonMatchingAuthTokens = -2130706376,
    errLDS_TA_IncorrectVersion = -2130706368,
    errLDS_TA_CantBuildCertificateChain = -2130706367,
    errLDS_TA_CantFindISPrivateKey = -2130706366,
    errLDS_TA_PublicKey_UnsupportedAlgorithm = -2130706365,
    errLDS_TA_SignatureBuildingError = -2130706364,
    errLDS_TA_InvalidKeyAlgorithmParameters = -2130706363,
    errLDS_AA_PublicKey_UnsupportedAlgorithm = -2130706352,
    errLDS_AA_PublicKey_IncorrectData = -2130706351,
    errLDS_AA_PublicKey_IncorrectParameters = -2130706350,
    errLDS_AA_PublicKey_UndefinedParameters = -2130706349,
    errLDS_AA_Signature_IncorrectData = -2130706348,
    errLDS_AA_UnsupportedRecoveryScheme = -2130706347,
    errLDS_AA_IncorrectTrailer = -2130706346,
    errLDS_AA_UnsupportedDigestAlgorithm = -2130706345,
    errLDS_RI_SectorKey_CantFind = -2130706320,
    errLDS_RI_SectorKey_IncorrectData = -2130706319,
    errLDS_RI_SectorKey_IncompleteData = -2130706318,
    /// <summary>
    /// Two CV certificate runs sit in different places: these five are near 0x81000060, while the
    /// ones starting at errLDS_CV_Certificate_IncorrectData are near 0x81000160. The value
    /// 0x81000061 between them is not used.
    /// </summary>
    errLDS_CV_Certificate_MissingMandatoryData_PK = -2130706336,
    errLDS_CV_Certificate_PublicKey_Unsupported = -2130706334,
    errLDS_CV_Certificate_CHAT_UnsupportedTerminalType = -2130706333,
    errLDS_CV_Certificate_PrivateKey_Unsupported = -2130706332,
    errLDS_CV_Certificate_PrivateKey_InvalidParams = -2130706331,
    errLDS_CV_Certificate_IncorrectData = -2130706080,
    errLDS_CV_Certificate_CPI_IncorrectData = -2130706079,
    errLDS_CV_Certificate_CAR_IncorrectData = -2130706078,
    errLDS_CV_Certificate_PublicKey_IncorrectData = -2130706077,
    errLDS_CV_Certificate_CHR_IncorrectData = -2130706076,
    errLDS_CV_Certificate_CHAT_IncorrectData = -2130706075,
    errLDS_CV_Certificate_ValidFrom_IncorrectData = -2130706074,
    errLDS_CV_Certificate_ValidTo_IncorrectData = -2130706073,
    errLDS_CV_Certificate_Extensions_IncorrectData = -2130706072,
    errLDS_CV_Certificate_PrivateKey_IncorrectData = -2130706071,
    errLDS_CV_Certificate_PrivateKey_Missing = -2130706070,
  }

  /// <summary>
  /// Notification codes reported alongside parsing. Most are negative values in the 0x9000xxxx to
  /// 0x9200xxxx ranges, but the MRZ group is small and positive, so sign alone does not separate
  /// notifications from error codes.
  /// </summary>
  [Guid("F4CD5CCB-3E52-42A7-9FCA-D60E8E7557CD")]
  public enum eLDS_ParsingNotificationCodes
  {
    /// <summary>
    /// -1879048191 is 0x90000001. The ASN certificate notifications are 0x90000000 plus a small
    /// offset, and the ICAO certificate group starting below uses 0x90000200 and up.
    /// </summary>
    ntfLDS_ASN_Certificate_IncorrectVersion = -1879048191,
    ntfLDS_ASN_Certificate_NonMatchingSignatureAlgorithm = -1879048190,
    ntfLDS_ASN_Certificate_IncorrectTimeCoding = -1879048189,
    ntfLDS_ASN_Certificate_IncorrectUseOfGeneralizedTime = -1879048188,
    ntfLDS_ASN_Certificate_EmptyIssuer = -1879048187,
    ntfLDS_ASN_Certificate_EmptySubject = -1879048186,
    ntfLDS_ASN_Certificate_UnsupportedCriticalExtension = -1879048184,
    ntfLDS_ASN_Certificate_ForcedDefaultCSCARole = -1879048178,
    ntfLDS_ASN_Certificate_ForcedDefaultDSRole = -1879048177,
    ntfLDS_ASN_Certificate_IncorrectIssuerSubjectDS = -1879048176,
    ntfLDS_ASN_Certificate_DuplicatingExtensions = -1879048169,
    ntfLDS_ICAO_Certificate_Version_Missed = -1879047680,
    ntfLDS_ICAO_Certificate_Version_Incorrect = -1879047679,
    ntfLDS_ICAO_Certificate_Issuer_Country_Missed = -1879047678,
    ntfLDS_ICAO_Certificate_Issuer_CommonName_Missed = -1879047677,
    ntfLDS_ICAO_Certificate_Issuer_CountryNonCompliant = -1879047676,
    ntfLDS_ICAO_Certificate_Subject_Country_Missed = -1879047675,
    ntfLDS_ICAO_Certificate_Subject_CommonName_Missed = -1879047674,
    ntfLDS_ICAO_Certificate_Subject_CountryNonCompliant = -1879047673,
    ntfLDS_ICAO_Certificate_UsingNonCompliantData = -1879047672,
    ntfLDS_ICAO_Certificate_UnsupportedSignatureAlgorithm = -1879047671,
    ntfLDS_ICAO_Certificate_UnsupportedPublicKeyAlgorithm = -1879047670,
    ntfLDS_ICAO_Certificate_MissedExtensions = -1879047669,
    ntfLDS_ICAO_Certificate_Validity = -1879047668,
    ntfLDS_ICAO_Certificate_Ext_UsingNonCompliantData = -1879047667,
    ntfLDS_ICAO_Certificate_Ext_KeyUsage_Missed = -1879047666,
    ntfLDS_ICAO_Certificate_Ext_KeyUsage_NotCritical = -1879047665,
    ntfLDS_ICAO_Certificate_Ext_KeyUsage_IncorrectData = -1879047664,
    ntfLDS_ICAO_Certificate_Ext_BasicC_Missed = -1879047663,
    ntfLDS_ICAO_Certificate_Ext_BasicC_IncorrectUsage1 = -1879047662,
    ntfLDS_ICAO_Certificate_Ext_BasicC_IncorrectUsage2 = -1879047661,
    ntfLDS_ICAO_Certificate_Ext_BasicC_NotCritical = -1879047660,
    ntfLDS_ICAO_Certificate_Ext_BasicC_IncorrectData = -1879047659,
    ntfLDS_ICAO_Certificate_Ext_BasicC_PathLenC_Missed = -1879047658,
    ntfLDS_ICAO_Certificate_Ext_BasicC_PathLenC_Incorrect = -1879047657,
    ntfLDS_ICAO_Certificate_Ext_ExtKeyUsage_NotCritical = -1879047656,
    ntfLDS_ICAO_Certificate_Ext_ExtKeyUsage_IncorrectUsage = -1879047655,
    ntfLDS_ICAO_Certificate_Ext_ExtKeyUsage_IncorrectData = -1879047654,
    ntfLDS_ICAO_Certificate_Ext_AuthKeyID_Missed = -1879047653,
    ntfLDS_ICAO_Certificate_Ext_AuthKeyID_IncorrectData = -1879047652,
    ntfLDS_ICAO_Certificate_Ext_AuthKeyID_KeyID_Missed = -1879047651,
    ntfLDS_ICAO_Certificate_Ext_SubjectKeyID_Missed = -1879047650,
    ntfLDS_ICAO_Certificate_Ext_SubjectKeyID_IncorrectData = -1879047649,
    ntfLDS_ICAO_Certificate_Ext_PrivateKeyUP_Missed = -1879047648,
    ntfLDS_ICAO_Certificate_Ext_PrivateKeyUP_IncorrectData = -1879047647,
    ntfLDS_ICAO_Certificate_Ext_PrivateKeyUP_Empty = -1879047646,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_Missed = -1879047645,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_IncorrectData = -1879047644,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_Empty = -1879047643,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_NonCompliant = -1879047642,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_Critical = -1879047640,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_DN_Empty = -1879047639,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_DN_Incorrect = -1879047638,
    ntfLDS_ICAO_Certificate_Ext_SubjectAltName_DN_NonCompliant = -1879047637,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_Missed = -1879047636,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_IncorrectData = -1879047635,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_Empty = -1879047634,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_NonCompliant = -1879047633,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_Critical = -1879047631,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_DN_Empty = -1879047630,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_DN_Incorrect = -1879047629,
    ntfLDS_ICAO_Certificate_Ext_IssuerAltName_DN_NonCompliant = -1879047628,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_Missed = -1879047627,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_IncorrectData = -1879047626,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_Version = -1879047625,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_DocTypes = -1879047624,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_DocTypes_Empty = -1879047623,
    ntfLDS_ICAO_Certificate_Ext_CertPolicies_IncorrectData = -1879047622,
    ntfLDS_ICAO_Certificate_Ext_CertPolicies_Empty = -1879047621,
    ntfLDS_ICAO_Certificate_Ext_CertPolicies_PolicyID_Missed = -1879047620,
    ntfLDS_ICAO_Certificate_Ext_CRLDistPoint_Missed = -1879047619,
    ntfLDS_ICAO_Certificate_Ext_CRLDistPoint_IncorrectData = -1879047618,
    ntfLDS_ICAO_Certificate_Ext_CRLDistPoint_Empty = -1879047617,
    ntfLDS_ICAO_Certificate_Ext_CRLDistPoint_PointMissed = -1879047616,
    ntfLDS_ICAO_Certificate_SN_NonCompliant = -1879047615,
    ntfLDS_ICAO_Certificate_Issuer_SN_NonCompliant = -1879047614,
    ntfLDS_ICAO_Certificate_Subject_SN_NonCompliant = -1879047613,
    ntfLDS_ICAO_Certificate_Issuer_AttributeNonCompliant = -1879047612,
    ntfLDS_ICAO_Certificate_Subject_AttributeNonCompliant = -1879047611,
    ntfLDS_ICAO_Certificate_IssuerSubject_Country_NonMatching = -1879047610,
    ntfLDS_ICAO_Certificate_Ext_CSCA_AltNames_NonMatching = -1879047609,
    ntfLDS_ICAO_Certificate_Ext_NameChange_IncorrectData = -1879047608,
    ntfLDS_ICAO_Certificate_Ext_NameChange_NonCompliant = -1879047607,
    ntfLDS_ICAO_Certificate_Ext_NameChange_Critical = -1879047606,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_NonCompliant = -1879047605,
    ntfLDS_ICAO_Certificate_Ext_DocTypeList_Critical = -1879047604,
    ntfLDS_ICAO_Certificate_Ext_Optional_Critical = -1879047603,
    /// <summary>
    /// Declared after the certificate group but numerically lower (0x90000020 and up). As
    /// elsewhere, declaration order does not affect values.
    /// </summary>
    ntfLDS_ICAO_COM_LDS_Version_Incorrect = -1879048160,
    ntfLDS_ICAO_COM_LDS_Version_Missing = -1879048159,
    ntfLDS_ICAO_COM_Unicode_Version_Incorrect = -1879048158,
    ntfLDS_ICAO_COM_Unicode_Version_Missing = -1879048157,
    ntfLDS_ICAO_COM_DGPM_Incorrect = -1879048156,
    ntfLDS_ICAO_COM_DGPM_Missing = -1879048155,
    ntfLDS_ICAO_COM_DGPM_Unexpected = -1879048154,
    ntfLDS_ICAO_Application_LDSVersion_Unsupported = -1879048144,
    ntfLDS_ICAO_Application_UnicodeVersion_Unsupported = -1879048143,
    ntfLDS_ICAO_Application_LDSVersion_Inconsistent = -1879048142,
    ntfLDS_ICAO_Application_UnicodeVersion_Inconsistent = -1879048141,
    /// <summary>
    /// The SignedData, LDSObject and SignerInfo notifications here interleave in value: for
    /// example, 0x90000100 is followed by 0x900001A0 on the next line, and the ICAO SignedData
    /// codes return to 0x90000101.
    /// </summary>
    ntfLDS_ASN_SignedData_OID_Incorrect = -1879047936,
    ntfLDS_ASN_SignedData_Version_Incorrect = -1879047776,
    ntfLDS_ASN_SignedData_ContentOID_Incorrect = -1879047775,
    ntfLDS_ICAO_SignedData_Version_Incorrect = -1879047935,
    ntfLDS_ICAO_SignedData_DigestAlgorithms_Empty = -1879047934,
    ntfLDS_ICAO_SignedData_DigestAlgorithms_Unsupported = -1879047933,
    ntfLDS_ICAO_SignedData_SignerInfos_MultipleEntries = -1879047927,
    ntfLDS_ICAO_SignedData_Certificates_Missed = -1879047760,
    ntfLDS_ICAO_SignedData_Certificates_Empty = -1879047759,
    ntfLDS_ICAO_SignedData_CRLs_IncorrectUsage = -1879047758,
    ntfLDS_ICAO_LDSObject_IncorrectContentOID = -1879047932,
    ntfLDS_ICAO_LDSObject_DGNumber_Incorrect = -1879047931,
    ntfLDS_ICAO_LDSObject_DGHash_Missing = -1879047930,
    ntfLDS_ICAO_LDSObject_DGHash_Extra = -1879047929,
    ntfLDS_ICAO_LDSObject_Version_Incorrect = -1879047928,
    ntfLDS_ICAO_MasterList_Version_Incorrect = -1879047744,
    ntfLDS_ICAO_DeviationList_Version_Incorrect = -1879047736,
    ntfLDS_BSI_DefectList_Version_Incorrect = -1879047728,
    ntfLDS_BSI_BlackList_Version_Incorrect = -1879047720,
    ntfLDS_ASN_SignerInfo_Version_Incorrect = -1879047926,
    ntfLDS_ASN_SignerInfo_SID_IncorrectChoice = -1879047925,
    ntfLDS_ASN_SignerInfo_SID_DigestAlgorithmNotListed = -1879047924,
    ntfLDS_ASN_SignerInfo_MessageDigestAttr_Missing = -1879047923,
    ntfLDS_ASN_SignerInfo_MessageDigestAttr_Data = -1879047922,
    ntfLDS_ASN_SignerInfo_MessageDigestAttr_Value = -1879047921,
    ntfLDS_ASN_SignerInfo_ContentTypeAttr_Missing = -1879047920,
    ntfLDS_ASN_SignerInfo_ContentTypeAttr_Data = -1879047919,
    ntfLDS_ASN_SignerInfo_ContentTypeAttr_Value = -1879047918,
    ntfLDS_ASN_SignerInfo_SigningTimeAttr_Missing = -1879047909,
    ntfLDS_ASN_SignerInfo_SigningTimeAttr_Data = -1879047908,
    ntfLDS_ASN_SignerInfo_SigningTimeAttr_Value = -1879047907,
    ntfLDS_ASN_SignerInfo_ListContentDescriptionAttr_Missing = -1879047906,
    ntfLDS_ASN_SignerInfo_ListContentDescriptionAttr_Data = -1879047905,
    /// <summary>
    /// This run uses 0x90000115 to 0x90000119. The MLSignerInfo codes at the end of the enum repeat
    /// these same low bits under 0x92000000.
    /// </summary>
    ntfLDS_Auth_SignerInfo_Certificate_Validity = -1879047915,
    ntfLDS_Auth_SignerInfo_Certificate_RootIsNotTrusted = -1879047914,
    ntfLDS_Auth_SignerInfo_Certificate_CantFindCSCA = -1879047913,
    ntfLDS_Auth_SignerInfo_Certificate_Revoked = -1879047912,
    ntfLDS_Auth_SignerInfo_Certificate_SignatureInvalid = -1879047911,
    ntfLDS_UnsupportedImageFormat = -1879047910,
    /// <summary>
    /// 139272 is 0x22008. These MRZ codes are the only positive members of the enum, and they count
    /// up by one with gaps at 0x2200B and 0x2200C.
    /// </summary>
    ntfLDS_MRZ_DocumentType_Unknown = 139272,
    ntfLDS_MRZ_IssuingState_SyntaxError = 139273,
    ntfLDS_MRZ_Name_IsVoid = 139274,
    ntfLDS_MRZ_Number_IncorrectChecksum = 139277,
    ntfLDS_MRZ_Nationality_SyntaxError = 139278,
    ntfLDS_MRZ_DOB_SyntaxError = 139279,
    ntfLDS_MRZ_DOB_Error = 139280,
    ntfLDS_MRZ_DOB_IncorrectChecksum = 139281,
    ntfLDS_MRZ_Sex_Incorrect = 139282,
    ntfLDS_MRZ_DOE_SyntaxError = 139283,
    ntfLDS_MRZ_DOE_Error = 139284,
    ntfLDS_MRZ_DOE_IncorrectChecksum = 139285,
    ntfLDS_MRZ_OptionalData_IncorrectChecksum = 139286,
    ntfLDS_MRZ_IncorrectChecksum = 139287,
    ntfLDS_MRZ_Incorrect = 139288,
    /// <summary>
    /// -1878982656 is 0x90010000. Each biometrics notification below adds 65536, so these codes
    /// vary in the upper 16 bits and leave the low 16 bits at zero, unlike the groups above.
    /// </summary>
    ntfLDS_Biometrics_FormatOwner_Missing = -1878982656,
    ntfLDS_Biometrics_FormatOwner_Incorrect = -1878917120,
    ntfLDS_Biometrics_FormatType_Missing = -1878851584,
    ntfLDS_Biometrics_FormatType_Incorrect = -1878786048,
    ntfLDS_Biometrics_Type_Incorrect = -1878720512,
    ntfLDS_Biometrics_SubType_Missing = -1878654976,
    ntfLDS_Biometrics_SubType_Incorrect = -1878589440,
    ntfLDS_Biometrics_BDB_Image_Missing = -1878523904,
    ntfLDS_Biometrics_BDB_FormatID_Incorrect = -1878458368,
    ntfLDS_Biometrics_BDB_Version_Incorrect = -1878392832,
    ntfLDS_Biometrics_BDB_DataLength_Incorrect = -1878327296,
    ntfLDS_Biometrics_BDB_Data_Gender = -1877999616,
    ntfLDS_Biometrics_BDB_Data_EyeColor = -1877934080,
    ntfLDS_Biometrics_BDB_Data_HairColor = -1877868544,
    ntfLDS_Biometrics_BDB_Data_PoseAngle_Yaw = -1877803008,
    ntfLDS_Biometrics_BDB_Data_PoseAngle_Pitch = -1877737472,
    ntfLDS_Biometrics_BDB_Data_PoseAngle_Roll = -1877671936,
    ntfLDS_Biometrics_BDB_Data_PoseAngleU_Yaw = -1877606400,
    ntfLDS_Biometrics_BDB_Data_PoseAngleU_Pitch = -1877540864,
    ntfLDS_Biometrics_BDB_Data_PoseAngleU_Roll = -1877475328,
    ntfLDS_Biometrics_BDB_Data_FaceImageType = -1877409792,
    ntfLDS_Biometrics_BDB_Data_ImageDataType = -1877344256,
    /// <summary>
    /// -1862270976 is 0x91000000. The security info notifications count up from there by one, and
    /// the storage group below starts at 0x91000100.
    /// </summary>
    ntfLDS_SI_PACE_Info_UnsupportedStdParameters = -1862270976,
    ntfLDS_SI_PACE_Info_DeprecatedVersion = -1862270975,
    ntfLDS_SI_PACE_DomainParams_UsingStdRef = -1862270974,
    ntfLDS_SI_PACE_DomainParams_UnsupportedAlgorithm = -1862270973,
    ntfLDS_SI_CA_Info_IncorrectVersion = -1862270972,
    ntfLDS_SI_CA_PublicKey_UnsupportedAlgorithm = -1862270971,
    ntfLDS_SI_CA_DomainParams_UnsupportedAlgorithm = -1862270970,
    ntfLDS_SI_TA_Info_IncorrectVersion = -1862270969,
    ntfLDS_SI_TA_Info_FileIDForVersion2 = -1862270968,
    ntfLDS_SI_eIDSecurity_UnsupportedDigestAlgorithm = -1862270967,
    ntfLDS_SI_RI_Info_IncorrectVersion = -1862270966,
    ntfLDS_SI_RI_DomainParams_UnsupportedAlgorithm = -1862270965,
    ntfLDS_SI_AA_Info_IncorrectVersion = -1862270964,
    ntfLDS_SI_AA_Info_UnsupportedAlgorithm = -1862270963,
    ntfLDS_SI_AA_Info_InconsistentAlgorithmReference = -1862270962,
    ntfLDS_SI_Storage_PACE_Info_NotAvailable = -1862270720,
    ntfLDS_SI_Storage_PACE_Info_NoStdParameters = -1862270719,
    ntfLDS_SI_Storage_PACE_Info_NoMatchingDomainParams = -1862270718,
    ntfLDS_SI_Storage_CA_Info_NotAvailable = -1862270717,
    ntfLDS_SI_Storage_CA_DomainParams_NoRequiredOption = -1862270716,
    ntfLDS_SI_Storage_CA_DomainParams_NotAvailable = -1862270715,
    ntfLDS_SI_Storage_CA_AnonymousInfos = -1862270714,
    ntfLDS_SI_Storage_CA_Info_NoMatchingDomainParams = -1862270713,
    ntfLDS_SI_Storage_CA_Info_NoMatchingPublicKey = -1862270712,
    ntfLDS_SI_Storage_CA_IncorrectInfosQuantity = -1862270711,
    ntfLDS_SI_Storage_TA_Info_NotAvailable = -1862270710,
    ntfLDS_SI_Storage_CardInfoLocator_MultipleEntries = -1862270709,
    ntfLDS_SI_Storage_eIDSecurityInfo_MultipleEntries = -1862270708,
    ntfLDS_SI_Storage_PrivilegedTI_MultipleEntries = -1862270707,
    ntfLDS_SI_Storage_PrivilegedTI_IncorrectUsage = -1862270706,
    ntfLDS_SI_Storage_RI_DomainParams_MultipleEntries = -1862270705,
    ntfLDS_SI_Storage_PACEInfos_NonConsistant = -1862270704,
    /// <summary>
    /// The CV certificate notifications use 0x91000201 upward, and the TA notification after them
    /// is 0x91000300.
    /// </summary>
    ntfLDS_CVCertificate_Profile_IncorrectVersion = -1862270463,
    ntfLDS_CVCertificate_Validity = -1862270462,
    ntfLDS_CVCertificate_NonCVCADomainParameters = -1862270461,
    ntfLDS_CV_Certificate_PrivateKey_IncorrectVersion = -1862270460,
    ntfLDS_TA_PACEStaticBindingUsed = -1862270208,
    /// <summary>
    /// Same low bits as the SignerInfo certificate notifications above (0x115 to 0x119), with
    /// 0x92000000 in place of 0x90000000. Masking off the high byte maps one run onto the other.
    /// </summary>
    ntfLDS_Auth_MLSignerInfo_Certificate_Validity = -1845493483,
    ntfLDS_Auth_MLSignerInfo_Certificate_RootIsNotTrusted = -1845493482,
    ntfLDS_Auth_MLSignerInfo_Certificate_CantFindCSCA = -1845493481,
    ntfLDS_Auth_MLSignerInfo_Certificate_Revoked = -1845493480,
    ntfLDS_Auth_MLSignerInfo_Certificate_SignatureInvalid = -1845493479,
  }

  /// <summary>
  /// LED colour codes. ledNone is 0, so an unset value means no colour.
  /// </summary>
  [Guid("2835C7ED-C772-4B08-B162-9DB8B0B4E912")]
  public enum eLED_Color
  {
    ledNone = (int)0,
    ledRed = (int)1,
    ledGreen = (int)2,
    /// <summary>
    /// 3 is numerically ledRed (1) OR ledGreen (2), but without a Flags attribute the enum treats
    /// it as its own named colour.
    /// </summary>
    ledOrange = (int)3,
  }

  /// <summary>
  /// Option bits for analysis. 0 is the default, and each other member is a distinct power of two
  /// that can be ORed with the rest. For example, eLAD_ShowAllData | eLAD_CheckStopListOFF gives 5.
  /// Without a Flags attribute, Enum.ToString on such a combination prints the number rather than
  /// the names.
  /// </summary>
  [Guid("DB2E1C77-5150-456D-AF47-328CD493FB10")]
  public enum eLexAnalysisDepth
  {
    /// <summary>
    /// Because eLAD_Default is 0, ORing it into another value changes nothing, and testing for it
    /// with a bitwise AND always gives 0. Compare for equality instead.
    /// </summary>
    eLAD_Default = (int)0,
    eLAD_ShowAllData = (int)1,
    eLAD_ShowDataAndResults = (int)2,
    /// <summary>
    /// The members ending in OFF set a bit to switch a step off, so a value of 0 leaves all of
    /// those steps on.
    /// </summary>
    eLAD_CheckStopListOFF = (int)4,
    eLAD_CheckDocNumZeroOFF = (int)8,
    eLAD_ICAOConvertionOFF = (int)16,
  }

  /// <summary>
  /// Three-way outcome of an MRZ check. Because ch_Check_Error is 0, default(eMRZCheckResult) and
  /// any unset field read as an error rather than as "not done".
  /// </summary>
  [Guid("DF912EB2-05AB-4853-8921-CF375A8256AE")]
  public enum eMRZCheckResult
  {
    ch_Check_Error = (int)0,
    ch_Check_OK = (int)1,
    ch_Check_WasNotDone = (int)2,
  }

  /// <summary>
  /// Kinds of minutiae extended data blocks. The values run 0 to 3 with no gaps, and they are not
  /// flags.
  /// </summary>
  [Guid("A7904316-D73E-4A69-833E-23A18EE81F31")]
  public enum eMinutiaeExtendedDataType
  {
    /// <summary>
    /// medtReserved is 0 and so is the default for an unset field. It can be told apart from the
    /// three data kinds, which start at 1.
    /// </summary>
    medtReserved = (int)0,
    medtRidgeCountData = (int)1,
    medtCoreAndDeltaData = (int)2,
    medtZonalQualityData = (int)3,
  }
  #endregion
}
