namespace READERDEMO
{
  /// <summary>
  /// Ranges group files by application: passport from 1, eID from 101, licence from 150, PACE from
  /// 200.
  /// </summary>
  [System.Runtime.InteropServices.Guid("3DA041EF-9C26-46BD-B974-BD5987F04925")]
  public enum eRFID_DataFile_Type
  {
    dftUnspecified = 0,
    dftPassport_DG1 = 1,
    dftPassport_DG2 = 2,
    dftPassport_DG3 = 3,
    dftPassport_DG4 = 4,
    dftPassport_DG5 = 5,
    dftPassport_DG6 = 6,
    dftPassport_DG7 = 7,
    dftPassport_DG8 = 8,
    dftPassport_DG9 = 9,
    dftPassport_DG10 = 10, // 0x0000000A
    dftPassport_DG11 = 11, // 0x0000000B
    dftPassport_DG12 = 12, // 0x0000000C
    dftPassport_DG13 = 13, // 0x0000000D
    dftPassport_DG14 = 14, // 0x0000000E
    dftPassport_DG15 = 15, // 0x0000000F
    dftPassport_DG16 = 16, // 0x00000010
    dftPassport_DG17 = 17, // 0x00000011
    dftPassport_DG18 = 18, // 0x00000012
    dftPassport_DG19 = 19, // 0x00000013
    dftPassport_DG20 = 20, // 0x00000014
    dftPassport_SOD = 21, // 0x00000015
    dftPassport_CVCA = 22, // 0x00000016
    dftPassport_COM = 23, // 0x00000017
    dftID_DG1 = 101, // 0x00000065
    dftID_DG2 = 102, // 0x00000066
    dftID_DG3 = 103, // 0x00000067
    dftID_DG4 = 104, // 0x00000068
    dftID_DG5 = 105, // 0x00000069
    dftID_DG6 = 106, // 0x0000006A
    dftID_DG7 = 107, // 0x0000006B
    dftID_DG8 = 108, // 0x0000006C
    dftID_DG9 = 109, // 0x0000006D
    dftID_DG10 = 110, // 0x0000006E
    dftID_DG11 = 111, // 0x0000006F
    dftID_DG12 = 112, // 0x00000070
    dftID_DG13 = 113, // 0x00000071
    dftID_DG14 = 114, // 0x00000072
    dftID_DG15 = 115, // 0x00000073
    dftID_DG16 = 116, // 0x00000074
    dftID_DG17 = 117, // 0x00000075
    dftID_DG18 = 118, // 0x00000076
    dftID_DG19 = 119, // 0x00000077
    dftID_DG20 = 120, // 0x00000078
    dftID_DG21 = 121, // 0x00000079
    dftDL_COM = 150, // 0x00000096
    dftDL_DG1 = 151, // 0x00000097
    dftDL_DG2 = 152, // 0x00000098
    dftDL_DG3 = 153, // 0x00000099
    dftDL_DG4 = 154, // 0x0000009A
    dftDL_DG5 = 155, // 0x0000009B
    dftDL_DG6 = 156, // 0x0000009C
    dftDL_DG7 = 157, // 0x0000009D
    dftDL_DG8 = 158, // 0x0000009E
    dftDL_DG9 = 159, // 0x0000009F
    dftDL_DG10 = 160, // 0x000000A0
    dftDL_DG11 = 161, // 0x000000A1
    dftDL_DG12 = 162, // 0x000000A2
    dftDL_DG13 = 163, // 0x000000A3
    dftDL_DG14 = 164, // 0x000000A4
    dftDL_SOD = 165, // 0x000000A5
    dftDL_CE = 166, // 0x000000A6
    dftPACE_CardAccess = 200, // 0x000000C8
    dftPACE_CardSecurity = 201, // 0x000000C9
    dftPACE_ChipSecurity = 202, // 0x000000CA
    dftMIFARE_Data = 300, // 0x0000012C
    dftMIFARE_Validity = 301, // 0x0000012D
    dftAuthenticityV2 = 302, // 0x0000012E
    dftATR = 400, // 0x00000190
    dft_eSign_PK = 500, // 0x000001F4
    dft_eSign_SignedData = 501, // 0x000001F5
    dftCertificate = 600, // 0x00000258
    dftMasterList = 601, // 0x00000259
    dftDefectList = 602, // 0x0000025A
    dftDeviationList = 603, // 0x0000025B
    dftBlackList = 604, // 0x0000025C
    dftApp_Directory = 700, // 0x000002BC
    dftSession = 701, // 0x000002BD
    dftLogData = 702, // 0x000002BE
    dftChipProperties = 703, // 0x000002BF
    /// <summary>
    /// SAM entries run from 800 to dftSAM_Data_Max at 832, so a SAM file is any value in that
    /// inclusive range.
    /// </summary>
    dftSAM_Data = 800, // 0x00000320
    dftSAM_Data_Max = 832, // 0x00000340
    dftUserDefined = 1000, // 0x000003E8
  }
}
