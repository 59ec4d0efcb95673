// Stands in for the page-reader SDK (namespace MMM.Readers): the machine-readable zone as the SDK
// hands it over, decoded by the stand-in itself from the lines of a file (CodelineDecoder.cs).
namespace MMM.Readers
{
    /// <summary>Outcome of a check-digit test.</summary>
    public enum CheckDigitResult
    {
        /// <summary>The zone had no layout whose check digits could be computed.</summary>
        NotChecked = 0,
        Correct = 1,
        Incorrect = 2
    }

    /// <summary>A date of the zone: two-digit year, month and day as printed; all 0 when unreadable.</summary>
    public struct Date
    {
        public int Year;
        public int Month;
        public int Day;
    }

    /// <summary>One check digit of the zone: the field it guards, the digit printed and the one computed.</summary>
    public struct CodelineCheckDigitData
    {
        public string Field;
        public char Printed;
        public char Computed;
        public CheckDigitResult Result;
    }

    /// <summary>The zone: its lines, the fields decoded from them and the check-digit results.</summary>
    public struct CodelineData
    {
        public CodelineCheckDigitData[] CheckDigitDataList;
        public int CheckDigitDataListCount;
        /// <summary>Correct when every check digit is right.</summary>
        public CheckDigitResult CodelineValidationResult;
        /// <summary>The lines joined by '\r'.</summary>
        public string Data;
        public Date DateOfBirth;
        public string DocId;
        public string DocNumber;
        public string DocType;
        public Date ExpiryDate;
        public string Forename;
        public string Forenames;
        public string IssuingState;
        public string Line1;
        public string Line2;
        public string Line3;
        public int LineCount;
        public bool MrzOnRearSide;
        public string Nationality;
        public string OptionalData1;
        public string OptionalData2;
        public string SecondName;
        public string Sex;
        public byte ShortSex;
        public string Surname;
        public bool ExpiredDocumentFlag;
        /// <summary>0 for a zone read from the page, 1 for one read from the chip.</summary>
        public int ImageSource;
    }
}
