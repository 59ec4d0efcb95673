namespace READERDEMO
{
    /// <summary>
    /// Kinds of field the reader recognises on a document: the text fields, given as the
    /// &lt;Type&gt; of each Document_Field_Analysis_Info element of the recognition result (DalviVia.RegulaModule
    /// RegulaCardReaderResult), and the graphic fields portrait and signature, asked for by
    /// GetReaderGraphicsBitmapByFieldType with the numbers of eGraphicFieldType (gf_Portrait,
    /// gf_Signature). The type library's numbers of the text fields are not part of this program;
    /// these are its own, and the reader object it talks to (stubs/RegulaReader) uses them.
    /// </summary>
    public enum eVisualFieldType
    {
        /// <summary>
        /// All recognised text of the page, not one field.
        /// </summary>
        FT_OCR_TEXTS = 0,

        /// <summary>
        /// Surname.
        /// </summary>
        FT_LASTNAME = 1,

        /// <summary>
        /// The whole name in one field.
        /// </summary>
        FT_FULLNAME = 2,

        /// <summary>
        /// Given names, separated by spaces.
        /// </summary>
        FT_GIVENNAMES = 3,

        /// <summary>
        /// Father's name (patronymic).
        /// </summary>
        FT_FATHERS_NAME = 4,

        /// <summary>
        /// Mother's name.
        /// </summary>
        FT_MOTHERS_NAME = 5,

        /// <summary>
        /// Middle name.
        /// </summary>
        FT_MIDDLENAME = 6,

        /// <summary>
        /// Sex.
        /// </summary>
        FT_SEX = 7,

        /// <summary>
        /// Date of birth.
        /// </summary>
        FT_DATEOFBIRTH = 8,

        /// <summary>
        /// Country of nationality.
        /// </summary>
        FT_NATIONALITY_COUNTRY = 9,

        /// <summary>
        /// Code of the issuing state.
        /// </summary>
        FT_ISSUING_STATE = 10,

        /// <summary>
        /// Nationality code.
        /// </summary>
        FT_NATIONALITY = 11,

        /// <summary>
        /// Nationality in words; a field of its own besides FT_NATIONALITY.
        /// </summary>
        FT_Nationality = 12,

        /// <summary>
        /// Document number.
        /// </summary>
        FT_DOCUMENT_NUMBER = 13,

        /// <summary>
        /// Personal number.
        /// </summary>
        FT_PERSONAL_NUMBER = 14,

        /// <summary>
        /// Another person number; read but not used.
        /// </summary>
        FT_Person_Number = 15,

        /// <summary>
        /// Third line of the machine-readable zone.
        /// </summary>
        FT_MRZ_LINE3 = 16,

        /// <summary>
        /// Date of expiry.
        /// </summary>
        FT_DATEOFEXPIRY = 17,

        /// <summary>
        /// Issuing authority.
        /// </summary>
        FT_ISSUING_AUTHORITY = 18,

        /// <summary>
        /// Issuing country in words.
        /// </summary>
        FT_ISSUING_COUNTRY = 19,

        /// <summary>
        /// Date of issue.
        /// </summary>
        FT_DATEOFISSUE = 20,

        /// <summary>
        /// Name of the document kind.
        /// </summary>
        FT_DOCUMENT_NAME = 21,

        /// <summary>
        /// Code of the document kind.
        /// </summary>
        FT_DOCUMENT_CODE = 22,

        /// <summary>
        /// Place of birth.
        /// </summary>
        FT_Place_Of_Birth = 23,

        /// <summary>
        /// Class code of the document (e.g. the jurisdiction).
        /// </summary>
        FT_Document_Class_Code = 24,

        /// <summary>
        /// Postal code.
        /// </summary>
        FT_ZipCode = 25,

        /// <summary>
        /// Address.
        /// </summary>
        FT_Address = 26,

        /// <summary>
        /// Personal number read from the barcode.
        /// </summary>
        FT_Personal_Number_From_Barcode = 27,

        /// <summary>
        /// Driving licence categories.
        /// </summary>
        FT_Category = 28,

        /// <summary>
        /// Issuing department (city) name.
        /// </summary>
        FT_ISSUING_CITY_NAME = 29,

        /// <summary>
        /// Issuing department (city) code.
        /// </summary>
        FT_ISSUING_CITY_CODE = 30,

        /// <summary>
        /// Portrait photo (eGraphicFieldType.gf_Portrait).
        /// </summary>
        FT_PORTRAIT = 201,

        /// <summary>
        /// Signature (eGraphicFieldType.gf_Signature).
        /// </summary>
        FT_SIGNATURE = 204
    }
}
