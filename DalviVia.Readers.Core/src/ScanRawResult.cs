/*
 * Carries one scan's raw output (barcode text, MRZ, chip data and images per side) in a JSON shape
 * where only members marked JsonProperty are serialized. Refresh resets it and seeds RawImages
 * with all six side keys. PrepareImages then optionally exchanges front and back images and drops
 * the sides left null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalviVia.Readers.Core {
    [JsonObject(MemberSerialization.OptIn)]
    public class ScanRawResult {
        [JsonProperty]
        public ReaderType Reader { get; set; }
        [JsonProperty]
        public byte[] RawPDF417 { get; set; }
        [JsonProperty]
        public string Pdf417 { get; set; }
        [JsonProperty]
        public string Barcode128 { get; set; }
        [JsonProperty]
        public MrzData Mrz { get; set; }
        [JsonProperty]
        public Dictionary<ImagesType, RawImage> RawImages { get; set; }
        /// <summary>
        /// Swap and TwoSides lack JsonProperty, so under OptIn they are not serialized. TwoSides is
        /// true when both plain front and back images are present.
        /// </summary>
        public bool Swap { get; set; }
        public bool TwoSides {
            get { return RawImages.ContainsKey(ImagesType.Normal) && RawImages.ContainsKey(ImagesType.NormalBack); }
        }
        [JsonProperty]
        public RfidData RfidData { get; set; }
        [JsonProperty]
        public bool RfidDetected { get; set; }

        /// <summary>
        /// The six side keys. halfTypeCollection holds only the three fronts, each paired with its
        /// back by negation.
        /// </summary>
        readonly ImagesType[] fullTypeCollection;
        readonly ImagesType[] halfTypeCollection;

        public ScanRawResult() {
            fullTypeCollection = new[] {
                ImagesType.Uv, ImagesType.UvBack,
                ImagesType.Ir, ImagesType.IrBack,
                ImagesType.Normal, ImagesType.NormalBack
            };

            halfTypeCollection = new[] {
                ImagesType.Uv, ImagesType.Ir, ImagesType.Normal
            };
            // A capacity of 6 fits the six side keys that Refresh seeds.
            RawImages = new Dictionary<ImagesType, RawImage>(6);
        }

        /// <summary>
        /// Clears the chip data too. It refills RawImages with all six side
        /// keys set to null. PrepareImages indexes every one of those keys, so it throws
        /// KeyNotFoundException unless Refresh ran first.
        /// </summary>
        public void Refresh() {
            RawPDF417 = null;
            Pdf417 = null;
            Barcode128 = null;
            Mrz = null;
            Swap = false;
            RfidData = null;
            RfidDetected = false;
            RawImages.Clear();
            foreach (ImagesType key in fullTypeCollection) {
                RawImages.Add(key, null);
            }
        }

        public void PrepareImages() {
            // Swapping must come first, because it indexes every side key, and those keys exist
            // only before RemoveEmtyImages drops the null ones.
            if (Swap) {
                SwapImages();
            }

            RemoveEmtyImages();
        }

        void RemoveEmtyImages() {
            // Iterates the fixed array, not the dictionary, so removing entries inside the loop is
            // allowed.
            foreach (ImagesType key in fullTypeCollection) {
                if (RawImages[key] == null) {
                    RawImages.Remove(key);
                }
            }
        }

        void SwapImages() {
            ImagesType otherSideKey;
            // Exchanges each front with its back, for example Uv (3) with UvBack (-3). A null side
            // swaps like any other value.
            foreach (ImagesType key in halfTypeCollection) {
                otherSideKey = GetOtherSide(key);
                RawImage backupImage = RawImages[key];
                RawImages[key] = RawImages[otherSideKey];
                RawImages[otherSideKey] = backupImage;
            }
        }

        static ImagesType GetOtherSide(ImagesType side) {
            // Relies on backs being negated fronts: Ir (2) becomes IrBack (-2). It is only called
            // here with the three front types.
            return (ImagesType)((int)side * -1);
        }
    }
}
