namespace READERDEMO
{
    /// <summary>
    /// Chip data file (data group) that IDocReader.RFID_ReadEFDG reads.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eRFID_DataFile
    {
    }
}
