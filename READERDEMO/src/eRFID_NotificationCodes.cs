/*
 * Notification codes written in decimal whose structure shows in hex. The 0x1xxxx and 0x2xxxx
 * ranges hold individually numbered codes, while from 0x30000 up each code takes its own step of
 * 0x10000.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("A94AA7B3-DF15-4BDF-A639-048CF382C45F")]
  public enum eRFID_NotificationCodes
  {
		RFID_Notification_Error = 65536,
		RFID_Notification_DocumentReady = 65537,
		RFID_Notification_ReadProtocol4 = 65539,
		RFID_Notification_ReadProtocol3 = 65546,
		RFID_Notification_Progress = 65547,
		RFID_Notification_ReadSAM = 65548,
		/// <summary>
		/// 77824 is 0x13000 and ISOError's 69632 is 0x11000; both set bits above the low byte
		/// inside the 0x1xxxx block.
		/// </summary>
		RFID_Notification_PA_Request = 77824,
		RFID_Notification_TA_Step = 65550,
		RFID_Notification_SM_Required = 65551,
		/// <summary>
		/// 81935 is 0x1400F, which is SM_Required's 0x1000F plus 0x4000.
		/// </summary>
		RFID_Notification_SM_Established = 81935,
		RFID_Notification_ISOError = 69632,
		RFID_Notification_PCSC_ReaderDisconnected = 131072,
		RFID_Notification_PCSC_ReaderListChanged = 131073,
		RFID_Notification_PCSC_ReaderListChanging = 131080,
		RFID_Notification_PCSC_BytesReceived = 131074,
		RFID_Notification_PCSC_TotalReadingTime = 131075,
		RFID_Notification_PCSC_DataReceived = 131076,
		RFID_Notification_PCSC_BytesSent = 131077,
		RFID_Notification_PCSC_TotalReadingSpeed = 131078,
		RFID_Notification_PCSC_TotalProcessTime = 131079,
		RFID_Notification_PCSC_ExtLengthSupport = 131088,
		RFID_Notification_PA_CertificateChain = 131089,
		RFID_Notification_PA_CertificateChainItem = 131090,
		RFID_Notification_Scenario = 131104,
		/// <summary>
		/// From here each value is a whole multiple of 0x10000, running 0x30000 to 0xF0000 and
		/// leaving the low 16 bits zero.
		/// </summary>
		RFID_Notification_PCSC_ReadingDatagroup = 196608,
		RFID_Notification_PCSC_FileNotFound = 262144,
		RFID_Notification_PCSC_EndOfFile = 327680,
		RFID_Notification_PCSC_FileAccessDenied = 393216,
		RFID_Notification_PCSC_ApplicationSelected = 458752,
		RFID_Notification_ACProcedure_Start = 524288,
		RFID_Notification_ACProcedure_Finish = 589824,
		RFID_Notification_PA_SecurityObjectCheck = 655360,
		RFID_Notification_PA_FileCheck = 720896,
		RFID_Notification_PCSC_UpdatingDatagroup = 786432,
		RFID_Notification_AuxiliaryDataValidation = 851968,
		RFID_Notification_RI_SectorID = 917504,
		RFID_Notification_Biometrics_EmptyPlaceholder = 983040
  }
}
