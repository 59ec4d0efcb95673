using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Xml;
using DalviVia.RegulaModule;
using READERDEMO;
using SELVARIA.Shared;
using Xunit;
using PageReaderSettings = DalviVia.PageReader.AssemblySettings;

namespace WizzForms.Tests.RegulaModule
{
    /// <summary>
    /// The document reader's result parser (DalviVia.RegulaModule's RegulaCardReaderResult). Under Mono only the
    /// parser loads: RegulaCardReader cannot be made (its Initialize creates the scan processor,
    /// which holds a WPF window), so the reader's creation by CardReaderFactory, its scans and its
    /// OCR of other readers' images only compile here; and Parse() first shows a WPF notification,
    /// so the field mapping it rests on (FillCard) is run directly.
    /// </summary>
    public class RegulaModuleTests
    {
        private const int Unlocalised = 0;

        [Fact]
        public void AScannedDocumentsFieldResultBecomesTheCardItDescribes()
        {
            var fields = new[]
            {
                Field(eVisualFieldType.FT_LASTNAME, "ERIKSSON", "ERIKSSON"),
                Field(eVisualFieldType.FT_GIVENNAMES, null, "ANNA^MARIA"),
                Field(eVisualFieldType.FT_SEX, "F"),
                Field(eVisualFieldType.FT_DATEOFBIRTH, "1974-08-12"),
                Field(eVisualFieldType.FT_DATEOFEXPIRY, null, "20120415"),
                Field(eVisualFieldType.FT_DATEOFISSUE, "2002/04/15"),
                Field(eVisualFieldType.FT_DOCUMENT_NUMBER, "L898902C3"),
                Field(eVisualFieldType.FT_NATIONALITY_COUNTRY, "UTOPIA"),
                Field(eVisualFieldType.FT_ISSUING_STATE, "UTO"),
                Field(eVisualFieldType.FT_NATIONALITY, "UTO"),
                Field(eVisualFieldType.FT_ISSUING_AUTHORITY, "PASSPORT OFFICE"),
                Field(eVisualFieldType.FT_ISSUING_COUNTRY, "UTOPIA"),
                Field(eVisualFieldType.FT_DOCUMENT_CODE, "P"),
                Field(eVisualFieldType.FT_Place_Of_Birth, "ZENITH"),
                Field(eVisualFieldType.FT_Document_Class_Code, "ZE"),
                Field(eVisualFieldType.FT_ZipCode, "12345"),
                Field(eVisualFieldType.FT_Address, "1 MAIN ST"),
                Field(eVisualFieldType.FT_Personal_Number_From_Barcode, "ZE184226B"),
                Field(eVisualFieldType.FT_Category, "B"),
                Field(eVisualFieldType.FT_OCR_TEXTS, "PASSPORT UTOPIA ERIKSSON")
            };
            var result = new RegulaCardReaderResult(Results(fields));

            // Parse starts with the WPF notification "WF has processed the document".
            Assert.Contains("PresentationFramework", Record.Exception(() => result.Parse()).Message);

            Card card = Fill(fields);
            Assert.Equal(new[] { "ANNA", "MARIA", "ERIKSSON", "F", "L898902C3" }, new[] { card.FirstName, card.MiddleName, card.LastName, card.Gender, card.Number });
            Assert.Equal(new DateTime?[] { new DateTime(1974, 8, 12), new DateTime(2012, 4, 15), new DateTime(2002, 4, 15) }, new[] { card.Birthdate, card.ExpirationDate, card.IssueDate });
            Assert.Equal(new[] { "UTOPIA", "UTO", "UTO", "UTO" }, new[] { card.Country, card.mrzNationalityCountry, card.mrzNationality, card.RaceEthnicity });
            Assert.Equal(new[] { "PASSPORT OFFICE", "UTOPIA", "P", "PASSPORT" }, new[] { card.IssuedBy, card.IssuedByCountryName, card.DocTypeCode, card.DocType });
            Assert.Equal(new[] { "ZENITH", "ZE", "12345", "1 MAIN ST", "1 MAIN ST", "ZE184226B", "B" },
                new[] { card.City, card.JurisdictionCodeAbbr, card.PostalCode, card.Address, card.AddressLine1, card.NumberEU, card.ClassOfDriversLicense });
        }

        [Fact]
        public void NamesNumbersRaceAndDocumentTypeFallBackInOrder()
        {
            // The middle name: given-name split first, then the middle-name field, then the
            // father's, then the mother's name.
            Assert.Equal("MARIA LUISA", Fill(Field(eVisualFieldType.FT_GIVENNAMES, "ANNA MARIA LUISA"), Field(eVisualFieldType.FT_MIDDLENAME, "X")).MiddleName);
            Assert.Equal("X", Fill(Field(eVisualFieldType.FT_GIVENNAMES, "ANNA"), Field(eVisualFieldType.FT_MIDDLENAME, "X"), Field(eVisualFieldType.FT_FATHERS_NAME, "Y")).MiddleName);
            Assert.Equal("Y", Fill(Field(eVisualFieldType.FT_FATHERS_NAME, "Y"), Field(eVisualFieldType.FT_MOTHERS_NAME, "Z")).MiddleName);
            Assert.Equal("Z", Fill(Field(eVisualFieldType.FT_MOTHERS_NAME, "Z")).MiddleName);

            // Without first and last names the full name is split; one word is the last name.
            Card full = Fill(Field(eVisualFieldType.FT_FULLNAME, "JOHN PAUL SMITH"));
            Assert.Equal(new[] { "JOHN", "PAUL", "SMITH" }, new[] { full.FirstName, full.MiddleName, full.LastName });
            Assert.Equal(new[] { "", "SMITH" }, new[] { Fill(Field(eVisualFieldType.FT_FULLNAME, "SMITH")).FirstName, Fill(Field(eVisualFieldType.FT_FULLNAME, "SMITH")).LastName });
            Assert.Equal("DOE", Fill(Field(eVisualFieldType.FT_FULLNAME, "JOHN SMITH"), Field(eVisualFieldType.FT_LASTNAME, "DOE")).LastName);

            // The personal number stands in for a missing document number, which wins when read.
            Card personal = Fill(Field(eVisualFieldType.FT_PERSONAL_NUMBER, "8001014444"));
            Assert.Equal(new[] { "8001014444", "8001014444" }, new[] { personal.Number, personal.mrzPersonalNumber });
            Assert.Equal("D123", Fill(Field(eVisualFieldType.FT_PERSONAL_NUMBER, "8001014444"), Field(eVisualFieldType.FT_DOCUMENT_NUMBER, "D123")).Number);
            Assert.Equal("D123", Fill(Field(eVisualFieldType.FT_DOCUMENT_NUMBER, "D123"), Field(eVisualFieldType.FT_PERSONAL_NUMBER, "8001014444")).Number);

            // The race: the nationality in words, else the issuing state, else the nationality code.
            Assert.Equal("SWEDISH", Fill(Field(eVisualFieldType.FT_Nationality, "SWEDISH"), Field(eVisualFieldType.FT_ISSUING_STATE, "SWE")).RaceEthnicity);
            Assert.Equal("SWE", Fill(Field(eVisualFieldType.FT_Nationality, ""), Field(eVisualFieldType.FT_ISSUING_STATE, "SWE"), Field(eVisualFieldType.FT_NATIONALITY, "NOR")).RaceEthnicity);
            Assert.Equal("NOR", Fill(Field(eVisualFieldType.FT_NATIONALITY, "NOR")).RaceEthnicity);

            // The visual zone's text wins over the machine-readable zone's.
            Assert.Equal("ÅSA", Fill(Field(eVisualFieldType.FT_LASTNAME, "ÅSA", "ASA")).LastName);

            // Without a document code or name, both come from the machine-readable zone read as
            // the third line, and so does the optional number.
            Card id = Fill(Field(eVisualFieldType.FT_MRZ_LINE3, "I<UTOD231458907ABC<<<<<<<<<<<<"));
            Assert.Equal(new[] { "I", "IDENTITY CARD", "ABC" }, new[] { id.DocTypeCode, id.DocType, id.MrzOptionalNumber });
            Assert.Equal("RESIDENCE", Fill(Field(eVisualFieldType.FT_DOCUMENT_NAME, "RESIDENCE"), Field(eVisualFieldType.FT_DOCUMENT_CODE, "I")).DocType);
        }

        [Fact]
        public void LocalisedFieldsOverwriteOnlyWhileNationalSymbolsAreOn()
        {
            var fields = new[]
            {
                Field(eVisualFieldType.FT_LASTNAME, "IVANOVA"),
                Field(eVisualFieldType.FT_LASTNAME, "ИВАНОВА", lcid: 1049),
                Field(eVisualFieldType.FT_GIVENNAMES, "ANNA", lcid: 0),
                Field(eVisualFieldType.FT_GIVENNAMES, "", lcid: 1049),
                Field(eVisualFieldType.FT_NATIONALITY_COUNTRY, "RUSSIA"),
                Field(eVisualFieldType.FT_NATIONALITY_COUNTRY, "РОССИЯ", lcid: 1049),
                Field(eVisualFieldType.FT_NATIONALITY_COUNTRY, "RUSSIA", lcid: 1033),
                Field(eVisualFieldType.FT_Address, "MOSCOW"),
                Field(eVisualFieldType.FT_Address, "МОСКВА", lcid: 1049),
                Field(eVisualFieldType.FT_ISSUING_CITY_NAME, "МОСКВА", lcid: 1049),
                Field(eVisualFieldType.FT_ISSUING_CITY_CODE, "770-001", lcid: 1049)
            };
            bool saved = PageReaderSettings.Default.EnableNationalSymbols;
            try
            {
                PageReaderSettings.Default.EnableNationalSymbols = false;
                Card plain = Fill(fields);
                Assert.Equal(new[] { "IVANOVA", "ANNA", "MOSCOW", "" }, new[] { plain.LastName, plain.FirstName, plain.Address, plain.IssuedByDepartment });

                PageReaderSettings.Default.EnableNationalSymbols = true;
                Card local = Fill(fields);
                // An empty localised value leaves the first; a country in Latin letters is no
                // place of birth; only the first pass copies the address to its first line.
                Assert.Equal(new[] { "ИВАНОВА", "ANNA", "RUSSIA", "РОССИЯ" }, new[] { local.LastName, local.FirstName, local.Country, local.PlaceOfBirth });
                Assert.Equal(new[] { "МОСКВА", "MOSCOW", "МОСКВА", "770-001" }, new[] { local.Address, local.AddressLine1, local.IssuedByDepartment, local.IssuedByDepartmentCode });
            }
            finally
            {
                PageReaderSettings.Default.EnableNationalSymbols = saved;
            }
        }

        [Fact]
        public void MalformedResultsFailAndUnreadableDatesStayEmpty()
        {
            Assert.IsType<NullReferenceException>(FillError(Document("<Document_Field_Analysis_Info><LCID>0</LCID><Field_Visual>X</Field_Visual></Document_Field_Analysis_Info>")));
            Assert.IsType<FormatException>(FillError(Document("<Document_Field_Analysis_Info><Type>surname</Type><LCID>0</LCID></Document_Field_Analysis_Info>")));
            Assert.IsType<NullReferenceException>(FillError(Document("<Document_Field_Analysis_Info><Type>1</Type><Field_Visual>X</Field_Visual></Document_Field_Analysis_Info>")));
            // No result document was stored for the reader's field result.
            Assert.IsType<NullReferenceException>(FillError(null));

            Card card = Fill(Field(eVisualFieldType.FT_DATEOFBIRTH, "early spring"), Field(eVisualFieldType.FT_DATEOFEXPIRY, "2031/02/28"), Field(eVisualFieldType.FT_DATEOFISSUE, null, null));
            Assert.Equal(new DateTime?[] { null, new DateTime(2031, 2, 28), null }, new[] { card.Birthdate, card.ExpirationDate, card.IssueDate });
            // A field with no text in either zone leaves the card as it was.
            Assert.True(Card.IsEqual(Card.NewNullSafeCard(), Fill(Field(eVisualFieldType.FT_LASTNAME, null, null), Field(eVisualFieldType.FT_Category, ""))));
        }

        private static string Field(eVisualFieldType type, string visual, string mrz = null, int lcid = Unlocalised)
        {
            return "<Document_Field_Analysis_Info><Type>" + (int)type + "</Type><LCID>" + lcid + "</LCID>"
                + (visual == null ? "" : "<Field_Visual>" + SecurityElement.Escape(visual) + "</Field_Visual>")
                + (mrz == null ? "" : "<Field_MRZ>" + SecurityElement.Escape(mrz) + "</Field_MRZ>") + "</Document_Field_Analysis_Info>";
        }

        private static XmlDocument Document(params string[] fields)
        {
            var document = new XmlDocument();
            document.LoadXml("<Document_Field_Analysis>" + string.Concat(fields) + "</Document_Field_Analysis>");
            return document;
        }

        /// <summary>
        /// The reader's results as RegulaCardReader hands them to the parser.
        /// </summary>
        private static Dictionary<int, XmlDocument> Results(params string[] fields)
        {
            return Results(Document(fields));
        }

        private static Dictionary<int, XmlDocument> Results(XmlDocument document)
        {
            return new Dictionary<int, XmlDocument> { { (int)eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result, document } };
        }

        /// <summary>
        /// The card Parse fills from the results before its checks (FillCard on a null-safe card).
        /// </summary>
        private static Card Fill(params string[] fields)
        {
            Card card = Card.NewNullSafeCard();
            FillCard(new RegulaCardReaderResult(Results(fields)), card);
            return card;
        }

        private static Exception FillError(XmlDocument document)
        {
            return Record.Exception(() => FillCard(new RegulaCardReaderResult(Results(document)), Card.NewNullSafeCard()));
        }

        private static void FillCard(RegulaCardReaderResult result, Card card)
        {
            try
            {
                typeof(RegulaCardReaderResult).GetMethod("FillCard", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(result, new object[] { card });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
