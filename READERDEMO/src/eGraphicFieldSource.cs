namespace READERDEMO
{
    /// <summary>
    /// Source (image or chip) from which IBarCodeReader.GetGraphicalField takes a graphic field.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eGraphicFieldSource
    {
    }
}
