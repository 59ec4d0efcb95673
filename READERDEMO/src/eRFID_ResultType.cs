/*
 * Result type codes numbered consecutively from 101 to 105; zero and everything below 101 match no
 * member.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("56FE5F88-4D4D-46A8-B683-106B781C5BA1")]
  public enum eRFID_ResultType
  {
    RFID_ResultType_RFID_RawData = 101, // 0x00000065
    RFID_ResultType_RFID_TextData = 102, // 0x00000066
    RFID_ResultType_RFID_ImageData = 103, // 0x00000067
    RFID_ResultType_RFID_BinaryData = 104, // 0x00000068
    RFID_ResultType_RFID_OriginalGraphics = 105, // 0x00000069
  }
}
