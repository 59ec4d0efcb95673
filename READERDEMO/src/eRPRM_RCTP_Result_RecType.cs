/*
 * Three recognition outcomes: 0 means success, while 14 and 15 report a class conflict or an
 * unknown class.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("0C51C0DB-A26B-4910-9493-92545BB36824")]
	public enum eRPRM_RCTP_Result_RecType
	{
		RPRM_RCTP_Result_Ok = 0,
		RPRM_RCTP_Result_RecognClassConflict = 14,
		RPRM_RCTP_Result_RecognClassUnknown = 15
	} ;
}
