/*
 * Output options built by OR-ing a transport bit from the low range with one or more format bits
 * from 0x10000 up; the combined members are ready-made ORs.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("430B88EE-787A-48C5-96E3-A3D9049FD159")]
	public enum eRPRM_OutputFormat
	{
		ofrDefault = 0x00000000,

		ofrTransport_Clipboard = 0x00000002,
		ofrTransport_File = 0x00000004,

		ofrFormat_XML = 0x00010000,
		ofrFormat_FileBuffer = 0x00020000,
		ofrFileBuffer_File = ofrFormat_FileBuffer | ofrTransport_File,
		ofrXML_Clipboard = ofrFormat_XML | ofrTransport_Clipboard,
		ofrXML_File = ofrFormat_XML | ofrTransport_File,
		/// <summary>
		/// FileBuffer_XML_Clipboard is 0x20000 | 0x10000 | 0x2 = 0x30002, two formats with one
		/// transport.
		/// </summary>
		ofrFileBuffer_XML_Clipboard = ofrFormat_FileBuffer | ofrXML_Clipboard,
		ofrFileBuffer_XML_File = ofrFormat_FileBuffer | ofrXML_File,

		ofrFormat_ImagesXML = 0x00040000,

		ofrFormat_JSON = 0x00080000,
		ofrJSON_Clipboard = ofrFormat_JSON | ofrTransport_Clipboard,
		ofrJSON_File = ofrFormat_JSON | ofrTransport_File,
		/// <summary>
		/// NoSystemInfo is a separate bit that can be OR-ed onto any combination.
		/// </summary>
		ofrFormat_NoSystemInfo = 0x00100000,
		ofrFileBuffer_JSON_Clipboard = ofrFormat_FileBuffer | ofrJSON_Clipboard,
		ofrFileBuffer_JSON_File = ofrFormat_FileBuffer | ofrJSON_File
	} ;
}
