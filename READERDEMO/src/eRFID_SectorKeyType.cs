/*
 * Two sector key numbers, 1 and 2; zero names no member.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("58ABC040-72F3-4701-B7BF-F2AD333F575D")]
  public enum eRFID_SectorKeyType
  {
		spkiSectorKey1 = 1,
		spkiSectorKey2 = 2
  }
}
