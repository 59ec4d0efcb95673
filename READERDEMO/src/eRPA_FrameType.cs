namespace READERDEMO
{
    /// <summary>
    /// Which frame IDocReader.GetImageFromLight takes under a light.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eRPA_FrameType
    {
    }
}
