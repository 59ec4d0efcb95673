/*
 * Holds processed images, the rotation details of each card side and whether the sides were
 * swapped. GetImageDetails returns the front or back details for a color, UV or IR image type.
 * Clone gives a copy whose side details are separate objects.
 */
using System;
using System.Collections.Generic;

namespace SolvaRio.Authentication {
    public class ProcessedInfo : ICloneable {
        public Dictionary<ImageType, byte[]> ProcessedImages { get; set; }
        public ImageDetails FrontDetails { get; set; }
        public ImageDetails BackDetails { get; set; }
        public bool SideReversed { get; set; }

        public ImageDetails GetImageDetails(ImageType imageType) {
            switch (imageType) {
                case ImageType.ColorBack:
                case ImageType.UVBack:
                case ImageType.IRBack:
                    return BackDetails;
                case ImageType.ColorFront:
                case ImageType.UVFront:
                case ImageType.IRFront:
                    return FrontDetails;
            }
            // Face, signature and the other types not tied to a side get null.
            return null;
        }

        public object Clone() {
            // MemberwiseClone shares the ProcessedImages dictionary and its byte arrays with the
            // original; only the two ImageDetails are rebuilt as new objects.
            ProcessedInfo info = (ProcessedInfo)this.MemberwiseClone();
            info.FrontDetails = this.FrontDetails == null ? null : new ImageDetails {
                Angle = this.FrontDetails.Angle,
                Orientation = this.FrontDetails.Orientation
            };
            info.BackDetails = this.BackDetails == null ? null : new ImageDetails {
                Angle = this.BackDetails.Angle,
                Orientation = this.BackDetails.Orientation
            };
            return info;
        }
    }
}
