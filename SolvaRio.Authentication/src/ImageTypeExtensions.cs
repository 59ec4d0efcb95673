/*
 * Turns an ImageType into a short display label with a single switch. Most labels name the light
 * and the card side, so UVBack becomes "UV Back".
 */
using System.Linq;

namespace SolvaRio.Authentication {
    public static class ImageTypeExtensions {
        public static string GetDescription(this ImageType it) {
            switch (it) {
                case ImageType.ColorBack:
                    return "Back";
                case ImageType.ColorFront:
                    return "Front";
                case ImageType.UVBack:
                    return "UV Back";
                case ImageType.UVFront:
                    return "UV Front";
                case ImageType.IRBack:
                    return "IR Back";
                case ImageType.IRFront:
                    return "IR Front";
                case ImageType.Face:
                    return "Face";
                case ImageType.Signature:
                    return "Signature";
                case ImageType.Custom:
                    return "Custom";
                case ImageType.DocumentFace:
                    return "Document Face";
                // CameraFace is the one label written as a lowercase phrase rather than a title.
                case ImageType.CameraFace:
                    return "picture from the camera";
                case ImageType.RfidFace:
                    return "RFID Face";
                case ImageType.RealId:
                    return "Real ID";
                case ImageType.Donor:
                    return "Donor";

                // Any value without a case here, including one added to ImageType later, yields
                // "Unknown" rather than throwing, so a new image type needs its own case to get a
                // label.
                default:
                    return "Unknown";
            }
        }
    }
}
