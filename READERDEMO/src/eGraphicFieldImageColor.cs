namespace READERDEMO
{
    /// <summary>
    /// Colour in which IBarCodeReader.GetGraphicalField returns a graphic field.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eGraphicFieldImageColor
    {
    }
}
