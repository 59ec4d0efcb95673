/*
 * Output format choices as plain numbers; zero is the default.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("F5AC5D18-CC3C-450C-A3AA-3F5AA0A59373")]
  public enum eOutputFormat
  {
		ofDefault = 0,
		ofClipboard_XML = 3,
		ofFile_XML = 4,
		ofXML = 5
  }
}
