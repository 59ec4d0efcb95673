/*
 * Form of the data to sign: plain data at 0, hash value at 1.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("D1158BB0-2BE3-44E5-B021-0E0A2EAEDB61")]
  public enum eRFID_TerminalAuthenticationToSignDataType
  {
		tatsdtPlainData = 0,
		tatsdtHashValue = 1
  }
}
