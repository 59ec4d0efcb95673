namespace READERDEMO
{
  /// <summary>
  /// Several names share one tag byte, so switch statements on this enum cannot list both and
  /// value-to-name lookup returns only one of them.
  /// </summary>
  [System.Runtime.InteropServices.Guid("533BDE25-3448-442C-B116-36E250B40C2C")]
  public enum eRFDataGroupTypeTag
  {
    RFDGT_DG1 = 0x61, // 'a'
    RFDGT_DG2 = 0x75, // 'u'
    RFDGT_DG3 = 0x63, // 'c'
    RFDGT_DG4 = 0x76, // 'v'
    RFDGT_DG5 = 0x65, // 'e'
    RFDGT_DG6 = 0x66, // 'f'
    RFDGT_DG7 = 0x67, // 'g'
    RFDGT_DG8 = 0x68, // 'h'
    RFDGT_DG9 = 0x69, // 'i'
    RFDGT_DG10 = 0x6A, // 'j'
    RFDGT_DG11 = 0x6B, // 'k'
    RFDGT_DG12 = 0x6C, // 'l'
    RFDGT_DG13 = 0x6D, // 'm'
    RFDGT_DG14 = 0x6E, // 'n'
    RFDGT_DG15 = 0x6F, // 'o'
    RFDGT_DG16 = 0x70, // 'p'
    RFDGT_SOD = 0x77, // 'w'
    /// <summary>
    /// The eID tags reuse the passport tag range, so RFDGT_EID_DG1 equals RFDGT_DG1 at 0x61; the
    /// application type decides which is meant.
    /// </summary>
    RFDGT_EID_DG1 = 0x61, // 'a'
    RFDGT_EID_DG2 = 0x62, // 'b'
    RFDGT_EID_DG3 = 0x63, // 'c'
    RFDGT_EID_DG4 = 0x64, // 'd'
    RFDGT_EID_DG5 = 0x65, // 'e'
    RFDGT_EID_DG6 = 0x66, // 'f'
    RFDGT_EID_DG7 = 0x67, // 'g'
    RFDGT_EID_DG8 = 0x68, // 'h'
    RFDGT_EID_DG9 = 0x69, // 'i'
    RFDGT_EID_DG10 = 0x6A, // 'j'
    RFDGT_EID_DG11 = 0x6B, // 'k'
    RFDGT_EID_DG12 = 0x6C, // 'l'
    RFDGT_EID_DG13 = 0x6D, // 'm'
    RFDGT_EID_DG14 = 0x6E, // 'n'
    RFDGT_EID_DG15 = 0x6F, // 'o'
    RFDGT_EID_DG16 = 0x70, // 'p'
    RFDGT_EID_DG17 = 0x71, // 'q'
    RFDGT_EID_DG18 = 0x72, // 'r'
    RFDGT_EID_DG19 = 0x73, // 's'
    RFDGT_EID_DG20 = 0x74, // 't'
    RFDGT_EID_DG21 = 0x75, // 'u'
    /// <summary>
    /// The driving licence tags map data groups to different bytes, e.g. EDL_DG2 is 0x6B where
    /// passport DG2 is 0x75.
    /// </summary>
    RFDGT_EDL_COM = 0x60, // '`'
    RFDGT_EDL_SOD = 0x77, // 'w'
    RFDGT_EDL_CE = 0x53, // 'S'
    RFDGT_EDL_DG1 = 0x61, // 'a'
    RFDGT_EDL_DG2 = 0x6B, // 'k'
    RFDGT_EDL_DG3 = 0x6C, // 'l'
    RFDGT_EDL_DG4 = 0x65, // 'e'
    RFDGT_EDL_DG5 = 0x67, // 'g'
    RFDGT_EDL_DG6 = 0x75, // 'u'
    RFDGT_EDL_DG7 = 0x63, // 'c'
    RFDGT_EDL_DG8 = 0x76, // 'v'
    RFDGT_EDL_DG9 = 0x70, // 'p'
    RFDGT_EDL_DG11 = 0x6D, // 'm'
    RFDGT_EDL_DG12 = 0x71, // 'q'
    RFDGT_EDL_DG13 = 0x6F, // 'o'
    RFDGT_EDL_DG14 = 0x6E, // 'n'
  }
}
