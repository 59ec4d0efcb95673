/*
 * Holds the rotation angle and orientation for one card side.
 */
using System;

namespace SolvaRio.Authentication {
    [Serializable]
    public class ImageDetails {
        public int Angle;
        public Orientation Orientation;
    }
}
