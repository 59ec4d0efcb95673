/*
 * CV certificate kinds numbered 1 to 6, with 0 for undefined.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("B85E1034-4724-4CEA-9AD3-542C8AE56662")]
  public enum eRFID_CV_Certificate_Type
  {
		tactUndefined = 0,
		tactCVCA = 1,
		tactCVCA_Link = 2,
		tactDV = 3,
		tactIS = 4,
		tactAT = 5,
		tactST = 6
  }
}
