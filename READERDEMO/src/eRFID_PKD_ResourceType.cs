/*
 * PKD resource kinds numbered 0 to 7; the PA certificate kind takes zero, so the enum's default is
 * a valid member.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("71307EE1-970C-49FB-9FFE-F7F64FA77F3C")]
  public enum eRFID_PKD_ResourceType
  {
		pkdCertificate_PA = 0,
		pkdCertificate_TA = 1,
		pkdLDIF = 2,
		pkdCRL = 3,
		pkdML = 4,
		pkdDefL = 5,
		pkdDevL = 6,
		pkdBL = 7
  }
}
