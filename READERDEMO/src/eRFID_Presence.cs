/*
 * Presence options: none, main page or back page, as 0, 1 and 2.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("D77768D7-A866-4C06-8A1F-2AE9D9B13277")]
  public enum eRFID_Presence
  {
		rfpNone = 0,
		rfpMainPage = 1,
		rfpBackPage = 2
  }
}
