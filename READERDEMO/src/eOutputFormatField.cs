/*
 * Output field codes, each a single bit, so they can be ORed into one mask; offInfo is zero and
 * adds nothing.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("1E1F97C6-D846-46DB-89B7-42CBAC967A74")]
  public enum eOutputFormatField
  {
		offInfo = 0x0,
		offClipboard = 0x2,
		offFile = 0x4,
		offXML = 0x10000,
		offFileBuffer = 0x20000
  }
}
