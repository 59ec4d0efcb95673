/*
 * Wraps an SDK codeline result in a struct that copies every reading field across unchanged and
 * adds two values of its own. DocTypeCode is taken from the start of the first MRZ line, and
 * PersonNumber is the string the caller passes in. The constructor needs a populated CodelineData,
 * because it reads each member of that argument directly.
 */
namespace DalviVia.Readers.Gemalto.Utils.Mrz
{
    public struct CodelineDataExtension
    {
        public MMM.Readers.CodelineCheckDigitData[] CheckDigitDataList;
        public int CheckDigitDataListCount;
        public MMM.Readers.CheckDigitResult CodelineValidationResult;
        public string Data;
        public MMM.Readers.Date DateOfBirth;
        public string DocId;
        public string DocNumber;
        public string DocType;
        public string DocTypeCode;
        public MMM.Readers.Date ExpiryDate;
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
        public string PersonNumber;

        public CodelineDataExtension(MMM.Readers.CodelineData data, string _PersonalNumber)
        {
            // Arrays are reference types, so this shares the SDK's check-digit array rather than
            // copying it, and changes made through either struct are seen by both.
            CheckDigitDataList = data.CheckDigitDataList;
            CheckDigitDataListCount = data.CheckDigitDataListCount;
            CodelineValidationResult = data.CodelineValidationResult;
            Data = data.Data;
            DateOfBirth = data.DateOfBirth;
            DocId = data.DocId;
            DocNumber = data.DocNumber;
            DocType = data.DocType;
            // Takes the first two characters of line one. For example, "P<UTO..." gives "P<". A
            // null line or a line of fewer than two characters gives null.
            DocTypeCode = data.Line1 != null && data.Line1.Length > 1 ? data.Line1.Substring(0, 2) : null;
            ExpiryDate = data.ExpiryDate;
            Forename = data.Forename;
            Forenames = data.Forenames;
            IssuingState = data.IssuingState;
            Line1 = data.Line1;
            Line2 = data.Line2;
            Line3 = data.Line3;
            LineCount = data.LineCount;
            MrzOnRearSide = data.MrzOnRearSide;
            Nationality = data.Nationality;
            OptionalData1 = data.OptionalData1;
            OptionalData2 = data.OptionalData2;
            SecondName = data.SecondName;
            Sex = data.Sex;
            ShortSex = data.ShortSex;
            Surname = data.Surname;
            // Stored exactly as given, with no trimming or validation.
            PersonNumber = _PersonalNumber;
        }
    }
}
