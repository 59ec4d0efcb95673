namespace READERDEMO
{
    /// <summary>
    /// Kind of chip reader set through IDocReader.RFID_SetTypeOfRFIDReader.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eRFID_TypeOfRFIDReader
    {
    }
}
