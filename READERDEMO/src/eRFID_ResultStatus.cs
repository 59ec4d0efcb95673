/*
 * Status values, all negative from -1 to -4, so a non-negative value is never one of them.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("DD2D383C-26FD-4FF0-A13D-8B046F48E593")]
  public enum eRFID_ResultStatus
  {
    RFID_ResultStatus_NotAvailable = -1, // 0xFFFFFFFF
    RFID_ResultStatus_EndOfList = -2, // 0xFFFFFFFE
    RFID_ResultStatus_InvalidParameter = -3, // 0xFFFFFFFD
    RFID_ResultStatus_Error = -4, // 0xFFFFFFFC
  }
}
