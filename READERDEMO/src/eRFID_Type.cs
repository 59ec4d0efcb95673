/*
 * Chip type A or B as 1 and 2, with 0 for unknown.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("A75BED8A-2AE5-4CC8-80D2-5FF2BCEBB09C")]
  public enum eRFID_Type
  {
		rftTypeUnknown = 0,
		rftTypeA = 1,
		rftTypeB = 2
  }
}
