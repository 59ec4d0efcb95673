/*
 * Authenticity checks, each one bit from bit 0 to bit 20, with None as the empty mask; for
 * example, UV_Luminescence|Holograms is 4097.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("F5D13995-E1E9-491D-B525-A877384E208D")]
  public enum eRPRM_Authenticity
  {
		RPRM_Authenticity_None = 0,
		RPRM_Authenticity_UV_Luminescence = 1,
		RPRM_Authenticity_IR_B900 = 2,
		RPRM_Authenticity_Image_Pattern = 4,
		RPRM_Authenticity_UV_Fibers = 16,
		RPRM_Authenticity_IR_Visibility = 32,
		/// <summary>
		/// Axial_Protection takes bit 3 (8) although it is declared after UV_Fibers (16), so
		/// declaration order does not follow value.
		/// </summary>
		RPRM_Authenticity_Axial_Protection = 8,
		RPRM_Authenticity_OCRSecurityText = 64,
		RPRM_Authenticity_IPI = 128,
		RPRM_Authenticity_IR_Photo = 256,
		RPRM_Authenticity_Photo_Embed_Type = 512,
		RPRM_Authenticity_OVI = 1024,
		RPRM_Authenticity_IR_Luminescence = 2048,
		RPRM_Authenticity_Holograms = 4096,
		RPRM_Authenticity_Photo_Area = 8192,
		RPRM_Authenticity_BackgroundComparison = 16384,
		RPRM_Authenticity_Portrait_Comparison = 32768,
		RPRM_Authenticity_BarcodeFormatCheck = 65536,
		RPRM_Authenticity_Kinegram = 131072,
		RPRM_Authenticity_Letter_Screen = 262144,
		RPRM_Authenticity_Holograms_Detection = 524288,
		RPRM_Authenticity_Fingerprint_Comparison = 1048576
  }
}
