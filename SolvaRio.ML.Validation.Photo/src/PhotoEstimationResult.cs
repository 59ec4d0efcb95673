using System;
using System.Runtime.CompilerServices;

namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Photo estimation result
    /// </summary>
    public class PhotoEstimationResult
    {
        /// <summary>
        /// Basic face information
        /// </summary>
        public FaceInfo FaceInfo { get; set; }

        /// <summary>
        /// Gap from the image top to the face top as a share of image height; negative when the
        /// face runs past the edge.
        /// </summary>
        private float GetTopDistance()
        {
            // A missing face or image size gives 0, which is also a valid distance, so check
            // IsSuccess first.
            if (FaceInfo?.Center == null || FaceInfo?.OriginImageInfo == null)
                return 0;

            // Center minus half height is the box top, e.g. center 60 and height 40 give 40.
            float dist = FaceInfo.Center.Y - FaceInfo.Rectangle.Height / 2;
            // Divided by image height, e.g. 40 / 200 gives 0.2.
            return dist / FaceInfo.OriginImageInfo.Height;
        }

        private float GetLeftDistance()
        {
            if (FaceInfo?.Center == null || FaceInfo?.OriginImageInfo == null)
                return 0;

            float dist = FaceInfo.Center.X - FaceInfo.Rectangle.Width / 2;
            return dist / FaceInfo.OriginImageInfo.Width;
        }

        private float GetRightDistance()
        {
            if (FaceInfo?.Center == null || FaceInfo?.OriginImageInfo == null)
                return 0;

            // Width minus the box right edge, e.g. 300 - 150 - 50 gives 100, so 100 / 300 is about
            // 0.33.
            float dist = FaceInfo.OriginImageInfo.Width - FaceInfo.Center.X - FaceInfo.Rectangle.Width / 2;
            return dist / FaceInfo.OriginImageInfo.Width;
        }

        private float GetBottomDistance()
        {
            if (FaceInfo?.Center == null || FaceInfo?.OriginImageInfo == null)
                return 0;

            // Height minus the box bottom edge, so it is measured from the lower border.
            float dist = FaceInfo.OriginImageInfo.Height - FaceInfo.Center.Y - FaceInfo.Rectangle.Height / 2;
            return dist / FaceInfo.OriginImageInfo.Height;
        }
        
        /// <summary>
        /// Top distance relative to image top border in value scale from 0 to 1
        /// </summary>
        public float TopDistanceValue => GetTopDistance();

        /// <summary>
        /// Top distance relative to image top border in percent scale from 0 to 100%
        /// </summary>
        public float TopDistanceValuePercent => GetTopDistance() * 100;

        /// <summary>
        /// Left distance relative to image left border in value scale from 0 to 1
        /// </summary>
        public float LeftDistanceValue => GetLeftDistance();

        /// <summary>
        /// Left distance relative to image left border in percent scale from 0 to 100%
        /// </summary>
        public float LeftDistanceValuePercent => GetLeftDistance() * 100;

        /// <summary>
        /// Right distance relative to image right border in value scale from 0 to 1
        /// </summary>
        public float RightDistanceValue => GetRightDistance();

        /// <summary>
        /// Right distance relative to image right border in percent scale from 0 to 100%
        /// </summary>
        public float RightDistanceValuePercent => GetRightDistance() * 100;

        /// <summary>
        /// Bottom distance relative to image bottom border in value scale from 0 to 1
        /// </summary>
        public float BottomDistanceValue => GetBottomDistance();

        /// <summary>
        /// Bottom distance relative to image bottom border in percent scale from 0 to 100%
        /// </summary>
        public float BottomDistanceValuePercent => GetBottomDistance() * 100;

        /// <summary>
        /// Face box area in square pixels; 0 when there is no face info.
        /// </summary>
        public float FaceSquare
        {
            get
            {
                // Rectangle is a class, so a null check is needed here; on a null FaceInfo the
                // whole expression is null.
                if (FaceInfo?.Rectangle != null)
                    return FaceInfo.Rectangle.Height * FaceInfo.Rectangle.Width;
                return 0;
            }
        }
        /// <summary>
        /// The int product is computed before the float conversion, so very large images can
        /// overflow.
        /// </summary>
        public float ImageSquare => FaceInfo?.OriginImageInfo == null ? 0 : FaceInfo.OriginImageInfo.Height * FaceInfo.OriginImageInfo.Width;
        /// <summary>
        /// A zero image area gives 0 instead of a division by zero, e.g. 10000 / 60000 is about
        /// 0.17.
        /// </summary>
        public float FaceFill => Math.Abs(ImageSquare) < float.Epsilon ? 0 : FaceSquare / ImageSquare;

        /// <summary>
        /// Estimate processing status
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
