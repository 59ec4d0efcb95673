/*
 * Certificate origins numbered 1 to 8 with 0 undefined; the list-based origins occupy 4 through 8.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("C43CA514-D513-4A69-96D4-36F162B8B503")]
  public enum eRFID_CertificateOrigin
  {
		coUndefined = 0,
		coPKD = 1,
		coSecurityObject = 2,
		coUserDefined = 3,
		coMasterList_PKD = 4,
		coMasterList_SO = 5,
		coDefectList_SO = 6,
		coDeviationList_SO = 7,
		coBlackList_SO = 8
  }
}
