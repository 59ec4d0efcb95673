/*
 * Light sources as bit flags: a combination is the bitwise OR of members, and one light is tested
 * with (value & flag) != 0. The enum has no Flags attribute, so a combination that equals no
 * member prints as a plain number.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("312E8C14-D83D-41AA-AB88-C8F059A216BB")]
	public enum eRPRM_Lights
	{
		RPRM_Light_OFF = 0x00000000,
		RPRM_Light_OVI = 0x00000001,
		RPRM_Light_White_Top = 0x00000002,
		RPRM_Light_White_Side = 0x00000004,
		RPRM_Light_White_Front = 0x00800000,

		RPRM_Light_IR_Top = 0x00000008,
		RPRM_Light_IR_Side = 0x00000010,
		RPRM_Light_IR_Front = 0x01000000,
		/// <summary>
		/// IR_870 shares IR_Front's bit 0x01000000, so either name may be printed for that value.
		/// </summary>
		RPRM_Light_IR_870 = RPRM_Light_IR_Front,

		RPRM_Light_White_Gray = 0x02000000,
		RPRM_Light_OVD = 0x04000000,

		RPRM_Light_UV = 0x00000080,
		RPRM_Light_IR_Luminescence = 0x00000100,
		RPRM_Light_AXIAL_White_Front = 0x00000200,
		RPRM_Light_AXIAL_White_Left = 0x00000400,
		RPRM_Light_AXIAL_White_Right = 0x00000800,

		RPRM_Light_IR_720 = 0x00001000,
		RPRM_Light_IR_940 = 0x00002000,

		RPRM_Light_Transmitted = 0x00000020,
		RPRM_Light_Transmitted_IR = 0x00000040,

		RPRM_Light_AntiStokes = 0x00010000,
		/// <summary>
		/// White_Full is 0x4 | 0x2 = 0x6; checking (value &amp; White_Full) == White_Full requires
		/// both lights.
		/// </summary>
		RPRM_Light_White_Full = RPRM_Light_White_Side | RPRM_Light_White_Top,
		RPRM_Light_IR_Full = RPRM_Light_IR_Side | RPRM_Light_IR_Top,
		RPRM_Light_AXIAL_White_Full = RPRM_Light_AXIAL_White_Left | RPRM_Light_AXIAL_White_Right,
		RPRM_Light_IR_Bottom = RPRM_Light_Transmitted_IR, // just alias
		RPRM_Light_White_Bottom = RPRM_Light_Transmitted, // just alias
		RPRM_Light_White_Special = 0x00400000,

		// Names DalviVia.RegulaModule's RegulaCardReader uses for its infrared and ultraviolet page
		// images: the front infrared light (Ir) and the ultraviolet light (Uv).
		RPRM_Lights_IR = RPRM_Light_IR_Front,
		RPRM_Lights_UV_Vector = RPRM_Light_UV
	} ;
}
