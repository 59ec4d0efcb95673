/*
 * Declares DocReader, the class that DocReaderClass creates, as virtual extern methods with no
 * fields, each mirroring an IDocReader member with the same parameter marshalling. By signature
 * the members fall into groups: source selection around an EncodedSource string, a run started by
 * BeginProcess and followed by IsProcessFinished and CancelProcess, RFID reads and verifications
 * returning eRPRC codes, and a TCCI transmit and receive pair. Strings cross as BSTRs, object
 * parameters as VARIANTs and enum parameters as their integer values. The enums in
 * Readerdemo.Enums.cs must therefore keep their numbers.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace READERDEMO
{
    // DocReader
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("84373DEE-5839-4B25-B7C4-F0AD990C6DF3")]
    [ComSourceInterfaces("READERDEMO._IDocReaderEvents\0READERDEMO._IDocReaderEvents\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComConversionLoss]
    public class DocReader : IDocReader, DocReaderClass // Class
    {
        virtual public extern string GetNativeSource();

        virtual public extern void EnumSources();

        virtual public extern string QuerySource([In, MarshalAs(UnmanagedType.BStr)] string EncodedSource);


        virtual public extern bool SelectSource([In, MarshalAs(UnmanagedType.BStr)] string EncodedSource);


        virtual public extern void DeselectSource();


        virtual public extern bool IsAnySourceSelected();


        virtual public extern void SetTimeout([In] int TimeoutMSec);


        /// <summary>
        /// TimeoutMs is passed with each call, separate from the value given to SetTimeout.
        /// ProcParams is an object, so it crosses as a VARIANT.
        /// </summary>
        virtual public extern eRPRC BeginProcess([In] int TimeoutMs, [In] object ProcParams);


        virtual public extern bool IsProcessFinished();


        virtual public extern void CancelProcess();


        virtual public extern eRFID_Notification GetRFIDNotification();


        virtual public extern string QueryDeviceConfig();


        virtual public extern string Query([In, MarshalAs(UnmanagedType.BStr)] string ActionCmd);


        virtual public extern eRPRC GetImageFromLight([In] eRPA_FrameType FrameType, [In] eFDSLight Light,
            [In] object ProcParams);


        virtual public extern eRPRC RFID_InitApplication([In, MarshalAs(UnmanagedType.BStr)] string PACE_MRZ);


        virtual public extern eRPRC RFID_ReadEFComSOD();


        virtual public extern eRPRC RFID_ReadEFDG([In] eRFID_DataFile DataFile, [In] bool ReadFromFile,
            [In] object pProccParams);


        virtual public extern eRPRC RFID_LDSRead([In] int AccessControlsMask,
            [In] int BACRequestMask, [In, MarshalAs(UnmanagedType.U1)] ref byte pCOM, [In] int COMLen,
            [In, MarshalAs(UnmanagedType.U1)] ref byte pSOD, [In] int SODLen, [In] object ProcParams);


        /// <summary>
        /// The three verification calls differ in option type: PAC takes eBIT_SecurityOptions,
        /// while TA and CA take eBIT_IntegrityOptions. ComAliasName only records the type library
        /// name of that type.
        /// </summary>
        virtual public extern eRPRC RFID_Verification_PAC(
            [In, ComAliasName("READERDEMO.eBIT_SecurityOptions")] eBIT_SecurityOptions SecOptions_CA,
            [In] object pProccParams);


        virtual public extern eRPRC RFID_Verification_TA(
            [In, ComAliasName("READERDEMO.eBIT_IntegrityOptions")] eBIT_IntegrityOptions IntOPtions_CA,
            [In] object pProccParams);


        virtual public extern eRPRC RFID_Verification_CA(
            [In, ComAliasName("READERDEMO.eBIT_IntegrityOptions")] eBIT_IntegrityOptions IntOPtions_CA,
            [In] object pProccParams);


        virtual public extern string GetRFIDSessionData(
            [In, ComAliasName("READERDEMO.eRFID_SessionData")] eRFID_SessionData SessionData);


        virtual public extern void SetDeviceUSBPassive([In] bool Set);


        virtual public extern void GetDevicePersistentUniqueNumber(
            [In, MarshalAs(UnmanagedType.U1)] ref byte pkptPersistentUniqueNumber);


        /// <summary>
        /// Every argument is out. The callee fills an int aliased as POWER_ON_RESULT, two structs
        /// and two objects, and tag_KPRB_TAGS holds four tag_KPRB records inline.
        /// </summary>
        virtual public extern eRPRC RFID_ContinueReadingDataGroupsProcess(
            [Out, ComAliasName("READERDEMO.POWER_ON_RESULT")] out int pnPowerOnRes,
            [Out] out tag_EAC_STATUS pEACStatus, [Out] out tag_KPRB_TAGS pKPRB,
            [Out] out object pEchromeDataRes, [Out] out object pDGInfo);


        virtual public extern void RFID_SetTypeOfRFIDReader(
            [In, ComAliasName("READERDEMO.eRFID_TypeOfRFIDReader")] eRFID_TypeOfRFIDReader TypeOfRFID);


        virtual public extern eRPRC TCCI_TX_TransmitSedApdu([In, MarshalAs(UnmanagedType.BStr)] string SedApdu);


        virtual public extern string TCCI_RX_GetSedResponse();


        virtual public extern string QueryStateOfCard(
            [In, ComAliasName("READERDEMO.eRFID_StateNotifier")] eRFID_StateNotifier StateNotifier);


        virtual public extern void SetIPPDecoderPath([In, MarshalAs(UnmanagedType.BStr)] string Path);


        virtual public extern eRPRC SetExternalIPPDLLPath([In, MarshalAs(UnmanagedType.BStr)] string dll_path);


        /// <summary>
        /// LightType comes back as an eFDSLight. Its fdsMaterial value 6 equals fdsUV365 OR fdsIR,
        /// so compare it by equality rather than by testing a single bit.
        /// </summary>
        virtual public extern eRPRC Query_LightIsValid([In, MarshalAs(UnmanagedType.BStr)] string IPCame_ComPort,
            [Out] out eFDSLight LightType);
    }
}
