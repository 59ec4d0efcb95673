/*
 * Output field bits matching eOutputFormatField value for value; offInfo is zero.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("8D713096-DD35-4ED8-8477-1F9A33754C4B")]
  public enum eRFID_OutputFormatField
  {
		offInfo = 0x0,
		offClipboard = 0x2,
		offFile = 0x4,
		offXML = 0x10000,
		offFileBuffer = 0x20000
  }
}
