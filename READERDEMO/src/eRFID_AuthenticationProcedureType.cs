/*
 * Authentication procedure levels numbered 1 to 3, with 0 for undefined.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("5CFBA4E3-EB13-411F-96EA-D2EBC6B9E6B5")]
  public enum eRFID_AuthenticationProcedureType
  {
		aptUndefined = 0,
		aptStandard = 1,
		aptAdvanced = 2,
		aptGeneral = 3
  }
}
