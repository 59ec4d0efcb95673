/*
 * Holds data read from a document's chip: the machine-readable zone fields as strings, free-form
 * Properties and Errors, and raw Files keyed by name. The nested FingerPrintData and FingerImage
 * types describe a fingerprint record and its images. JsonIgnore keeps the byte arrays in both
 * Files dictionaries out of System.Text.Json output, so serialization carries text and numbers
 * without binary content.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DalviVia.DocumentCollector.ScanData
{
    class RfidData
    {
        /// <summary>
        /// Properties and Files are get-only and created with the object, so they are never null;
        /// callers add to them rather than replace them.
        /// </summary>
        public Dictionary<string, string> Properties
        {
            get;
        } = new Dictionary<string, string>();

        /// <summary>
        /// Errors and the fingerprint members are public fields, which System.Text.Json writes only
        /// when field serialization is turned on.
        /// </summary>
        public List<string> Errors = new List<string>();

        [JsonIgnore]
        public Dictionary<string, byte[]> Files
        {
            get;
        } = new Dictionary<string, byte[]>();

        public string RfidRawData { get; set; }
        public string CodelineValidationResult { get; set; }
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
        /// Null unless fingerprint data is assigned.
        /// </summary>
        public FingerPrintData FIRData { get; set; }

        public class FingerPrintData
        {
            [JsonIgnore]
            public Dictionary<string, byte[]> Files
            {
                get;
            } = new Dictionary<string, byte[]>();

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
        }

        public class FingerImage
        {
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
