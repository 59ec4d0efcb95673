/*
 * Application kinds where at_RootFiles shares zero with at_Unspecified.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("84E093E3-764A-4C85-BD7F-9BD57BD2E198")]
  public enum eRFID_Application_Type
  {
		at_Unspecified = 0,
		at_ePassport = 1,
		at_eID = 2,
		at_eSign = 3,
		at_RootFiles = 0
  }
}
