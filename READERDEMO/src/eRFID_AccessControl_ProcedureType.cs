/*
 * Access-control procedure kinds; zero means undefined and CardInfo jumps to 10.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("52F63EC5-D422-4963-A017-6E321642EA4D")]
  public enum eRFID_AccessControl_ProcedureType
  {
		acptUndefined = 0,
		acptBAC = 1,
		acptPACE = 2,
		acptCA = 3,
		acptTA = 4,
		acptAA = 5,
		acptRI = 6,
		acptCardInfo = 10
  }
}
