/*
 * Kinds of scanned images. Each back side is the negative of its front (Normal 1, NormalBack -1),
 * and ScanRawResult relies on this to find the other side by negation.
 */
namespace DalviVia.Readers.Core
{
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

        IT_GREEN_FIELD = 15,

        Fingerprint = 16,
        Color = 17,
        PDF = 18,
        CompFront = 19,
        MainBarcode = 20,
        Barcode2D = 21
    }
}
