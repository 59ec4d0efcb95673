/*
 * Every member is negative, from -1 down to -9, so a test for value < 0 matches each of them and a
 * value of zero or above is none of them.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("C35D40A4-BE1D-488F-B76F-8D35C5DABDDD")]
	public enum eRPRM_ResultStatus
	{
		RPRM_ResultStatus_NotAvailable = -1,
		RPRM_ResultStatus_EndOfList = -2,
		RPRM_ResultStatus_InvalidParameter = -3,
		RPRM_ResultStatus_Error = -4,
		RPRM_ResultStatus_IOError = -5,
		RPRM_ResultStatus_InvalidFilename = -6,
		RPRM_ResultStatus_ClipboardError = -7,
		RPRM_ResultStatus_NotEnoughMemory = -8,
		RPRM_ResultStatus_NotSupported = -9
	} ;
}
