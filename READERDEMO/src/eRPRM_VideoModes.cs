/*
 * Video modes as single-bit values, so a set of modes can be held as their OR and one mode tested
 * with a mask; UNDEFINED is zero.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("14B51679-C897-4296-8D2A-6A1D6AD7864C")]
	public enum eRPRM_VideoModes
	{
		RPRM_VM_UNDEFINED = 0x00000000,
		RPRM_VM_1MP = 0x00000001,
		RPRM_VM_3MP = 0x00000002,
		RPRM_VM_5MP = 0x00000004,
		RPRM_VM_3MP_MRZ = 0x00000010,
		RPRM_VM_9MP_2 = 0x00000020,
		RPRM_VM_9MP = 0x00000040,
		RPRM_VM_5MP_1_3 = 0x00000080,
		RPRM_VM_14MP = 0x00000100,
		RPRM_VM_FULL_HD = 0x00000200,
		RPRM_VM_10MP = 0x00000400,
		RPRM_VM_10MP_2_5 = 0x00000800,
		RPRM_VM_18MP = 0x00001000,
		RPRM_VM_18MP_SB = 0x00002000,
		RPRM_VM_18MP_4X = 0x00004000,
		RPRM_VM_ID1xx_600 = 0x10000000,
		RPRM_VM_300DPI = 0x20000000,
		RPRM_VM_5MP_EOS = 0x40000000,
		/// <summary>
		/// 24MP uses 0x04000000, a lower value than the three members before it.
		/// </summary>
		RPRM_VM_24MP = 0x04000000
	} ;
}
