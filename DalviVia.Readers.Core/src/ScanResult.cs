/*
 * Holds the processed result of one scan: barcode and MRZ text, per-side images as bytes and as
 * RawImage, chip data, and the reader that produced it. The constructor seeds Images with all six
 * side keys set to null, which SwapImages needs because it indexes them directly.
 * RemoveEmptyImages then drops the keys still null. RawImages starts empty and is swapped key by
 * key only where entries exist.
 */
using System;
using System.Collections.Generic;

namespace DalviVia.Readers.Core
{
    public class ScanResult
    {
        /// <summary>
        /// A new Guid per instance, fixed for the life of the object.
        /// </summary>
        public Guid ScanId { get; }

        /// <summary>
        /// True when Pdf417 is neither null nor empty.
        /// </summary>
        public bool IsPdf417
        {
            get { return !string.IsNullOrEmpty(Pdf417); }
        }

        public bool IsOcrResult { get; set; }
        public bool IsMrzResult { get; set; }
        public string Pdf417 { get; set; }
        public string Barcode128 { get; set; }
        public string Mrz { get; set; }
        public Dictionary<ImagesType, byte[]> Images { get; } = new Dictionary<ImagesType, byte[]>();
        public Dictionary<ImagesType, RawImage> RawImages { get; set; } = new Dictionary<ImagesType, RawImage>();
        public object PageReaderResult { get; set; }
        public object RawData { get; set; }
        public string ReaderSerialNumber { get; set; }
        /// <summary>
        /// Fixed by the constructor, since the setter is private.
        /// </summary>
        public ReaderType ReaderType { get; private set; }
        public RfidData RfidData { get; set; }
        public bool RfidDetected { get; set; }

        public ScanResult(ReaderType readerType)
        {
            ScanId = Guid.NewGuid();
            // Seeding runs in the constructor, so every side key exists before any caller touches
            // Images.
            InitImages();
            ReaderType = readerType;
        }

        private void InitImages()
        {
            Images.Add(ImagesType.Normal, null);
            Images.Add(ImagesType.NormalBack, null);
            Images.Add(ImagesType.Uv, null);
            Images.Add(ImagesType.UvBack, null);
            Images.Add(ImagesType.Ir, null);
            Images.Add(ImagesType.IrBack, null);
        }

        /// <summary>
        /// Swaps front and back for each light. Images is indexed directly, so this throws if
        /// RemoveEmptyImages already removed a key. In RawImages, when only the front is present,
        /// it moves to the back key and the front key is removed. When only the back is present,
        /// it moves to the front key and the back key is removed.
        /// </summary>
        public void SwapImages()
        {
            ImagesType secondSide;
            foreach (ImagesType key in new[] { ImagesType.Uv, ImagesType.Ir, ImagesType.Normal }) {
                secondSide = ImageTypeCorresponding.GetOtherSideType(key);
                // A plain three-step exchange, so a null side simply moves to the other side.
                byte[] buf = Images[key];
                Images[key] = Images[secondSide];
                Images[secondSide] = buf;

                // RawImages may lack either key, so each case is checked. When both are present,
                // the values trade fully, as Uv and UvBack do.
                if (RawImages.ContainsKey(key)) {
                    var backup = RawImages[key];
                    if (RawImages.ContainsKey(secondSide)) {
                        RawImages[key] = RawImages[secondSide];
                    } else {
                        RawImages.Remove(key);
                    }
                    RawImages[secondSide] = backup;
                } else if (RawImages.ContainsKey(secondSide)) {
                    RawImages[key] = RawImages[secondSide];
                    RawImages.Remove(secondSide);
                }
            }
        }

        public void RemoveEmptyImages()
        {
            // Call this after SwapImages, which indexes all six keys directly.
            RemoveImageIfEmpty(ImagesType.Uv);
            RemoveImageIfEmpty(ImagesType.UvBack);
            RemoveImageIfEmpty(ImagesType.Ir);
            RemoveImageIfEmpty(ImagesType.IrBack);
            RemoveImageIfEmpty(ImagesType.Normal);
            RemoveImageIfEmpty(ImagesType.NormalBack);
        }

        private void RemoveImageIfEmpty(ImagesType key)
        {
            // The ContainsKey check makes repeated calls harmless.
            if (Images.ContainsKey(key) && Images[key] == null) {
                Images.Remove(key);
            }
        }
    }
}
