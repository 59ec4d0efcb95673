/*
 * sptDefault and sptDoc9303_edition_2006 both equal 1, so the default selects that profile.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("203934D9-7D2D-4879-B7B5-D5765F790E19")]
  public enum eRFID_SDK_ProfilerType
  {
    sptDefault = 1,
    sptDoc9303_edition_2006 = 1,
    sptDoc9303_LDS_PKI_Maintenance = 2,
  }
}
