/*
 * Holds one detected face (its score, a box stored as fractions of the image size, and named
 * landmark points) and turns it into an upright crop of a bitmap. The constructor compares the
 * nose with both eyes once and flags a face whose nose lies left or right of both eyes. Crop uses
 * those flags only when Degree90RotationTimes is zero or less; a positive count instead rotates
 * the whole source first. Intersection over union compares two boxes in whatever units they share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace SolvaRio.Faces.Detection
{
    public class Face
    {
        /// <summary>
        /// The landmark dictionary must hold the left eye, right eye and nose, or the indexer
        /// throws KeyNotFoundException; the dictionary is stored by reference.
        /// </summary>
        public Face(float score, Vector4 box, Dictionary<FaceKeyId, Vector2> landmark)
        {
            Score = score;
            Box = box;
            Landmarks = landmark;
            var le = Landmarks[FaceKeyId.kLeftEye];
            var re = Landmarks[FaceKeyId.kRightEye];
            var n = Landmarks[FaceKeyId.kNose];
            // With x growing rightwards, a nose at x = 40 with eyes at 60 and 80 sets
            // Is90AngleRight; a nose between the eyes sets neither flag.
            Is90AngleRight = n.X < le.X && n.X < re.X;
            Is90AngleLeft = n.X > le.X && n.X > re.X;
        }

        public bool Is90AngleLeft { get; }

        public bool Is90AngleRight { get; }

        public float Score { get; }

        public Vector4 Box { get; private set; }

        public Dictionary<FaceKeyId, Vector2> Landmarks { get; }

        /// <summary>
        /// Settable from outside; when positive, Crop rotates the whole image by 90 degrees times
        /// this count before cutting the box, and ignores both angle flags.
        /// </summary>
        public int Degree90RotationTimes { get; set; } = 0;

        public enum FaceKeyId
        {
            kRightEye,
            kLeftEye,
            kNose,
            kMouth,
            kRightEar,
            kLeftEar
        }

        /// <summary>
        /// Boxes are read as (left, top, right, bottom). Boxes (0,0,2,2) and (1,1,3,3) overlap in a
        /// 1×1 square, giving 1 / (4 + 4 - 1) ≈ 0.143. Disjoint boxes give 0, and two zero-area
        /// boxes give 0/0, which is NaN.
        /// </summary>
        public float CalcIntersectionOverUnion(Face other)
        {
            var areaA = (Box.Z - Box.X) * (Box.W - Box.Y);
            var areaB = (other.Box.Z - other.Box.X) * (other.Box.W - other.Box.Y);

            var xA = Math.Max(Box.X, other.Box.X);
            var yA = Math.Max(Box.Y, other.Box.Y);
            var xB = Math.Min(Box.Z, other.Box.Z);
            var yB = Math.Min(Box.W, other.Box.W);

            var intersection = Math.Max(0, xB - xA) * Math.Max(0, yB - yA);

            return intersection / (areaA + areaB - intersection);
        }

        public Bitmap Crop(Bitmap image)
        {
            if (Degree90RotationTimes > 0)
            {
                // The rotated copy is disposed when this branch returns, after Crop has already
                // drawn its pixels into a new bitmap.
                using var img = Helpers.RotateImage(image, 90 * Degree90RotationTimes);
                // The box is scaled by the rotated image's size, so it must already be expressed
                // relative to that rotated frame.
                var v = calcBoxYXSizeBitmap(img, out var w, out var h);
                return Helpers.Crop(img, (int)v.X, (int)v.Y, (int)w, (int)h);
            }
            
            // Without a rotation count, the box is cut from the unrotated image first and only the
            // small crop is turned.
            if (Is90AngleRight)
            {
                var v = calcBoxYXSizeBitmap(image, out var w, out var h);
                using var c = Helpers.Crop(image, (int)v.X, (int)v.Y, (int)w, (int)h);
                // A face lying to the right is turned back a quarter turn counter-clockwise (270 degrees);
                // one lying to the left a quarter turn clockwise (90 degrees).
                return Helpers.RotateImage(c, 270f);

            }

            if (Is90AngleLeft)
            {
                var v = calcBoxYXSizeBitmap(image, out var w, out var h);
                using var c = Helpers.Crop(image, (int)v.X, (int)v.Y, (int)w, (int)h);
                return Helpers.RotateImage(c, 90f);
            }
            else
            {
                var v = calcBoxYXSizeBitmap(image, out var w, out var h);
                return Helpers.Crop(image, (int)v.X, (int)v.Y, (int)w, (int)h);
            }
        }


        /// <summary>
        /// The element-wise product turns fractions into pixels: box (0.25, 0.1, 0.75, 0.6) on a
        /// 400×200 image gives (100, 20, 300, 120), width 200 and height 100. Callers truncate
        /// these values to int.
        /// </summary>
        private Vector4 calcBoxYXSizeBitmap(Bitmap image, out float w, out float h)
        {
            var boxRectPixel = Box *
                               new Vector4(image.Width, image.Height, image.Width, image.Height);
            w = boxRectPixel.Z - boxRectPixel.X;
            h = boxRectPixel.W - boxRectPixel.Y;
            return boxRectPixel;
        }
    }
}
