/*
 * Declares the value types that describe reader data: key material, device and certificate
 * descriptions, chip data group records, barcode positions, capture parameters, and CBEFF and iris
 * image headers. Every struct uses sequential layout with Pack = 1, so fields follow one another
 * with no padding. Each offset is the sum of the sizes before it and must match the native layout
 * byte for byte. IntPtr fields are paired with a count or length field, and enum-typed fields take
 * their values from Readerdemo.Enums.cs. TypeLibType(16) is TypeLibTypeFlags.FHidden.
 */
using System;
using System.Runtime.InteropServices;
namespace READERDEMO
{
    /// <summary>
    /// Because of Pack = 1, the nine flag bytes follow EACRightMask directly, one byte each, with
    /// no alignment gap.
    /// </summary>
    [TypeLibType(16)]
    [Guid("468FE3CA-81A6-4CE8-94CB-CC5E8DFE6F6F")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EACAccessRights // Record
    {
        public eEACRightMask EACRightMask;
        public byte ANY_DATA;
        public byte FINGERPRINT_USE_ONLY;
        public byte IRIS_USE_ONLY;
        public byte DG3_AND_DG4;
        public byte ST_MASK;
        public byte READ_ONLY_ACCESS;
        public byte WRITE_ACCESS;
        public byte EID_ACCESS;
        public byte QUALIFIED_EID_ACCESS;
    }


    /// <summary>
    /// Three int-and-IntPtr pairs, each size placed just before its pointer. With 8-byte pointers
    /// the struct is 36 bytes (4 + 8, three times); with 4-byte pointers it is 24. The IntPtr
    /// values are raw addresses, so reading a seed means copying from that address with
    /// Marshal.Copy, using the paired size.
    /// </summary>
    [TypeLibType(16)]
    [Guid("DBD99E7D-B262-4B2B-BE34-A26C62A109E9")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_KPRB
    {
        public int nEncKeySeedSize;
        public IntPtr pEncKeySeed;
        public int nMacKeySeedSize;
        public IntPtr pMacKeySeed;
        public int nKAeSize;
        public IntPtr pKAe;
    }


    /// <summary>
    /// Four tag_KPRB records inline, back to back. With 8-byte pointers struct2 starts at offset 36
    /// and the whole record is 144 bytes. It is filled as an out argument of
    /// RFID_ContinueReadingDataGroupsProcess.
    /// </summary>
    [TypeLibType(16)]
    [Guid("A8416D9C-1B56-46CE-98D5-6F0C16DE2B34")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_KPRB_TAGS
    {
        public tag_KPRB struct1;
        public tag_KPRB struct2;
        public tag_KPRB struct3;
        public tag_KPRB struct4;
    }


    /// <summary>
    /// ModuleType takes an eBarCodeModuleType value, marshalled as a 4-byte int, and Count goes
    /// with the pointer pStr.
    /// </summary>
    [TypeLibType(16)]
    [Guid("3EEDCC96-EA53-4175-89CC-2303803B5131")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_MODULETYPEDATA
    {
        public eBarCodeModuleType ModuleType;
        public int Count;
        public IntPtr pStr;
    }


    [TypeLibType(16)]
    [Guid("0599F130-03BB-4C47-90E9-7DA30D2F8E47")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _RFID_DOC9303_RECORD_INFORMATION // Record
    {
        public ushort doc_code; // Uint16
        public string code_name; // String(32) Array[32]
        public string descript; // String(32) Array[32]
    }


    /// <summary>
    /// subcode_count gives how many _RFID_DOC9303_RECORD_INFORMATION entries subcodes holds.
    /// </summary>
    [TypeLibType(16)]
    [Guid("D7CC187E-3C7A-48E8-B2AC-AF85B191F153")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _RFID_DOC9303_RECORD_INFORMATION_EX // Record
    {
        public ushort code; // Uint16
        public string code_name; // String(32) Array[32]
        public uint subcode_count; // Uint32
        public _RFID_DOC9303_RECORD_INFORMATION[] subcodes; // *RFID_DOC9303_RECORD_INFORMATION Array[1]
        public string descript; // String(32) Array[32]
    }


    /// <summary>
    /// Five uint fields, 4 bytes each, follow the two version chars.
    /// </summary>
    [TypeLibType(16)]
    [Guid("BA8F8A12-DBC5-4C0C-BADD-F7B7303DA27F")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_DEVICE_DESCR // Record
    {
        public char ver_major; // Char
        public char ver_minor; // Char
        public uint VID; // Uint32
        public uint PID; // Uint32
        public uint Device_serial_number; // Uint32
        public uint Device_reserved_1; // Uint32
        public uint Device_reserved_2; // Uint32
    }


    /// <summary>
    /// DataGroupHash_Count gives the number of tag_DataGroupHash entries.
    /// </summary>
    [TypeLibType(16)]
    [Guid("803A7C11-083C-41FB-97D6-1912A6ED7F36")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_SecurityObject // Record
    {
        public uint DataGroupHash_Count;
        public tag_DataGroupHash[] DataGroupHash; // Array[1]
    }


    /// <summary>
    /// Two uints followed by a pointer to a hash of HashValueSize. This is the same field layout as
    /// tag_SecurityObjectHashRow: 16 bytes with 8-byte pointers or 12 with 4-byte ones, so either
    /// type describes the same bytes.
    /// </summary>
    [TypeLibType(16)]
    [Guid("72627068-AFEE-49C6-9028-15DF615A21F2")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_DataGroupHash // Record
    {
        public uint DataGroupNumber;
        public uint HashValueSize;
        public IntPtr HashValue;
    }


    /// <summary>
    /// Nine 4-byte integer fields take the first 36 bytes, so btIrisType starts at offset 36.
    /// </summary>
    [TypeLibType(16)]
    [Guid("E151244E-153E-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_irisImageInfo
    {
        public int dwFormat;
        public int dwDataLen;
        public int dwImageLength;
        public int dwImageWidth;
        public int dwDPI_Horz;
        public int dwDPI_Vert;
        public uint dwPixelRange_Max;
        public uint dwPixelRange_Min;
        public int dwNumIrises;
        public char btIrisType;
        public char btIrises;
        public char btIntensity;
        public char btQuality;
        public char btRotation;
        public char btDeviceID;
        public char btImageFormat;
    }


    /// <summary>
    /// A length followed by the pointer it describes.
    /// </summary>
    [TypeLibType(16)]
    [Guid("251799DC-F634-422C-89C9-CE00A5A4F0FA")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_irisExtendedData
    {
        public int dwExtDataLen;
        public IntPtr pExtData;
    }


    /// <summary>
    /// Under Pack = 1, the ushort position fields follow the char fields with no padding.
    /// </summary>
    [TypeLibType(16)]
    [Guid("F6248AD7-28CB-47B8-A883-545320081E19")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_MicroscopeSpecificData // Record
    {
        public ushort Devicemet_Zoom_Pos;
        public char Electrically_Zoom_Pos;
        public char E_Focus_Pos;
        public char M_Focus_Pos;
        public ushort Left_Iris_Position_X;
        public ushort Left_Iris_Position_Y;
        public ushort Right_Iris_Position_X;
        public ushort Right_Iris_Position_Y;
        public char Sum_Of_Positions;
    }


    /// <summary>
    /// btSensorType is a single byte between ints, so with Pack = 1 dwImageWidth starts right after
    /// it rather than on a 4-byte boundary.
    /// </summary>
    [TypeLibType(16)]
    [Guid("55B1EC13-159B-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_irisExtendedData_v2_ImageInformation
    {
        public int dwSize;
        public int dwVersion;
        public char btIrisType;
        public char btImageFormat;
        public int dwAzimuthAngle;
        public byte btSensorType;
        public int dwImageWidth;
        public int dwImageHeight;
        public int dwHorizontalResolution;
        public int dwVerticalResolution;
        public byte btBitsPerPixel;
    }


    /// <summary>
    /// Embeds the image-information record inline between the version fields and the extension
    /// buffer, so that record's size shifts the offsets of dwExtDataLen and pExtData.
    /// </summary>
    [TypeLibType(16)]
    [Guid("0E51D866-159B-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_irisExtendedData_v2
    {
        public int dwSize;
        public int dwVersion;
        public tag_irisExtendedData_v2_ImageInformation ImageInformation;
        public int dwExtDataLen;
        public IntPtr pExtData;
    }


    /// <summary>
    /// usFormatOwner and usFormatType take eCBEFF_FormatOwners and eCBEFF_FormatTypes values.
    /// </summary>
    [TypeLibType(16)]
    [Guid("F3D5FA21-1C55-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_CBEFF_HEADER_PATRON_HEADER_VERSION_2
    {
        public uint uiLength;
        public eCBEFF_FormatOwners usFormatOwner;
        public eCBEFF_FormatTypes usFormatType;
    }


    /// <summary>
    /// With 8-byte pointers the marshalled size is 57 bytes, and bBDBIsEncrypted starts at offset
    /// 28 (1 + 4 + 4 + 1 + 8 + 1 + 1 + 8). BiometricType and SubType take bit-set values from the
    /// CBEFF enums.
    /// </summary>
    [TypeLibType(16)]
    [Guid("2EC4DFE2-1DF5-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_CBEFF_BIR_PATRON_HEADER_VERSION_2
    {
        /// <summary>
        /// default(tag_CBEFF_BIR_PATRON_HEADER_VERSION_2) leaves bBDBIsEncrypted null. This
        /// constructor zeroes every field through this() and then allocates the 12 bytes that
        /// SizeConst reserves inline. notUsed is ignored.
        /// </summary>
        public tag_CBEFF_BIR_PATRON_HEADER_VERSION_2(int notUsed) : this()
        {
            this.bBDBIsEncrypted = new byte[12];
        }

        public byte ValidityFlags;
        public eCBEFF_BiometricType BiometricType;
        public eCBEFF_BiometricSubTypeMask SubType;
        public byte Creator_Len;
        public IntPtr Creator;
        public byte SBH_Len;
        public byte SBH_Format;
        public IntPtr SBH;
        /// <summary>
        /// ByValArray places the 12 bytes inside the struct itself rather than behind a pointer, so
        /// an array of any other length makes marshalling fail.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] bBDBIsEncrypted;
        public byte Privacy_Len;
        public IntPtr Privacy_SecurityBlockType;
        public IntPtr Privacy_SecurityBlockData;
    }


    [TypeLibType(16)]
    [Guid("55E61CCD-19DE-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_CBEFF_BIR_INFO_VERSION_2
    {
        public uint uiSize;
        public int cFormatIdentifierFound;
        public tag_CBEFF_PATRON_FORMAT_IDENTIFIERS_VERSION_2[] FormatIdentifiers; // Array[16]
    }


    /// <summary>
    /// Embeds both patron headers inline, then two pointer-and-length pairs, here with the pointer
    /// first and the length second.
    /// </summary>
    [TypeLibType(16)]
    [Guid("F3D5FA1E-1C55-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_CBEFF_PATRON_FORMAT_IDENTIFIERS_VERSION_2
    {
        public tag_CBEFF_HEADER_PATRON_HEADER_VERSION_2 CBEFF_HeaderPatron_Header;
        public tag_CBEFF_BIR_PATRON_HEADER_VERSION_2 CBEFF_BirPatron_Header;
        public IntPtr ExtHeaderBuffer;
        public int ExtHeaderBufferLen;
        public IntPtr pKeyBuffer;
        public int KeyBufferLen;
    }


    /// <summary>
    /// dwNoOfColors goes with pPaletteData, and dwSize leads the record as in the other v2 iris
    /// records.
    /// </summary>
    [TypeLibType(16)]
    [Guid("55B1EC17-159B-11DA-8EA7-EC7824D52233")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_irisExtendedData_v2_PaletteInformation
    {
        public int dwSize;
        public int dwNoOfColors;
        public IntPtr pPaletteData;
    }


    /// <summary>
    /// As in the other data group records below, each value field is preceded by its own length
    /// field. isValid, a single byte, closes the record.
    /// </summary>
    [TypeLibType(16)]
    [Guid("125686A7-5925-4275-8FAF-94B8253017B1")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EF_DG1_Data // Record
    {
        public ushort stDocumentCode; // Uint16
        public ulong lnDocumentNumberLength; // Uint32
        public string pbDocumentNumber; // Byte Array[14]
        public ulong issuingStateOrorganizationLength; // Uint16
        public string issuingStateoOrganization; // Byte Array[5]
        public ulong lnNameLength; // Uint32
        public string pbName; // Byte Array[40]
        public byte isValid; // Boolean
    }


    [TypeLibType(16)]
    [Guid("7B995C05-D25F-476F-A7C9-C55CCA98EBB1")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EF_DG11_Data // Record
    {
        public ulong lnPlaceOfBirthLength; // Uint32
        public string pbPlaceOfBirth; // Byte Array[]
        public ulong lnCurrentPlaceOfResidenceLength; // Uint32
        public string pbCurrentPlaceOfResidence; // Byte Array[]
        public ulong lnCrnAllLength; // Uint32
        public string pbCrnAll; // Byte Array[50]
        public ulong lnPermanentAddressLength; // Uint32
        public string pbPermanentAddress; // Byte Array[]
    }


    [TypeLibType(16)]
    [Guid("F1A5A929-8F51-42B6-8169-C1C859DEFA6A")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EF_DG12_Data // Record
    {
        public ulong lnIssuingAuthorityLength; // Uint32
        public string pbIssuingAuthority; // Byte Array[]
        public ulong lnDateOfIssueLength; // Uint32
        public string pbDateOfIssue; // Byte Array[10]
        public ulong lnIssuerNamesLength; // Uint32
        public string pbIssuerNames; // Byte Array[]
        public ulong lnIssuanceDateLength; // Uint32
        public string pbIssuanceDate; // Byte Array[10]
        public ulong lnEndorsementsOrObservationsLength; // Uint32
        public string pbEndorsementsOrObservations; // Byte Array[]
        public ulong lnPersonalizationDateLength; // Uint32
        public string pbPersonalizationDate; // Byte Array[10]
        public ulong lnPersonalizationTimeLength; // Uint32
        public string pbPersonalizationTime; // Byte Array[10]
        public ulong lnPersonalizationSystemSerialNumber; // Uint256
        public ulong lnSerialNumberLength; // Uint256
        public string pbSerialNumber; // Byte Array[8]
    }


    [TypeLibType(16)]
    [Guid("5D92041F-57F7-4FAD-96B8-D1EDCF371E96")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EF_DG13_Data // Record
    {
        public ulong stNationalityOrganizationLength; // Uint32
        public string pbNationalityOrganization; // Byte Array[]
        public ulong lnDateOfBirthLength; // Uint32
        public string pbDateOfBirth; // Byte Array[10]
        public ulong lnPersonalNumberLength; // Uint32
        public string pbPersonalNumber; // Byte Array[]
        public ulong lnDateOfExpiryorValidUntilLength; // Uint32
        public string pbDateOfExpiryorValidUntil; // Byte Array[10]
        public ulong lnAddressLength; // Uint32
        public string pbAddress; // Byte Array[]
        public ulong lnPhoneOrEmailLength; // Uint32
        public string pbPhoneOrEmail; // Byte Array[]
        public ulong lnTaxOrExitRequirementsLength; // Uint32
        public string pbTaxOrExitRequirements; // Byte Array[30]
        public ulong lnImageOfFrontLength; // Uint32
        public string pbImageOfFront; // Byte Array[]
        public ulong lnImageOfRearLength; // Uint32
        public string pbImageOfRear; // Byte Array[]
        public ulong lnAdditionalPersonalDetails1Length; // Uint32
        public string pbAdditionalPersonalDetails1; // Byte Array[]
        public ulong lnAdditionalPersonalDetails2Length; // Uint32
        public string pbAdditionalPersonalDetails2; // Byte Array[50]
        public ulong lnCountryOfIssueOrCitizenshipLength; // Uint32
        public string pbCountryOfIssueOrCitizenship; // Byte Array[10]
        public ulong lnNumberOfPerson; // Uint32
        public string pbNumberOfPerson; // Byte Array[]
        public byte ucCountryOfBirth; // Uchar
    }


    /// <summary>
    /// Unlike the data group records above, the length FileContentLength follows its pointer
    /// FileContent.
    /// </summary>
    [TypeLibType(16)]
    [Guid("BA76447B-7A1E-474E-A685-A882E111A1E8")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EF_DG14_Data // Record
    {
        public char ChipAuthenticationType;
        public char Version;
        public char KeyIdUsed;
        public char KeyIdUsedIsPresented;
        public IntPtr FileContent;
        public uint FileContentLength;
    }


    /// <summary>
    /// Same field types and order as tag_DataGroupHash.
    /// </summary>
    [TypeLibType(16)]
    [Guid("1B3B04E4-2BA2-46D1-A563-D68C1AB53B54")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_SecurityObjectHashRow // Record
    {
        public uint DataGroup_Nr;
        public uint HashValue_Size;
        public IntPtr HashValue;
    }


    /// <summary>
    /// An eBarcodeType (a 4-byte int) followed by an inline tagRECT: 20 bytes in all, with Position
    /// at offset 4.
    /// </summary>
    [TypeLibType(16)]
    [Guid("0B5504D0-14F8-470D-B3FB-AC8A24ADD093")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_BarcodeInfo // Record
    {
        public eBarcodeType BarcodeType;
        public tagRECT Position;
    }


    [TypeLibType(16)]
    [Guid("F45A20F6-B4B6-4682-8659-25A5B758D039")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_DYNAMIC_IPI_PARAMS
    {
        public tag_IPI_TriggerThReader_Params_Element[] IPI_TriggerParams; // tag_IPI_TriggerThReader_Params_Element array[12]
        public tag_IPI_TriggerLightDoc_Params[] IPI_TriggerDocParams; // tag_IPI_TriggerLightDoc_Params array[12]
    }


    /// <summary>
    /// Four uints, 16 bytes per element.
    /// </summary>
    [TypeLibType(16)]
    [Guid("111B2CCA-EC4D-46E2-B051-A0628C3CB2C1")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_IPI_TriggerThReader_Params_Element
    {
        public uint nThReaderImageMask;
        public uint nInvertedLight2Image;
        public uint nUVParamsIdx;
        public uint nIRParamsIdx;
    }


    /// <summary>
    /// Eight uints, 32 bytes per element.
    /// </summary>
    [TypeLibType(16)]
    [Guid("93445B66-201C-4E3B-8DCA-7033A8C8B06A")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_IPI_TriggerLightDoc_Params
    {
        public uint nFlashTypeMask;
        public uint nIncreaseCameraGainMaskUV;
        public uint nLowDynamicRangeMask;
        public uint nGainManualMask;
        public uint nExposureMask;
        public uint nSpeedMask;
        public uint nSmartSpeedUseMask;
        public uint nGainHiDynamicRangeMask;
    }


    /// <summary>
    /// Three doubles (24 bytes), two ushorts and a uint bring DynamicIPIParams to offset 32. The
    /// dw-prefixed size and angle fields are doubles, not integers.
    /// </summary>
    [TypeLibType(16)]
    [Guid("06928A4A-15A1-4F06-A819-CB95A54DC890")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_RPA_ProcessingParams
    {
        public double dwDocumentWidth;
        public double dwDocumentHeight;
        public double dwDocumentAngle;
        public ushort wPersonalNumberSide;
        public ushort wMainAppDataSide;
        public uint nDocumentType;
        public tag_DYNAMIC_IPI_PARAMS DynamicIPIParams;
    }


    [TypeLibType(16)]
    [Guid("3F30A8BA-2B48-45AB-9068-AF350592B3F4")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_CertificatesData // Record
    {
        public uint DataSize;
        public string Data;
    }


    /// <summary>
    /// result carries an eRPRC code for this certificate, and valid is a single byte. validFrom and
    /// validTo are 8-byte unsigned values.
    /// </summary>
    [TypeLibType(16)]
    [Guid("E857F8B6-15C1-4D30-A967-F6CCB897F2C9")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_Cert // Record
    {
        public tag_CertificatesData certificate;
        public eRPRC result;
        public byte valid;
        public string name;
        public string serialNumber;
        public string issuer;
        public ulong validFrom;
        public ulong validTo;
    }


    /// <summary>
    /// Certs_Nmb gives the number of tag_Cert entries in Certs.
    /// </summary>
    [TypeLibType(16)]
    [Guid("4D419E43-0AF4-43A5-BE4C-4F63DBE60DC6")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_CertificateChain // Record
    {
        public uint Certs_Nmb;
        public tag_Cert[] Certs; // Array[1]
    }


    /// <summary>
    /// Holds the edges as four ints, 16 bytes in all. Width is right - left and height is bottom -
    /// top, so left 10 and right 110 give a width of 100.
    /// </summary>
    [TypeLibType(16)]
    [Guid("283181F1-8A4F-4F1D-B106-B5B3368E0A55")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
