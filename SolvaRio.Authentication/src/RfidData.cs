/*
 * Holds what was read from a document's RFID data: raw data, identity fields such as names,
 * document number and dates as strings, up to three lines with their count, free-form properties,
 * errors, named binary files and optional fingerprint data. The nested FingerPrintData describes
 * the fingerprint record and lists one FingerImage per image.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolvaRio.Authentication {
    public class RfidData {
        public string RfidRawData { get; set; }
        public string CodelineAuthenticationResult { get; set; }
        public string OptionalData2 { get; set; }
        public string OptionalData1 { get; set; }
        public string Sex { get; set; }
        public string DocNumber { get; set; }
        public string Nationality { get; set; }
        public string IssuingState { get; set; }
        public string ExpiryDate { get; set; }
        public string DateOfBirth { get; set; }
        public string Forenames { get; set; }
        public string SecondName { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public string DocType { get; set; }
        public string DocId { get; set; }
        public string Line3 { get; set; }
        public string Line2 { get; set; }
        public string Line1 { get; set; }
        public int LineCount { get; set; }
        public bool ExpiredDocumentFlag { get; set; }
        public int ImageSource { get; set; }
        /// <summary>
        /// Properties and Files are get-only and created with the object, so callers add entries
        /// rather than replace the dictionaries.
        /// </summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Errors is a public field that starts empty; unlike Properties and Files, it can be
        /// replaced.
        /// </summary>
        public List<string> Errors = new List<string>();
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        public FingerPrintData FIRData { get; set; }
        /// <summary>
        /// Holds fingerprint record metadata as public fields, with the per-image entries in
        /// FingerImages.
        /// </summary>
        public class FingerPrintData {
            public int FIRRecordLength;
            public int FIRNumFingers;
            public int FIRScaleUnits;
            public int FIRScanResHoriz;
            public int FIRScanResVert;
            public int FIRImageResHoriz;
            public int FIRImageResVert;
            public int PixelDepth;
            public string FIRImgCompresion;
            public List<FingerImage> FingerImages = new List<FingerImage>();
            /// <summary>
            /// JsonIgnore keeps these fingerprint file bytes out of Newtonsoft JSON. The
            /// FingerImages metadata and the outer RfidData.Files are still written.
            /// </summary>
            [JsonIgnore]
            public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Describes one fingerprint image by position, file name, view, quality, impression type,
        /// pixel size and buffer size.
        /// </summary>
        public class FingerImage {
            public int DataAndHeaderLength;
            public string FingerPosition;
            public string FileName;
            public byte NumberOfViews;
            public byte ViewNumber;
            public byte ImageQuality;
            public byte ImpressionType;
            public int HorizNumPixels;
            public int VertNumPixels;
            public int DataBufferSize;
        }

    }
}
