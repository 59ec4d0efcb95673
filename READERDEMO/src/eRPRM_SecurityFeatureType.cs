/*
 * Kinds of security feature checks, numbered consecutively from 0 to 31 with no gaps, so a value
 * outside that range has no name.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("9BF00518-FE5D-418E-9F2E-BBC91923724B")]
	public enum eRPRM_SecurityFeatureType
	{
		/// <summary>
		/// Blank is zero, the enum's default, so an uninitialized value of this type reads as
		/// Blank.
		/// </summary>
		SecurityFeatureType_Blank = 0,
		SecurityFeatureType_Fill = 1,
		SecurityFeatureType_Photo = 2,
		SecurityFeatureType_MRZ = 3,
		SecurityFeatureType_FalseLuminescence = 4,
		SecurityFeatureType_HoloSimple = 5,
		SecurityFeatureType_HoloVerifyStatic = 6,
		SecurityFeatureType_HoloVerifyMultiStatic = 7,
		SecurityFeatureType_HoloVerifyDinamic = 8,
		SecurityFeatureType_Pattern_NotInterrupted = 9,
		SecurityFeatureType_Pattern_NotShifted = 10,
		SecurityFeatureType_Pattern_SameColors = 11,
		SecurityFeatureType_Pattern_IRInvisible = 12,
		SecurityFeatureType_PhotoSize_Check = 13,
		/// <summary>
		/// Portrait comparison members are not contiguous (14 to 16, 19 to 20 and 29 to 31), so a
		/// single range test does not select all of them.
		/// </summary>
		SecurityFeatureType_Portrait_Comparison_vsGhost = 14,
		SecurityFeatureType_Portrait_Comparison_vsRFID = 15,
		SecurityFeatureType_Portrait_Comparison_vsVisual = 16,
		SecurityFeatureType_Barcode = 17,
		SecurityFeatureType_Pattern_DifferentLinesThickness = 18,
		SecurityFeatureType_Portrait_Comparison_vsCamera = 19,
		SecurityFeatureType_Portrait_Comparison_RFIDvsCamera = 20,
		SecurityFeatureType_GhostPhoto = 21,
		SecurityFeatureType_ClearGhostPhoto = 22,
		SecurityFeatureType_InvisibleObject = 23,
		SecurityFeatureType_LowContrastObject = 24,
		/// <summary>
		/// Photo_Color, Photo_Shape and Photo_Corners (25 to 27) sit apart from Photo (2) and
		/// PhotoSize_Check (13).
		/// </summary>
		SecurityFeatureType_Photo_Color = 25,
		SecurityFeatureType_Photo_Shape = 26,
		SecurityFeatureType_Photo_Corners = 27,
		SecurityFeatureType_Document_Cancelling_Detector = 28,
		SecurityFeatureType_Portrait_Comparison_ExtvsVisual = 29,
		SecurityFeatureType_Portrait_Comparison_ExtvsRFID = 30,
		SecurityFeatureType_Portrait_Comparison_ExtvsLive = 31
	} ;
}
