/*
 * Auxiliary data kinds numbered from 1; no member holds zero.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("9020C173-9DB0-4392-BD55-11CC7808FC0C")]
  public enum eRFID_AuxiliaryDataType
  {
		adtAge = 1,
		adtDateOfExpiry = 2,
		adtCommunityID = 3
  }
}
