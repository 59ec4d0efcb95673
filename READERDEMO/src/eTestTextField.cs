/*
 * Text field test results as bit flags that can be OR-ed together; tr_OK is zero, meaning no bit
 * is set.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("C55C4931-2268-4E33-AF8C-C11FAD0CFE55")]
	public enum eTestTextField
	{
		tr_OK = 0,
		tr_Process_Error = 1,
		tr_Invalid_Checksum = 2,
		tr_Syntax_Error = 4,
		tr_Logic_Error = 8,
		tr_SourcesComparison_Error = 16,
		tr_FieldsComparison_LogicError = 32,
		/// <summary>
		/// UnknownStatus is 16 | 32 = 48, so it matches only when both comparison bits are set.
		/// </summary>
		tr_UnknownStatus = tr_SourcesComparison_Error | tr_FieldsComparison_LogicError
	} ;
}
