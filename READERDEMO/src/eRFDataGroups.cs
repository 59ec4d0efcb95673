/*
 * Bit flags selecting data groups: DG1 to DG16 take bits 0 to 15, SOD bit 16 and USER bit 20, so
 * DG1|DG2|SOD gives 0x10003.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("500CA913-826B-4C77-9E84-A5511FC1789F")]
  public enum eRFDataGroups
  {
		RFDG_DG1 = 0x1,
		RFDG_DG2 = 0x2,
		RFDG_DG3 = 0x4,
		RFDG_DG4 = 0x8,
		RFDG_DG5 = 0x10,
		RFDG_DG6 = 0x20,
		RFDG_DG7 = 0x40,
		RFDG_DG8 = 0x80,
		RFDG_DG9 = 0x100,
		RFDG_DG10 = 0x200,
		RFDG_DG11 = 0x400,
		RFDG_DG12 = 0x800,
		RFDG_DG13 = 0x1000,
		RFDG_DG14 = 0x2000,
		RFDG_DG15 = 0x4000,
		RFDG_DG16 = 0x8000,
		RFDG_SOD = 0x10000,
		RFDG_USER = 0x100000,
		/// <summary>
		/// Minus one sets every bit, so it includes each flag above.
		/// </summary>
		RFDG_DG_All = -1
  }
}
