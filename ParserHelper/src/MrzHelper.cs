namespace ParserHelper
{
    /// <summary>
    /// Reads single facts out of a machine-readable zone held by a reader result: the document
    /// code and the optional number. Accepts the whole MRZ (lines separated by CR/LF, or one
    /// run of 90, 72 or 88 characters) or only its first line.
    /// </summary>
    public class MrzHelper
    {
        private MrzFields fields = new MrzFields(new string[0]);

        /// <summary>
        /// A helper without an MRZ; set Mrz before asking it anything (until then it answers
        /// with empty strings).
        /// </summary>
        public MrzHelper()
        {
        }

        /// <summary>
        /// A helper for the given MRZ text: the first line alone, or all lines.
        /// </summary>
        public MrzHelper(string mrz)
        {
            Mrz = mrz;
        }

        /// <summary>
        /// The MRZ text; setting it replaces the zone the helper reads. Null counts as empty.
        /// </summary>
        public string Mrz
        {
            get { return string.Join("\n", fields.Lines); }
            set { fields = new MrzFields(MrzFields.SplitLines(value)); }
        }

        /// <summary>
        /// The document code: the first two characters of the first line without fillers
        /// ("P&lt;" gives "P", "ID" gives "ID"); empty without an MRZ.
        /// </summary>
        public string GetCode()
        {
            return fields.Code;
        }

        /// <summary>
        /// The optional number, i.e. the optional data printed after the document number: on a
        /// TD1 card the optional data of line 1 (after the overflow of a long document number),
        /// or that of line 2 when line 1's is empty; on TD2/TD3 documents and visas the optional
        /// data of line 2 (the personal number of a passport). Fillers become spaces and the
        /// result is trimmed; empty when the MRZ holds none or the line is missing. A 30-character
        /// first line whose document number fails its check digit is not taken for a TD1 line 1
        /// (a reader may hand over another line), so its optional data is not used.
        /// </summary>
        public string GetOptionalBNumber()
        {
            bool line1Trusted = fields.Width > 30 || fields.NumberCheck == MrzFields.CheckDigit(fields.Number).ToString();
            return (line1Trusted ? MrzParser.Clean(fields.OptionalData) : null) ?? MrzParser.Clean(fields.OptionalData2) ?? string.Empty;
        }

        /// <summary>
        /// The document type named by an MRZ document code (ICAO 9303: P passport, V visa, I and
        /// A identity documents, AC crew member certificate, C residence documents; D, used by
        /// ISO/IEC 18013 driving licences, driver's license). Names are upper case; an unknown,
        /// null or empty code gives an empty string.
        /// </summary>
        public static string GetDocTypeByCode(string code)
        {
            string c = (code ?? string.Empty).Replace("<", string.Empty).Trim().ToUpperInvariant();
            if (c == "AC")
            {
                return "CREW MEMBER CERTIFICATE";
            }
            switch (c.Length > 0 ? c[0] : ' ')
            {
                case 'P':
                    return "PASSPORT";
                case 'V':
                    return "VISA";
                case 'I':
                case 'A':
                    return "IDENTITY CARD";
                case 'C':
                    return "RESIDENCE PERMIT";
                case 'D':
                    return "DRIVER'S LICENSE";
                default:
                    return string.Empty;
            }
        }
    }
}
