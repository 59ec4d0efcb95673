namespace READERDEMO
{
    /// <summary>
    /// Extended-access-control rights held in tag_EACAccessRights.EACRightMask.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eEACRightMask
    {
    }
}
