/*
 * Terminal kinds numbered 1 to 4, with 0 meaning undefined.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("B18E46DA-0ECB-45C8-891C-6D565A7AED19")]
  public enum eRFID_TerminalType
  {
		tetUndefined = 0,
		tetInspectionSystem = 1,
		tetAuthenticationTerminal = 2,
		tetSignatureTerminal = 3,
		tetUnauthenticatedTerminal = 4
  }
}
