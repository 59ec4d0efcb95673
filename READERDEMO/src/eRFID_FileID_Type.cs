/*
 * File identifier kinds numbered 1 to 5, with 0 for undefined.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("60F54B68-4FD8-4468-9228-1AC29C87156B")]
  public enum eRFID_FileID_Type
  {
		fidtUndefined = 0,
		fidtMF_FullName = 1,
		fidtMF_ShortName = 2,
		fidtDF_FullName = 3,
		fidtDF_ShortName = 4,
		fidtLocal_Path = 5
  }
}
