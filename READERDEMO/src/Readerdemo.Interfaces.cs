/*
 * Declares the COM interfaces behind the two reader classes: two IUnknown-based event interfaces
 * named by the classes' ComSourceInterfaces, the IDispatch interfaces IBarCodeReader and
 * IDocReader that the classes implement, and the creatable BarCodeReaderClass and DocReaderClass.
 * Because of CoClass, C# code can write new DocReaderClass(), which the compiler turns into new
 * DocReader(), and then call IDocReader members on the result. ComImport with a fixed Guid makes
 * each interface stand for an existing COM interface rather than define a new one. For that reason
 * the Guids, method order and DispIds must stay as they are.
 */
using System;
using System.Runtime.InteropServices;
namespace READERDEMO
{
    /// <summary>
    /// Derived from IUnknown, so callers bind by vtable position and the method order is the
    /// contract. OnBarCodeImage receives both of its arguments as untyped objects.
    /// </summary>
    [ComImport]
    [Guid("8B135DC1-11A8-4C35-8F21-39BBB069AA78")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IBarCodeReaderEvents // Interface
    {
        void OnBarCodeImage(object Image, object Type);
    }


    /// <summary>
    /// Four callbacks in vtable order; reordering them makes a source call the wrong handler. Every
    /// argument, DataLength included, arrives as an object, so handlers must cast or unwrap it
    /// themselves.
    /// </summary>
    [ComImport]
    [Guid("8145EF5C-90BC-40A5-8EEA-F0E47DA3FE66")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IDocReaderEvents // Interface
    {
        void OnDocumentImage(object Image);

        void OnCertificate(object Certificat);

        void OnImageListAcquire(object ImageList, object Certificate);

        void OnChipBinaryDataRead(object Data, object DataLength);
    }


    /// <summary>
    /// A dispatch interface, so late-bound calls go through IDispatch with the DispIds below. These
    /// run from 0x60020000 to 0x6002000D, one per member in declaration order.
    /// </summary>
    [ComImport]
    [Guid("B5268C87-DDE9-4C38-B92C-BE6BA801559C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBarCodeReader // Interface
    {
        [DispId(0x60020000)]
        eBarCodeResultCodes ClearImageList();
        [DispId(0x60020001)]
        eBarCodeResultCodes AddImageFromFile([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(0x60020002)]
        eBarCodeResultCodes AddImageFromFileW([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(0x60020003)]
        eBarCodeResultCodes AddImageFromFileEx([In, MarshalAs(UnmanagedType.BStr)] string Path,
            [In] eGraphicFieldType FieldType);
        [DispId(0x60020004)]
        eBarCodeResultCodes AddImageFromBitmap([In, MarshalAs(UnmanagedType.Struct)] object Data,
            [In] int DataLen);
        [DispId(0x60020005)]
        eBarCodeResultCodes AddImageFromBitmapW([In, MarshalAs(UnmanagedType.Struct)] object Data,
            [In] int DataLen);
        [DispId(0x60020006)]
        eBarCodeResultCodes AddImageFromBitmapEx([In, MarshalAs(UnmanagedType.Struct)] object Data,
            [In] int DataLen, [In] eGraphicFieldType FieldType);
        [DispId(0x60020007)]
        eBarCodeResultCodes GetResult();
        [DispId(0x60020008)]
        int GetBarCodesCount();
        [DispId(0x60020009)]
        string GetBarCodeAnsiText([In] int Index);
        [DispId(0x6002000A)]
        string GetBarCodeUnicodeText([In] int Index);
        [DispId(0x6002000B)]
        string GetBarCodeRawData([In] int Index);
        [DispId(0x6002000C)]
        eBarcodeType GetBarCodeType([In] int Index);
        /// <summary>
        /// Returns an object and also sets Data, as a VARIANT, and DataLen through out parameters.
        /// The inputs are the Type, Color and Source values.
        /// </summary>
        [DispId(0x6002000D)]
        object GetGraphicalField([In] eGraphicFieldType Type, [In] eGraphicFieldImageColor Color,
            [In] eGraphicFieldSource Source, [Out, MarshalAs(UnmanagedType.Struct)] out object Data,
            [Out] out int DataLen);
    }


    /// <summary>
    /// Follows the same pattern as IBarCodeReader with its own DispId range, 0x60040000 to
    /// 0x6004001F for its 32 members. Reusing a DispId would route calls to the wrong member.
    /// </summary>
    [ComImport]
    [Guid("F45F8C27-7A85-4F6A-8952-E9A3A09465AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDocReader // Interface
    {
        [DispId(0x60040000)]
        string GetNativeSource();
        [DispId(0x60040001)]
        void EnumSources();
        [DispId(0x60040002)]
        string QuerySource([In, MarshalAs(UnmanagedType.BStr)] string EncodedSource);
        [DispId(0x60040003)]
        bool SelectSource([In, MarshalAs(UnmanagedType.BStr)] string EncodedSource);
        [DispId(0x60040004)]
        void DeselectSource();
        [DispId(0x60040005)]
        bool IsAnySourceSelected();
        [DispId(0x60040006)]
        void SetTimeout([In] int TimeoutMSec);
        [DispId(0x60040007)]
        eRPRC BeginProcess([In] int TimeoutMs, [In] object ProcParams);
        [DispId(0x60040008)]
        bool IsProcessFinished();
        [DispId(0x60040009)]
        void CancelProcess();
        [DispId(0x6004000A)]
        eRFID_Notification GetRFIDNotification();
        [DispId(0x6004000B)]
        string QueryDeviceConfig();
        [DispId(0x6004000C)]
        string Query([In, MarshalAs(UnmanagedType.BStr)] string ActionCmd);
        [DispId(0x6004000D)]
        eRPRC GetImageFromLight([In] eRPA_FrameType FrameType, [In] eFDSLight Light,
            [In] object ProcParams);
        [DispId(0x6004000E)]
        eRPRC RFID_InitApplication([In, MarshalAs(UnmanagedType.BStr)] string PACE_MRZ);
        [DispId(0x6004000F)]
        eRPRC RFID_ReadEFComSOD();
        [DispId(0x60040010)]
        eRPRC RFID_ReadEFDG([In] eRFID_DataFile DataFile, [In] bool ReadFromFile, [In] object pProccParams);
        [DispId(0x60040011)]
        eRPRC RFID_LDSRead([In] int AccessControlsMask, [In] int BACRequestMask,
            [In, MarshalAs(UnmanagedType.U1)] ref byte pCOM, [In] int COMLen,
            [In, MarshalAs(UnmanagedType.U1)] ref byte pSOD, [In] int SODLen,
            [In] object ProcParams);
        [DispId(0x60040012)]
        eRPRC RFID_Verification_PAC([In, ComAliasName("READERDEMO.eBIT_SecurityOptions")] eBIT_SecurityOptions SecOptions_CA,
            [In] object pProccParams);
        [DispId(0x60040013)]
        eRPRC RFID_Verification_TA([In, ComAliasName("READERDEMO.eBIT_IntegrityOptions")] eBIT_IntegrityOptions IntOPtions_CA,
            [In] object pProccParams);
        [DispId(0x60040014)]
        eRPRC RFID_Verification_CA([In, ComAliasName("READERDEMO.eBIT_IntegrityOptions")] eBIT_IntegrityOptions IntOPtions_CA,
            [In] object pProccParams);
        [DispId(0x60040015)]
        string GetRFIDSessionData([In, ComAliasName("READERDEMO.eRFID_SessionData")] eRFID_SessionData SessionData);
        [DispId(0x60040016)]
        void SetDeviceUSBPassive([In] bool Set);
        [DispId(0x60040017)]
        void GetDevicePersistentUniqueNumber([In, MarshalAs(UnmanagedType.U1)] ref byte pkptPersistentUniqueNumber);
        [DispId(0x60040018)]
        eRPRC RFID_ContinueReadingDataGroupsProcess(
            [Out, ComAliasName("READERDEMO.POWER_ON_RESULT")] out int pnPowerOnRes,
            [Out] out tag_EAC_STATUS pEACStatus, [Out] out tag_KPRB_TAGS pKPRB,
            [Out] out object pEchromeDataRes, [Out] out object pDGInfo);
        [DispId(0x60040019)]
        void RFID_SetTypeOfRFIDReader([In, ComAliasName("READERDEMO.eRFID_TypeOfRFIDReader")] eRFID_TypeOfRFIDReader TypeOfRFID);
        /// <summary>
        /// The APDU goes out as a BSTR, and the reply is read back with the separate
        /// TCCI_RX_GetSedResponse call, DispId 0x6004001B.
        /// </summary>
        [DispId(0x6004001A)]
        eRPRC TCCI_TX_TransmitSedApdu([In, MarshalAs(UnmanagedType.BStr)] string SedApdu);
        [DispId(0x6004001B)]
        string TCCI_RX_GetSedResponse();
        [DispId(0x6004001C)]
        string QueryStateOfCard([In, ComAliasName("READERDEMO.eRFID_StateNotifier")] eRFID_StateNotifier StateNotifier);
        [DispId(0x6004001D)]
        void SetIPPDecoderPath([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(0x6004001E)]
        eRPRC SetExternalIPPDLLPath([In, MarshalAs(UnmanagedType.BStr)] string dll_path);
        [DispId(0x6004001F)]
        eRPRC Query_LightIsValid([In, MarshalAs(UnmanagedType.BStr)] string IPCame_ComPort, [Out] out eFDSLight LightType);
    }


    /// <summary>
    /// A ComImport interface with CoClass(typeof(BarCodeReader)), so new BarCodeReaderClass()
    /// compiles to the creation of a BarCodeReader. Because this interface derives from
    /// IBarCodeReader, the result can be used directly through its members. It adds no members of
    /// its own.
    /// </summary>
    [ComImport]
    [Guid("0E5262CB-5761-4FEA-9C52-373AF7D7331F")]
    [CoClass(typeof(BarCodeReader))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComConversionLoss] // Type contains an item that was not convertible
    // Can be cast to: IBarCodeReader
    public interface BarCodeReaderClass : IBarCodeReader // Class
    {
    }


    /// <summary>
    /// The DocReader counterpart: new DocReaderClass() yields a DocReader and exposes the
    /// IDocReader members.
    /// </summary>
    [ComImport]
    [Guid("30835628-DA5F-46F2-880D-F070A7EEE0E5")]
    [CoClass(typeof(DocReader))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComConversionLoss] // Type contains an item that was not convertible
    // Can be cast to: IDocReader
    public interface DocReaderClass : IDocReader // Class
    {
    }
}
