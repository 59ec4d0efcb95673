using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalviVia.Readers.Core
{
    /// <summary>
    /// Holds data read from the document chip. Unlike MrzData, the dates here are kept as strings,
    /// not DateTime, and are not parsed.
    /// </summary>
    public class RfidData
    {
        /// <summary>
        /// Properties and Files are get-only and start empty, so callers add entries instead of
        /// replacing the dictionaries, and they are never null.
        /// </summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Default JSON serialization writes these byte arrays as base64 strings, which can make
        /// messages large.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        /// <summary>
        /// Errors is a public field, not a property, so callers can replace the whole list as well
        /// as add to it.
        /// </summary>
        public List<string> Errors = new List<string>();

        /// <summary>
        /// DG1 header only => MRZ
        /// </summary>
        public string RfidRawData { get; set; }
        /// <summary>
        /// Confirms the integrity of the passport data
        /// </summary>
        public string CodelineValidationResult { get; set; }

        /// <summary>
        /// Optional data field 2 (present only if there actually is vendor-specific data, i.e. if DG11 is present)
        /// </summary>
        public string OptionalData2 { get; set; }

        /// <summary>
        /// Optional data field 1 (present only if there actually is a PersonalNumber entered, i.e. if DG11 is present)
        /// </summary>
        public string OptionalData1 { get; set; }

        /// <summary>
        /// Document holder gender
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// The document number - this is the official identifier of the document
        /// </summary>
        public string DocNumber { get; set; }

        /// <summary>
        /// Document holder nationality (3 letter ISO 3166-1 alpha-3 country code)
        /// </summary>
        public string Nationality { get; set; }

        /// <summary>
        /// The 3-letter ISO 3166-1 alpha-3 code of the issuing entity
        /// </summary>
        public string IssuingState { get; set; }

        /// <summary>
        /// When the document expires
        /// </summary>
        public string ExpiryDate { get; set; }

        /// <summary>
        /// Document holder date of birth
        /// </summary>
        public string DateOfBirth { get; set; }

        /// <summary>
        /// The document holders full forename(s)
        /// </summary>
        public string Forenames { get; set; }

        /// <summary>
        /// The document holders extended name (if any)
        /// </summary>
        public string SecondName { get; set; }

        /// <summary>
        /// The first name of the document holder
        /// </summary>
        public string Forename { get; set; }

        /// <summary>
        /// The document holders last name (ie family/surname)
        /// </summary>
        public string Surname { get; set; }

        /// <summary>
        /// The DG1 document type (often P, but not always)
        /// </summary>
        public string DocType { get; set; }

        /// <summary>
        /// The document holder id ("PersonalNumber")
        /// </summary>
        public string DocId { get; set; }

        /// <summary>
        /// The (full) MRZ line 3
        /// </summary>
        public string Line3 { get; set; }

        /// <summary>
        /// The (full) MRZ line 2
        /// </summary>
        public string Line2 { get; set; }

        /// <summary>
        /// The (full) MRZ line 1
        /// </summary>
        public string Line1 { get; set; }

        /// <summary>
        /// Number of MRZ lines
        /// </summary>
        public int LineCount { get; set; }

        /// <summary>
        /// Indicates if the document has expired
        /// </summary>
        public bool ExpiredDocumentFlag { get; set; }

        /// <summary>
        /// rfid image source
        /// </summary>
        public int ImageSource { get; set; }

        /// <summary>
        /// Stays null unless a reader assigns it.
        /// </summary>
        public FingerPrintData FIRData { get; set; }

        /// <summary>
        /// Header values of a fingerprint record, with one FingerImages entry per finger picture.
        /// </summary>
        public class FingerPrintData
        {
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
            /// JsonIgnore keeps these bytes out of serialized output. Only the header fields and
            /// FingerImages are written.
            /// </summary>
            [JsonIgnore]
            public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Describes one finger picture inside the record.
        /// </summary>
        public class FingerImage
        {
            public int DataAndHeaderLength;
            public string FingerPosition;
            public string FileName;
            /// <summary>
            /// The four byte fields below hold values from 0 to 255.
            /// </summary>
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
