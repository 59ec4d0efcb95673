namespace DalviVia.Utils.Saving
{
    /// <summary>
    /// Image names of the per-scan paths. They are constants because callers use them as case
    /// labels; "Face" is also the name ActualSaver recognizes.
    /// </summary>
    public static class ImageFileName
    {
        public const string Front = "Front";

        public const string Back = "Back";

        public const string Face = "Face";

        public const string Signature = "Signature";
    }
}
