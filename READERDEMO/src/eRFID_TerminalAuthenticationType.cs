/*
 * Terminal authentication modes numbered 0 to 2, with 0 as the default.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("30791137-7E7F-4175-8946-010129912BA6")]
  public enum eRFID_TerminalAuthenticationType
  {
		tatDefault = 0,
		tatOnline = 1,
		tatStepByStep = 2
  }
}
