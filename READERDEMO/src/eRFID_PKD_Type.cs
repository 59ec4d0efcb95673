/*
 * Two PKD kinds: PA at 0 and TA at 1.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("8575DB5B-A8ED-4E75-9E94-AE16DB702D83")]
  public enum eRFID_PKD_Type
  {
		pkdtPA = 0,
		pkdtTA = 1
  }
}
