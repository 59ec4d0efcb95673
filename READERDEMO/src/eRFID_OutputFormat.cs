/*
 * Output format choices, valued member for member like eOutputFormat.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("263DECB1-C4E2-41F2-A7CE-05385C7E7C9D")]
  public enum eRFID_OutputFormat
  {
		ofDefault = 0,
		ofClipboard_XML = 3,
		ofFile_XML = 4,
		ofXML = 5
  }
}
