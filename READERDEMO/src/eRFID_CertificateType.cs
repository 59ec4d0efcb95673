/*
 * Certificate kinds numbered 1 to 7, with 0 for an undefined type.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("70083414-41D2-4F09-8E7C-65041397DAD2")]
  public enum eRFID_CertificateType
  {
		ctUndefined = 0,
		ctCSCA = 1,
		ctCSCALink = 2,
		ctDS = 3,
		ctMLS = 4,
		ctDevLS = 5,
		ctDefLS = 6,
		ctBLS = 7
  }
}
