/*
 * Result codes for RFID operations, grouped by their high 16 bits in hex: 0x8001 and 0x8002 for
 * the Error and PCSC names, 0x8600 and 0x8000 for the LAYER6 names, and 0x8300 for the Session
 * names. Apart from NoError and AlreadyDone, every member is negative because its top bit is set,
 * so a sign test separates those two from the rest. The decimals are the 32-bit patterns read as
 * signed ints. For example, 0x80010000 is 2147549184, and subtracting 2^32 gives -2147418112.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("1E2C07EC-E107-4EC2-915C-23BF04AD0236")]
  public enum eRFID_ErrorCodes
  {
    /// <summary>
    /// NoError is 1, not 0, so a zero result matches no member here.
    /// </summary>
    RFID_Error_NoError = 1,
    RFID_Error_AlreadyDone = 2,
    /// <summary>
    /// Minus one has all bits set and falls outside every high-word group below.
    /// </summary>
    RFID_Error_Failed = -1, // 0xFFFFFFFF
    /// <summary>
    /// This is the base of the 0x8001 group; members add small offsets in the low word, with gaps
    /// at 3 and 7.
    /// </summary>
    RFID_Error_GraphManager = -2147418112, // 0x80010000
    RFID_Error_NoChipDetected = -2147418111, // 0x80010001
    RFID_Error_NotAvailable = -2147418110, // 0x80010002
    RFID_Error_InvalidParameter = -2147418108, // 0x80010004
    RFID_Error_NotInitialized = -2147418107, // 0x80010005
    RFID_Error_NotEnoughMemory = -2147418106, // 0x80010006
    RFID_Error_InvalidDirectory = -2147418104, // 0x80010008
    RFID_Error_UnknownCommand = -2147418103, // 0x80010009
    RFID_Error_FileIOError = -2147418102, // 0x8001000A
    RFID_Error_Busy = -2147418101, // 0x8001000B
    RFID_Error_OldFirmware = -2147418100, // 0x8001000C
    /// <summary>
    /// PCSC codes share high word 0x8002 and count from 0 to 6, then ExtLe_Failed jumps to offset
    /// 0x10.
    /// </summary>
    RFID_Error_PCSC_Failed = -2147352576, // 0x80020000
    RFID_Error_PCSC_ReaderNotAvailable = -2147352575, // 0x80020001
    RFID_Error_PCSC_CantConnectCard = -2147352574, // 0x80020002
    RFID_Error_PCSC_CardIsNotConnected = -2147352573, // 0x80020003
    RFID_Error_PCSC_OperationCancelled = -2147352572, // 0x80020004
    RFID_Error_PCSC_CardIsBusy = -2147352571, // 0x80020005
    RFID_Error_PCSC_FailedSCard = -2147352570, // 0x80020006
    RFID_Error_PCSC_ExtLe_Failed = -2147352560, // 0x80020010
    /// <summary>
    /// LAYER6 codes under 0x8600 use the third byte as a sub-group: 0x00 for the manager and app
    /// selection, 0x01 for mutual authentication, 0x02 for the SM names, and 0x03 for later
    /// authentication steps. Each sub-group counts up from 00 in the low byte.
    /// </summary>
    RFID_LAYER6_SECURITY_MANAGER = -2046820352, // 0x86000000
    RFID_LAYER6_APP_SELECTION_FAILURE = -2046820351, // 0x86000001
    RFID_LAYER6_MUTUAL_AUTH_MAC_FAIL = -2046820096, // 0x86000100
    RFID_LAYER6_MUTUAL_AUTH_ENC_FAIL = -2046820095, // 0x86000101
    RFID_LAYER6_MUTUAL_AUTH_FAILURE = -2046820094, // 0x86000102
    RFID_LAYER6_SM_DO8E_MISSING = -2046819840, // 0x86000200
    RFID_LAYER6_SM_DO87_MISSING = -2046819839, // 0x86000201
    RFID_LAYER6_SM_DO99_MISSING = -2046819838, // 0x86000202
    RFID_LAYER6_SM_MAC_INCORRECT = -2046819837, // 0x86000203
    RFID_LAYER6_SM_DO87_INCORRECT = -2046819836, // 0x86000204
    RFID_LAYER6_NON_TLV_RESPONSE_DATA = -2046819584, // 0x86000300
    RFID_LAYER6_WRONG_RND_ICC_LENGTH = -2046819583, // 0x86000301
    RFID_LAYER6_INT_AUTH_FAILURE = -2046819582, // 0x86000302
    RFID_LAYER6_MSE_SET_KAT_FAILURE = -2046819581, // 0x86000303
    RFID_LAYER6_MSE_SET_DST_FAILURE = -2046819580, // 0x86000304
    RFID_LAYER6_PSO_CERTIFICATE_FAILURE = -2046819579, // 0x86000305
    RFID_LAYER6_MSE_SET_AT_FAILURE = -2046819578, // 0x86000306
    RFID_LAYER6_GET_CHALLENGE_FAILURE = -2046819577, // 0x86000307
    RFID_LAYER6_EXT_AUTH_FAILURE = -2046819576, // 0x86000308
    RFID_LAYER6_GENERAL_AUTH_FAILURE = -2046819575, // 0x86000309
    /// <summary>
    /// These LAYER6 codes instead carry a two-byte status in the low word under high word 0x8000;
    /// for example, 0x80006A82 carries 0x6A82.
    /// </summary>
    RFID_LAYER6_FILE_NOT_FOUND = -2147456382, // 0x80006A82
    RFID_LAYER6_FILE_EOF1 = -2147458430, // 0x80006282
    RFID_LAYER6_FILE_EOF2 = -2147456256, // 0x80006B00
    RFID_LAYER6_INCORRECT_PARAMS = -2147456384, // 0x80006A80
    RFID_LAYER6_NO_REFERENCE_DATA = -2147456376, // 0x80006A88
    RFID_LAYER6_PWD_SUSPENDED = -2147458111, // 0x800063C1
    RFID_LAYER6_PWD_BLOCKED = -2147458112, // 0x800063C0
    RFID_LAYER6_PWD_DEACTIVATED = -2147458429, // 0x80006283
    RFID_LAYER6_PWD_BLOCKED_2 = -2147456637, // 0x80006983
    RFID_LAYER6_PWD_DEACTIVATED_2 = -2147456636, // 0x80006984
    RFID_LAYER6_PWD_SUSPENDED_2 = -2147456635, // 0x80006985
    /// <summary>
    /// It has the same low word 0x63C0 as PWD_BLOCKED but with bit 0x00100000 also set, so matching
    /// on the low word alone cannot tell them apart.
    /// </summary>
    RFID_LAYER6_PWD_FAILED = -2146409536, // 0x801063C0
    /// <summary>
    /// Session codes sit under 0x8300, and the upper nibble of the low byte groups them: 0x1x for
    /// terminal, procedure, access key and password management, 0x2x for access control, 0x3x for
    /// PA checks, 0x4x for auxiliary data, 0x5x for eSign, and 0x60 for incorrect data.
    /// </summary>
    RFID_Error_NotPerformed = -2097152000, // 0x83000000
    RFID_Error_Session_IsClosed = -2097151999, // 0x83000001
    RFID_Error_Session_Terminal_UnsupportedOperation = -2097151998, // 0x83000002
    RFID_Error_Session_TerminalType_Unknown = -2097151984, // 0x83000010
    RFID_Error_Session_TerminalType_BadCertificate = -2097151983, // 0x83000011
    RFID_Error_Session_TerminalType_NotSet = -2097151982, // 0x83000012
    RFID_Error_Session_ProcedureType_Unknown = -2097151981, // 0x83000013
    RFID_Error_Session_ProcedureType_Unsupported = -2097151980, // 0x83000014
    RFID_Error_Session_ProcedureType_NotSet = -2097151979, // 0x83000015
    RFID_Error_Session_AccessKey_UnknownType = -2097151978, // 0x83000016
    RFID_Error_Session_AccessKey_UnsupportedSMType = -2097151977, // 0x83000017
    RFID_Error_Session_AccessKey_IncorrectSMType = -2097151976, // 0x83000018
    RFID_Error_Session_AccessKey_Restricted = -2097151975, // 0x83000019
    RFID_Error_Session_AccessKey_IncorrectData = -2097151974, // 0x8300001A
    RFID_Error_Session_AccessKey_NotSet = -2097151973, // 0x8300001B
    RFID_Error_Session_PwdManagement_NotAuthorized = -2097151972, // 0x8300001C
    RFID_Error_Session_AccessControl_UnknownType = -2097151968, // 0x83000020
    RFID_Error_Session_AccessControl_RequiresSM = -2097151967, // 0x83000021
    RFID_Error_Session_AccessControl_RequiresPACE = -2097151966, // 0x83000022
    RFID_Error_Session_AccessControl_RequiresCAKeys = -2097151965, // 0x83000023
    RFID_Error_Session_AccessControl_RequiresTA = -2097151964, // 0x83000024
    RFID_Error_Session_AccessControl_RequiresCA = -2097151963, // 0x83000025
    RFID_Error_Session_AccessControl_IncorrectOptionCA = -2097151962, // 0x83000026
    RFID_Error_Session_AccessControl_CA_Failed = -2097151961, // 0x83000027
    RFID_Error_Session_AccessControl_TA_Failed = -2097151960, // 0x83000028
    RFID_Error_Session_AccessControl_AA_Failed = -2097151959, // 0x83000029
    RFID_Error_Session_AccessControl_RI_Failed = -2097151958, // 0x8300002A
    RFID_Error_Session_PA_SignatureCheckFailed = -2097151952, // 0x83000030
    RFID_Error_Session_PA_HashCheckFailed = -2097151951, // 0x83000031
    RFID_Error_Session_InvalidAuxData_DateOfExpiry = -2097151936, // 0x83000040
    RFID_Error_Session_InvalidAuxData_DateOfBirth = -2097151935, // 0x83000041
    RFID_Error_Session_InvalidAuxData_CommunityID = -2097151934, // 0x83000042
    RFID_Error_Session_eSign_RequiresAppSelection = -2097151920, // 0x83000050
    RFID_Error_Session_eSign_PIN_NotSet = -2097151919, // 0x83000051
    RFID_Error_Session_eSign_PIN_NotVerified = -2097151918, // 0x83000052
    RFID_Error_Session_IncorrectData = -2097151904, // 0x83000060
    /// <summary>
    /// File errors step the third byte from 0x01 to 0x08 and keep the low 16 bits zero, so each
    /// differs from 0x83000000 only in that byte.
    /// </summary>
    RFID_Error_Session_File_NotEnoughData = -2097086464, // 0x83010000
    RFID_Error_Session_File_IncorrectData = -2097020928, // 0x83020000
    RFID_Error_Session_File_UnexpectedData = -2096955392, // 0x83030000
    RFID_Error_Session_File_Contents_UnexpectedData = -2096889856, // 0x83040000
    RFID_Error_Session_File_WrongTag = -2096824320, // 0x83050000
    RFID_Error_Session_File_CantUseData = -2096758784, // 0x83060000
    RFID_Error_Session_File_CantReadData = -2096693248, // 0x83070000
    RFID_Error_Session_File_AccessDenied = -2096627712, // 0x83080000
  }
}
