using System;

namespace DalviVia.Readers.Core
{
    /// <summary>
    /// Holds the fields decoded from the machine-readable zone, plus its raw lines. Every property
    /// is a plain setter with no checks, so any string may be null and LineCount is never compared
    /// with Line1 to Line3. The two dates are nullable, so a date that could not be read stays
    /// null. This type travels inside ScanRawResult as JSON with the default property names, so
    /// renaming a property changes what the other process receives.
    /// </summary>
    public class MrzData
    {
        /// <summary>
        /// The document holder number (the primary means of document holder identification)
        /// </summary>
        public string DocId { get; set; }

        /// <summary>
        /// The document number - this is the official identifier of the document
        /// </summary>
        public string DocNumber { get; set; }

        /// <summary>
        /// The national ID number of the document holder
        /// </summary>
        public string PersonNumber { get; set; }

        /// <summary>
        /// A string denoting the type of document as a human readable string
        /// </summary>
        public string DocType { get; set; }

        /// <summary>
        /// A string denoting the type of document ("P", "I" etc)
        /// </summary>
        public string DocTypeCode { get; set; }

        /// <summary>
        /// The date the document expires
        /// </summary>
        public DateTime? ExpiryDate { get; set; }

        /// <summary>
        /// Document issuing country as 3 letter ISO 3166-1 alpha-3 country code
        /// </summary>
        public string IssuingState { get; set; }

        /// <summary>
        /// Nationality 3 letter ISO 3166-1 alpha-3 country code
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Document issuing country (human readable)
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// The first name of the document holder 
        /// </summary>
        public string Forename { get; set; }

        /// <summary>
        /// the complete first name of the document holder 
        /// </summary>
        public string Forenames { get; set; }

        /// <summary>
        /// The middle name of the document holder 
        /// </summary>
        public string SecondName { get; set; }

        /// <summary>
        /// the surename of the document holder 
        /// </summary>
        public string Surname { get; set; }

        /// <summary>
        /// Citizenship 3 letter ISO 3166-1 alpha-3 country code
        /// </summary>
        public string Nationality { get; set; }

        /// <summary>
        /// The document holders date of birth
        /// </summary>
        public DateTime? DateOfBirth { get; set; }

        /// <summary>
        /// The document holders gender "M" = male, "F" = female
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// flag which indicates if MRZ lines were processed as a standalone unit. 
        /// false when mrz is on the rear side of the document, or printed on the same side, but is not together with main printed text
        /// </summary>
        public bool MrzOnRearSide { get; set; }

        /// <summary>
        /// Optional data field 1
        /// </summary>
        public string OptionalData1 { get; set; }

        /// <summary>
        /// Optional data field 2 
        /// </summary>
        public string OptionalData2 { get; set; }

        /// <summary>
        /// The first row of the MRZ if MRZ is consist from 2 or 3 lines. The only row of MRZ if MCZ consists of only 1 line. RAW, unprocessed mrz line 1.
        /// </summary>
        public string Line1 { get; set; }

        /// <summary>
        /// The second line of MRZ (when present)
        /// </summary>
        public string Line2 { get; set; }

        /// <summary>
        /// The third line of MRZ (when present)
        /// </summary>
        public string Line3 { get; set; }

        /// <summary>
        /// The raw values of the MRZ(ie as read off the barcode)
        /// </summary>
        public string RawMrz { get; set; }

        /// <summary>
        /// The number of lines in the MRZ
        /// </summary>
        public int LineCount { get; set; }

        /// <summary>
        /// flag which indicates if internal control characters verification compliant with ICAO9303
        /// </summary>
        public bool ValidCheckSum { get; set; }
    }
}
