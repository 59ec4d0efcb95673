/*
 * Ties a test result to an image type, a frame and reference image bytes.
 */
using System;

namespace SolvaRio.Authentication {
    [Serializable]
    public class ImageAuthenticationData {
        public ImageType ImageType { get; set; }
        public ImageFrame Frame { get; set; }
        public byte[] ReferenceImage { get; set; }
    }
}
