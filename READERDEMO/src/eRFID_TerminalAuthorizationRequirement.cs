/*
 * Authorization masks for several terminal families whose numbers overlap: IS, AT read, AT
 * function and ST values all reuse the low bits. A value can only be read once its family is
 * known, and Enum.ToString may return any name sharing that number.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("812F5BC6-7B85-4D7C-8755-92F0A01D6719")]
  public enum eRFID_TerminalAuthorizationRequirement
  {
    tar_IS_ePassport_DG3 = 1,
    tar_IS_ePassport_DG4 = 2,
    /// <summary>
    /// AllDG is 3, which is DG3 (1) ORed with DG4 (2).
    /// </summary>
    tar_IS_ePassport_AllDG = 3,
    tar_AT_eID_Read_DG1 = 1,
    tar_AT_eID_Read_DG2 = 2,
    tar_AT_eID_Read_DG3 = 4,
    tar_AT_eID_Read_DG4 = 8,
    tar_AT_eID_Read_DG5 = 16, // 0x00000010
    tar_AT_eID_Read_DG6 = 32, // 0x00000020
    tar_AT_eID_Read_DG7 = 64, // 0x00000040
    tar_AT_eID_Read_DG8 = 128, // 0x00000080
    tar_AT_eID_Read_DG9 = 256, // 0x00000100
    tar_AT_eID_Read_DG10 = 512, // 0x00000200
    tar_AT_eID_Read_DG11 = 1024, // 0x00000400
    tar_AT_eID_Read_DG12 = 2048, // 0x00000800
    tar_AT_eID_Read_DG13 = 4096, // 0x00001000
    tar_AT_eID_Read_DG14 = 8192, // 0x00002000
    tar_AT_eID_Read_DG15 = 16384, // 0x00004000
    tar_AT_eID_Read_DG16 = 32768, // 0x00008000
    tar_AT_eID_Read_DG17 = 65536, // 0x00010000
    tar_AT_eID_Read_DG18 = 131072, // 0x00020000
    tar_AT_eID_Read_DG19 = 262144, // 0x00040000
    tar_AT_eID_Read_DG20 = 524288, // 0x00080000
    tar_AT_eID_Read_DG21 = 1048576, // 0x00100000
    /// <summary>
    /// 0x1FFFFF sets the 21 low bits, one per read flag DG1 to DG21.
    /// </summary>
    tar_AT_eID_Read_AllDG = 2097151, // 0x001FFFFF
    /// <summary>
    /// Write flags continue at bit 21, above every read bit, so read and write masks never collide;
    /// Read_AllDG|Write_AllDG gives 0x3FFFFFF.
    /// </summary>
    tar_AT_eID_Write_DG17 = 2097152, // 0x00200000
    tar_AT_eID_Write_DG18 = 4194304, // 0x00400000
    tar_AT_eID_Write_DG19 = 8388608, // 0x00800000
    tar_AT_eID_Write_DG20 = 16777216, // 0x01000000
    tar_AT_eID_Write_DG21 = 33554432, // 0x02000000
    tar_AT_eID_Write_AllDG = 65011712, // 0x03E00000
    tar_AT_Func_InstallQCert = 1,
    tar_AT_Func_InstallCert = 2,
    tar_AT_Func_PINManagement = 4,
    tar_AT_Func_CAN_Allowed = 8,
    tar_AT_Func_PrivilegedTerminal = 16, // 0x00000010
    tar_AT_Func_RestrictedIdent = 32, // 0x00000020
    tar_AT_Func_Verify_CommunityID = 64, // 0x00000040
    tar_AT_Func_Verify_Age = 128, // 0x00000080
    /// <summary>
    /// 255 sets all eight function bits defined above.
    /// </summary>
    tar_AT_Func_Full = 255, // 0x000000FF
    tar_ST_Gen_QualifiedSignature = 1,
    tar_ST_Gen_Signature = 2,
    /// <summary>
    /// Full is 3, covering both signature flags.
    /// </summary>
    tar_ST_Gen_Full = 3,
  }
}
