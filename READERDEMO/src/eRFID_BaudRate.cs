/*
 * Baud rate choices as single bits, so several can be ORed.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("667DF19A-1851-46E9-9EDF-2BFDF75EE25D")]
  public enum eRFID_BaudRate
  {
		rfbr_106 = 1,
		rfbr_212 = 2,
		rfbr_424 = 4,
		rfbr_848 = 8
  }
}
