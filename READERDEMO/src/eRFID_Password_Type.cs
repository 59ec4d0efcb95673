/*
 * Password kinds numbered 1 to 5, with 0 meaning unknown.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("BFA7BA64-985E-4CEE-BEE0-A02DB0937257")]
  public enum eRFID_Password_Type
  {
		pptUnknown = 0,
		pptMRZ = 1,
		pptCAN = 2,
		pptPIN = 3,
		pptPUK = 4,
		pptPIN_eSign = 5
  }
}
