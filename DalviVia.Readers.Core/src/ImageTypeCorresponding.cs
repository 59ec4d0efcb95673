/*
 * Translates image kinds into the text labels used for images, and pairs each front side with its
 * back. The reader-aware overload overrides the label for one reader model and otherwise defers to
 * the plain mapping.
 */
using System;

namespace DalviVia.Readers.Core
{
    public class ImageTypeCorresponding
    {
        /// <summary>
        /// Covers the six sides plus Signature and Face. Any other kind, such as DocumentFace, gets
        /// an empty string.
        /// </summary>
        public static string GetCorrespondString(ImagesType key)
        {
            switch (key) {
                case ImagesType.Normal:
                    return "Scan_Front";
                case ImagesType.Ir:
                    return "IR_Front";
                case ImagesType.Uv:
                    return "UV_Front";
                case ImagesType.NormalBack:
                    return "Scan_Back";
                case ImagesType.IrBack:
                    return "IR_Back";
                case ImagesType.UvBack:
                    return "UV_Back";
                case ImagesType.Signature:
                    return "Signature";
                case ImagesType.Face:
                    return "Face";
                default: 
                    return string.Empty;
            }
        }
        public static string GetCorrespondString (ReaderType reader, ImagesType key) {
            // An M280 reader labels every image "Scan", whatever key is passed.
            if (reader == ReaderType.M280) {
                return "Scan";
            }
            return GetCorrespondString(key);
        }

        /// <summary>
        /// Only side kinds have a partner: Ir gives IrBack and IrBack gives Ir. Face or any other
        /// non-side kind throws InvalidOperationException.
        /// </summary>
        public static ImagesType GetOtherSideType(ImagesType type)
        {
            switch (type) {
                case ImagesType.Normal:
                    return ImagesType.NormalBack;
                case ImagesType.Ir:
                    return ImagesType.IrBack;
                case ImagesType.Uv:
                    return ImagesType.UvBack;
                case ImagesType.NormalBack:
                    return ImagesType.Normal;
                case ImagesType.IrBack:
                    return ImagesType.Ir;
                case ImagesType.UvBack:
                    return ImagesType.Uv;
                default:
                    throw new InvalidOperationException("Invalid image type");
            }
        }
    }
}
