using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;

namespace SolvaRio.Faces.Detection
{
    /// <summary>
    /// Face detector running a DBFace model with ONNX Runtime. The model is the file
    /// FaceDetectorData/dbface.onnx under the current directory, where the face detector programs
    /// keep their data.
    /// </summary>
    /// <remarks>
    /// The model takes one input of 1x3xHxW floats: the image in B, G, R planes, each byte v given
    /// as (v / 255 - mean) / std, with H and W multiples of 32. It gives four outputs of a quarter
    /// of the input's size: "hm" (1x1: the face-centre heat map, 0..1), "pool" (1x1: hm max-pooled
    /// over 3x3, so that a peak is where both agree), "tlrb" (1x4: the distances, in output cells,
    /// from the centre to the box's left, top, right and bottom) and "landmark" (1x10: five x
    /// offsets then five y offsets, in cells, coded as gated exponents of a quarter of their size;
    /// the points are image-left eye, image-right eye, nose, and the two mouth corners).
    /// </remarks>
    public sealed class DbFaceDetector : IFaceDetector
    {
        /// <summary>
        /// The model file, relative to the current directory.
        /// </summary>
        public static readonly string ModelPath = Path.Combine("FaceDetectorData", "dbface.onnx");

        /// <summary>
        /// Longest side of the image given to the model; the input is scaled to it (keeping the
        /// aspect ratio) and padded right and below to a multiple of InputStride.
        /// </summary>
        private const int InputSize = 640;
        private const int InputStride = 32;
        private const int OutputStride = 4;

        /// <summary>
        /// Heat-map peaks at or below this are no face.
        /// </summary>
        private const float Threshold = 0.4f;

        /// <summary>
        /// Of two faces that overlap more than this (intersection over union), the weaker is dropped.
        /// </summary>
        private const float NmsThreshold = 0.5f;

        private static readonly float[] Mean = { 0.408f, 0.447f, 0.470f };
        private static readonly float[] Std = { 0.289f, 0.274f, 0.278f };

        private readonly InferenceSession session;

        /// <summary>
        /// Loads the model; throws FileNotFoundException when there is none.
        /// </summary>
        public DbFaceDetector()
        {
            string path = Path.Combine(Environment.CurrentDirectory, ModelPath);
            if (!File.Exists(path))
                throw new FileNotFoundException("The face detection model is missing", path);
            session = new InferenceSession(path);
        }

        /// <summary>
        /// All faces of the image, strongest first, with boxes and landmarks as fractions (0..1)
        /// of its width and height.
        /// </summary>
        public IReadOnlyList<Face> Detect(Bitmap image)
        {
            var (bitmap, paddingWidth, paddingHeight) = image.ResizeImageWithPad(InputSize, InputSize, InputStride, false);
            DenseTensor<float> input;
            using (bitmap)
            {
                input = ToTensor(bitmap);
            }
            // Boxes come in pixels of the model's input; the drawn image, without its padding,
            // is the whole original.
            var scale = new Vector2(input.Dimensions[3] - paddingWidth, input.Dimensions[2] - paddingHeight);

            var inputs = new[] { NamedOnnxValue.CreateFromTensor(session.InputMetadata.Keys.First(), input) };
            using var results = session.Run(inputs);
            DenseTensor<float> Output(string name) => results.First(r => r.Name == name).AsTensor<float>().ToDenseTensor();
            DenseTensor<float> hm = Output("hm");
            DenseTensor<float> tlrb = Output("tlrb");
            DenseTensor<float> landmark = Output("landmark");

            DenseTensor<float> peaks = hm.Mask(TensorExtensions.Equals(hm, Output("pool")));
            Span<float> scores = peaks.Buffer.Span;
            var found = new List<int>();
            for (int i = 0; i < scores.Length; i++)
            {
                if (scores[i] > Threshold)
                    found.Add(i);
            }
            Span<int> indices = found.ToArray();
            Span<int> ys = indices.Division(hm.Dimensions[3]).Span;
            Span<int> xs = indices.Modulus(hm.Dimensions[3]).Span;

            var faces = new List<Face>();
            for (int i = 0; i < indices.Length; i++)
            {
                int cx = xs[i], cy = ys[i];
                var (left, top, right, bottom, _) = tlrb.Slice(0, .., cy, cx);
                var box = new Vector4(cx - left, cy - top, cx + right, cy + bottom) * OutputStride
                          / new Vector4(scale, scale.X, scale.Y);
                box = Vector4.Clamp(box, Vector4.Zero, Vector4.One);

                // Five x offsets then five y offsets, decoded as DBFace does: exp(4 · value), gated.
                float[] points = landmark.Slice(0, .., cy, cx).Buffer.Span.Multiply(4f).Exp().ToArray();
                Vector2 Point(int k) => new Vector2(points[k] + cx, points[k + 5] + cy) * OutputStride / scale;
                var landmarks = new Dictionary<Face.FaceKeyId, Vector2>
                {
                    [Face.FaceKeyId.kRightEye] = Point(0),
                    [Face.FaceKeyId.kLeftEye] = Point(1),
                    [Face.FaceKeyId.kNose] = Point(2),
                    [Face.FaceKeyId.kMouth] = (Point(3) + Point(4)) / 2
                };
                faces.Add(new Face(scores[indices[i]], box, landmarks));
            }
            return Suppress(faces);
        }

        /// <summary>
        /// Searches the image and its quarter turns (90, 180 and 270 degrees clockwise); each face
        /// keeps in Degree90RotationTimes the turns of the image it was found in, and its box is a
        /// fraction of that turned image.
        /// </summary>
        public IReadOnlyList<Face> DetectWithRotation(Bitmap image)
        {
            var faces = new List<Face>();
            for (int times = 0; times < 4; times++)
            {
                using var turned = times == 0 ? null : Helpers.RotateImage(image, 90 * times);
                foreach (var face in Detect(turned ?? image))
                {
                    face.Degree90RotationTimes = times;
                    faces.Add(face);
                }
            }
            return faces;
        }

        /// <summary>
        /// The strongest face of the image as it is, or null.
        /// </summary>
        public Face DetectSingle(Bitmap image)
        {
            return GetMaxFace(Detect(image));
        }

        /// <summary>
        /// The strongest face over all four quarter turns; on equal scores the smaller turn wins.
        /// </summary>
        public Face DetectSingleWithRotation(Bitmap image)
        {
            return GetMaxFace(DetectWithRotation(image));
        }

        /// <summary>
        /// The face with the highest score (the first of equals), or null for none.
        /// </summary>
        public Face GetMaxFace(IReadOnlyList<Face> faces)
        {
            Face best = null;
            foreach (var face in faces)
            {
                if (best == null || face.Score > best.Score)
                    best = face;
            }
            return best;
        }

        /// <summary>
        /// Releases the model's ONNX Runtime session.
        /// </summary>
        public void Dispose()
        {
            session.Dispose();
        }

        /// <summary>
        /// Non-maximum suppression: strongest first, each face kept only when it overlaps no kept
        /// face by more than NmsThreshold.
        /// </summary>
        private static IReadOnlyList<Face> Suppress(List<Face> faces)
        {
            var kept = new List<Face>();
            foreach (var face in faces.OrderByDescending(f => f.Score))
            {
                if (kept.All(k => k.CalcIntersectionOverUnion(face) <= NmsThreshold))
                    kept.Add(face);
            }
            return kept;
        }

        /// <summary>
        /// The model input: 1x3xHxW, planes B, G, R, normalised by Mean and Std.
        /// </summary>
        private static DenseTensor<float> ToTensor(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var bytes = new byte[data.Stride * height];
            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
            bitmap.UnlockBits(data);

            var tensor = new DenseTensor<float>(new[] { 1, 3, height, width });
            Span<float> values = tensor.Buffer.Span;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int pixel = y * data.Stride + x * 4;
                    for (int c = 0; c < 3; c++)
                    {
                        values[(c * height + y) * width + x] = (bytes[pixel + c] / 255f - Mean[c]) / Std[c];
                    }
                }
            }
            return tensor;
        }
    }
}
