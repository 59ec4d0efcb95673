namespace DalviVia.Readers.Core
{
    /// <summary>
    /// Back values are the negation of front values. ScanRawResult.GetOtherSide depends on that.
    /// </summary>
    public enum ImagesType
    {
        Normal = 1,
        Ir = 2,
        Uv = 3,

        NormalBack = -1,
        IrBack = -2,
        UvBack = -3,

        Face = 10,
        Signature = 11,
        DocumentFace = 12,
        CameraFace = 13,
        RfidFace = 14,

        // Names other parts use for the side images above: the readers' and the validator's.
        Front = Normal,
        CloseUp = Normal,
        VizLight = Normal,
        VisFront = Normal,
        FullImage = Normal,
        FrontIr = Ir,
        IrFront = Ir,
        FullIR = Ir,
        FrontUv = Uv,
        UvFront = Uv,
        FullUV = Uv,
        Back = NormalBack,
        VizBack = NormalBack,
        VisBack = NormalBack,
        RearFullAggregatedImage = NormalBack,
        BackIr = IrBack,
        RearFullIR = IrBack,
        BackUv = UvBack,
        RearFullUV = UvBack,
        Portrait = Face,

        // The page-reader host's light names: the grey 4000 pair is the visible front and back
        // (both present means a two-sided reader), white is infrared, grey 3000 ultraviolet.
        IT_GREY_4000_FULL = Normal,
        IT_GREY_4000_MANUAL_SNAP_SHOT = NormalBack,
        IT_WHITE_FULL = Ir,
        IT_WHITE_MANUAL_SNAP_SHOT = IrBack,
        IT_GREY_3000_FULL = Uv,
        IT_GREY_3000_MANUAL_SNAP_SHOT = UvBack,
        IT_GREEN_FIELD = 15,

        Fingerprint = 16,
        Color = 17,
        PDF = 18,
        CompFront = 19,
        MainBarcode = 20,
        Barcode2D = 21
    }
}
