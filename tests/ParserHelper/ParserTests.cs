/*
 * Parses made-up AAMVA barcodes, magnetic swipes and MRZ texts with the shared ID parser and
 * checks what ends up in each card. Each test builds its input from the sample constants or from
 * the Barcode and Swipe builders. It parses the input through the Parse helper, which sets the
 * static StrictVerification flag and restores it afterwards. Card then copies the presenter into
 * an AamvaCard. Theory data changes one character of a valid sample to break one check, so the
 * same text is expected to give an error under strict verification and only a warning otherwise.
 */
using System;
using System.Linq;
using ParserHelper;
using Xunit;

namespace WizzForms.Tests.ParserHelper
{
    /// <summary>
    /// The ID parser: AAMVA barcodes, magnetic stripes and ICAO 9303 MRZs, parsed the way
    /// CardIssuingService uses them (Parse, then SmartCopy into an AamvaCard). Sample data is
    /// made up; the MRZs follow the ICAO 9303 "UTOPIA" specimens.
    /// </summary>
    public class ParserTests
    {
        /// <summary>
        /// The first line of a two-line passport MRZ, 44 characters long; tests join it to
        /// PassportLine2 with "\n" or "\r\n".
        /// </summary>
        private const string PassportLine1 = "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<";
        /// <summary>
        /// The second passport line, holding the check digits that the FailedChecks cases change
        /// one at a time.
        /// </summary>
        private const string PassportLine2 = "L898902C36UTO7408122F3404159ZE184226B<<<<<16";
        /// <summary>
        /// A three-line MRZ of 30-character lines joined by "\n", so its first two lines and the
        /// newline between them take 30 + 1 + 30 = 61 characters.
        /// </summary>
        private const string IdCard = "I<UTOD231458907<<<<<<<<<<<<<<<\n7408122F1204159UTO<<<<<<<<<<<6\nERIKSSON<<ANNA<MARIA<<<<<<<<<<";
        /// <summary>
        /// A two-track bank card swipe, each track opened by its start sentinel ('%' or ';') and
        /// closed by '?'.
        /// </summary>
        private const string BankCard = "%B4111111111111111^PUBLIC/JOHN Q.MR^3012101000000000000?;4111111111111111=30121010000000000000?";

        /// <summary>An AAMVA barcode text with one subfile and a header whose offsets are right.</summary>
        private static string Barcode(string version, string jurisdictionVersion, string type, params string[] elements)
        {
            // The subfile body repeats the type before its newline-separated elements and ends
            // with a carriage return.
            string body = type + string.Join("\n", elements) + "\r";
            string header = "@\n\x1e\rANSI 636000" + version + jurisdictionVersion + "01";
            // The subfile designator after the header is type, offset and length, 2 + 4 + 4 = 10
            // characters, so header.Length + 10 is where the body starts. With version "09" and
            // jurisdiction "00" the header is 4 + 5 + 6 + 2 + 2 + 2 = 21 characters, giving offset
            // "0031".
            return header + type + (header.Length + 10).ToString("D4") + body.Length.ToString("D4") + body;
        }

        /// <summary>
        /// The padded DAK value is expected back as "22301-1234", and the DBC, DAY and DAZ codes as
        /// Male, Brown and Black.
        /// </summary>
        private static readonly string Licence = Barcode("09", "00", "DL",
            "DAQT12345678", "DCSPUBLIC", "DACJOHN", "DADQUINCY", "DCAD", "DCBNONE", "DCDNONE", "DBA08312030",
            "DBD08312022", "DBB07151975", "DBC1", "DAYBRO", "DAZBLK", "DAU070 IN", "DAW180", "DAG123 MAIN ST",
            "DAHAPT 4", "DAIALEXANDRIA", "DAJVA", "DAK223011234  ", "DCGUSA");

        /// <summary>
        /// Builds a three-track licence swipe around a given track 2, so that tests can vary the
        /// number, the expiry and the birth date.
        /// </summary>
        private static string Swipe(string track2)
        {
            // Track 3 pads the postal code to 11 characters and the class to 16; AnAamvaSwipe
            // expects the trailing characters back as Male, 5-10, 180, Black and Brown.
            return "%VAALEXANDRIA^PUBLIC$JOHN$QUINCY^123 MAIN ST$APT 4^?;" + track2 + "?%01" + "22301".PadRight(11) + "D".PadRight(16) + "1510180BLKBRO";
        }

        private static ParserResult Parse(string text, bool strict = true)
        {
            // StrictVerification is static, so the previous value is restored in finally;
            // otherwise one test's mode would leak into the tests that run after it.
            bool before = CommonParser.StrictVerification;
            CommonParser.StrictVerification = strict;
            try
            {
                return CommonParser.Parse(text);
            }
            finally
            {
                CommonParser.StrictVerification = before;
            }
        }

        private static AamvaCard Card(ParserResult result)
        {
            return SmartCopy.CopyProperties<AamvaCard>(result.IdentityCardPresenter);
        }

        /// <summary>
        /// Reduces results to their code numbers so that Assert.Contains can look for one expected
        /// code.
        /// </summary>
        private static ValidationCodeNumber[] Errors(ParserResult result)
        {
            return result.ValidationErrors.Select(x => x.ValidationCodeNumber).ToArray();
        }

        private static ValidationCodeNumber[] Warnings(ParserResult result)
        {
            return result.ValidationWarnings.Select(x => x.ValidationCodeNumber).ToArray();
        }

        [Fact]
        public void AnAamvaBarcodeParsesIntoTheCardFields()
        {
            var result = Parse(Licence);
            var card = Card(result);

            Assert.True(result.ValidationCode.IsValid);
            Assert.False(result.ValidationCode.IsWarning);
            Assert.Equal("DL", card.DocumentType);
            Assert.Equal("T12345678", card.LicenseNumber);
            Assert.Equal("636000", card.IIN);
            // Comparing arrays checks several fields in one assertion, and a failure shows every
            // value side by side.
            Assert.Equal(new[] { "JOHN", "QUINCY", "PUBLIC", "JOHN QUINCY PUBLIC" }, new[] { card.FirstName, card.MiddleName, card.LastName, card.FullName });
            Assert.Equal(new[] { "123 MAIN ST", "APT 4", "ALEXANDRIA", "22301-1234" }, new[] { card.Address1, card.Address2, card.City, card.PostalCode });
            Assert.Equal(new[] { "VA", "Virginia", "USA", "USA" }, new[] { card.JurisdictionCode, card.IssuedBy, card.CountryCode, card.Country });
            Assert.Equal(new DateTime(1975, 7, 15), card.Birthdate);
            Assert.Equal(new DateTime(2022, 8, 31), card.IssueDate);
            Assert.Equal(new DateTime(2030, 8, 31), card.ExpirationDate);
            Assert.Equal(new[] { "Male", "Brown", "Black", "070 IN", "180" }, new[] { card.Gender, card.EyeColor, card.HairColor, card.Height, card.WeightLBS });
            Assert.Equal(new[] { "D", "NONE", "NONE" }, new[] { card.ClassificationCode, card.RestrictionCode, card.EndorsementsCode });
            // ParsedFields keeps the raw element codes, while the copied card holds the expanded
            // names checked above.
            Assert.Equal("BRO", result.IdentityCardPresenter.ParsedFields["EyeColor"]);
            Assert.Equal("BLK", result.IdentityCardPresenter.ParsedFields["HairColor"]);
        }

        [Fact]
        public void APassportMrzParsesIntoTheCardFields()
        {
            var result = Parse(PassportLine1 + "\r\n" + PassportLine2);
            var card = Card(result);

            Assert.True(result.ValidationCode.IsValid);
            Assert.False(result.ValidationCode.IsWarning);
            Assert.Equal("P", card.DocumentType);
            Assert.Equal("L898902C3", card.LicenseNumber);
            // For a passport, Country stays the three-letter code, while IssuedBy is expanded to
            // the country's name.
            Assert.Equal(new[] { "UTO", "UTO", "Utopia", "UTO" }, new[] { card.CountryCode, card.Country, card.IssuedBy, card.JurisdictionCode });
            Assert.Equal(new[] { "ANNA", "MARIA", "ERIKSSON", "ANNA MARIA ERIKSSON", "Female" }, new[] { card.FirstName, card.MiddleName, card.LastName, card.FullName, card.Gender });
            Assert.Equal(new DateTime(1974, 8, 12), card.Birthdate);
            Assert.Equal(new DateTime(2034, 4, 15), card.ExpirationDate);
            Assert.Equal("ZE184226B", result.IdentityCardPresenter.ParsedFields["OptionalData"]);
        }

        [Fact]
        public void AnAamvaSwipeParsesIntoTheCardFields()
        {
            // The swipe reader joins the tracks as "%T1?;T2?%T3": the last track has no end sentinel.
            var result = Parse(Swipe("636000123456789=300719750715"));
            var card = Card(result);

            Assert.True(result.ValidationCode.IsValid);
            Assert.Equal("DL", card.DocumentType);
            Assert.Equal(new[] { "123456789", "636000", "VA", "Virginia", "USA" }, new[] { card.LicenseNumber, card.IIN, card.JurisdictionCode, card.IssuedBy, card.CountryCode });
            Assert.Equal(new[] { "JOHN", "QUINCY", "PUBLIC" }, new[] { card.FirstName, card.MiddleName, card.LastName });
            Assert.Equal(new[] { "123 MAIN ST", "APT 4", "ALEXANDRIA", "22301" }, new[] { card.Address1, card.Address2, card.City, card.PostalCode });
            Assert.Equal(new DateTime(1975, 7, 15), card.Birthdate);
            // Track 2 holds 3007 after the '=' separator; because 07 is none of the special months
            // 77, 88 or 99, the expiry is the last day of that month.
            Assert.Equal(new DateTime(2030, 7, 31), card.ExpirationDate);
            Assert.Equal(new[] { "D", "Male", "5-10", "180", "Black", "Brown" }, new[] { card.ClassificationCode, card.Gender, card.Height, card.WeightLBS, card.HairColor, card.EyeColor });
            Assert.Equal("BRO", result.IdentityCardPresenter.ParsedFields["EyeColor"]);
        }

        [Fact]
        public void ABankCardSwipeIsACreditCard()
        {
            var result = Parse(BankCard);
            var card = Card(result);

            Assert.True(result.ValidationCode.IsValid);
            Assert.Equal("CC", card.DocumentType);
            // The IIN is expected to be the first six digits of the card number.
            Assert.Equal(new[] { "4111111111111111", "411111" }, new[] { card.LicenseNumber, card.IIN });
            Assert.Equal(new[] { "JOHN", "Q", "PUBLIC" }, new[] { card.FirstName, card.MiddleName, card.LastName });
            // The track 1 expiry 3012 becomes the last day of December 2030.
            Assert.Equal(new DateTime(2030, 12, 31), card.ExpirationDate);
        }

        [Fact]
        public void TheMrzHelperReadsTheCodeAndOptionalNumberOfAnMrzOrOfItsFirstLine()
        {
            // A TD1 first line with a 13-character document number: its last four characters and
            // check digit run on in the optional data, before the optional number.
            var td1FirstLine = new MrzHelper("I<UTOD23145890<71232<ZE184226B");
            // A single first line goes to the constructor, while the full MRZ is set through the
            // Mrz property below; both are expected to give the same code and optional number.
            Assert.Equal("I", td1FirstLine.GetCode());
            Assert.Equal("ZE184226B", td1FirstLine.GetOptionalBNumber());

            var passport = new MrzHelper();
            passport.Mrz = PassportLine1 + "\n" + PassportLine2;
            Assert.Equal("P", passport.GetCode());
            Assert.Equal("ZE184226B", passport.GetOptionalBNumber());

            // A name line is no first line: its letters are not an optional number.
            Assert.Equal(string.Empty, new MrzHelper("ERIKSSON<<ANNA<MARIAMAGDALENA<").GetOptionalBNumber());
        }

        [Fact]
        public void CodesNameDocumentTypesCountriesAndJurisdictions()
        {
            // A filler or second character does not change the mapping in these cases, and an
            // unknown code gives an empty string instead of throwing.
            Assert.Equal(new[] { "PASSPORT", "IDENTITY CARD", "RESIDENCE PERMIT", "VISA", "" },
                new[] { "P", "ID", "C1", "V<", "Q" }.Select(MrzHelper.GetDocTypeByCode));
            // A filler-padded code, a US state and a Canadian province each resolve to their
            // country's name; an unknown code comes back unchanged, and null gives an empty
            // string.
            Assert.Equal(new[] { "Utopia", "Germany", "United States", "Canada", "ZZZ", "" },
                new[] { "UTO", "D<<", "VA", "ON", "ZZZ", null }.Select(ParserStateCountryHelper.GetNameOfCountry));
            // For USA, a two-letter state at the start of the optional data, followed by a filler,
            // becomes the jurisdiction; other optional data keeps the country. For a non-US
            // country, only its fillers are stripped.
            Assert.Equal("WA", ParserStateCountryHelper.GetJurisdictionCode("USA", "WA<12345<<"));
            Assert.Equal("USA", ParserStateCountryHelper.GetJurisdictionCode("USA", "ZE184226B<<"));
            Assert.Equal("D", ParserStateCountryHelper.GetJurisdictionCode("D<<", "WA<<<"));
        }

        /// <summary>
        /// Each case breaks exactly one rule: a changed check digit, a changed date digit or a
        /// changed optional-data letter no longer matches its check digit. The changed last card
        /// digit breaks the card number's check digit, a renamed DAQ element removes the licence
        /// number, day 32 is not a date, and an extra carriage return breaks the barcode header.
        /// </summary>
        public static TheoryData<string, ValidationCodeNumber> FailedChecks = new TheoryData<string, ValidationCodeNumber>
        {
            { PassportLine1 + "\n" + PassportLine2.Replace("L898902C36", "L898902C35"), ValidationCodeNumber.CheckDigitDocumentNumber },
            { PassportLine1 + "\n" + PassportLine2.Replace("7408122", "7408132"), ValidationCodeNumber.CheckDigitBirthDate },
            { PassportLine1 + "\n" + PassportLine2.Replace("3404159", "3404169"), ValidationCodeNumber.CheckDigitExpirationDate },
            { PassportLine1 + "\n" + PassportLine2.Replace("226B<<<<<16", "226C<<<<<16"), ValidationCodeNumber.CheckDigitOptionalData },
            { PassportLine1 + "\n" + PassportLine2.Replace("<<<<<16", "<<<<<17"), ValidationCodeNumber.CheckDigitComposite },
            { IdCard.Replace("UTO<<<<<<<<<<<6", "UTO<<<<<<<<<<<7"), ValidationCodeNumber.CheckDigitComposite },
            { BankCard.Replace("%B4111111111111111", "%B4111111111111112"), ValidationCodeNumber.CheckDigitCardNumber },
            { Licence.Replace("DAQT12345678\n", "DZZT12345678\n"), ValidationCodeNumber.MissingMandatoryField },
            { Licence.Replace("DBB07151975", "DBB07321975"), ValidationCodeNumber.InvalidDate },
            { Licence.Replace("\rANSI ", "\r\rANSI "), ValidationCodeNumber.HeaderMismatch },
        };

        [Theory]
        [MemberData(nameof(FailedChecks))]
        public void AFailedCheckIsAnErrorInStrictModeAndAWarningOtherwise(string text, ValidationCodeNumber expected)
        {
            var strict = Parse(text, true);
            Assert.False(strict.ValidationCode.IsValid);
            Assert.Contains(expected, Errors(strict));
            // A failed check in strict mode still yields a presenter, so callers can show the
            // fields read.
            Assert.NotNull(strict.IdentityCardPresenter);

            var lenient = Parse(text, false);
            // In lenient mode the same failure leaves the result valid and is reported only as a
            // warning.
            Assert.True(lenient.ValidationCode.IsValid);
            Assert.True(lenient.ValidationCode.IsWarning);
            Assert.Contains(expected, Warnings(lenient));
        }

        [Theory]
        [InlineData("L898902C36UTO6001010F6001010ZE184226B<<<<<18", 1960, 2060)]
        [InlineData("L898902C36UTO1501010F1204159ZE184226B<<<<<18", 2015, 2012)]
        public void TwoDigitYearsPutBirthDatesInThePastAndExpiriesUpTo50YearsAhead(string line2, int birthYear, int expiryYear)
        {
            // Birth 600101 becomes 1960 because a birth date lies in the past, while expiry 600101
            // becomes 2060 as long as that is no more than 50 years ahead; the second case gives
            // 2015 and 2012.
            var card = Card(Parse(PassportLine1 + "\n" + line2));

            Assert.Equal(birthYear, card.Birthdate.Value.Year);
            Assert.Equal(expiryYear, card.ExpirationDate.Value.Year);
        }

        /// <summary>
        /// Version 01 passes an empty jurisdiction version, so its header is two characters
        /// shorter, and the offset that Barcode computes still points at the body.
        /// </summary>
        public static TheoryData<string> HeaderVersions = new TheoryData<string>
        {
            // Version 01: no jurisdiction version, full name in DAA, dates CCYYMMDD, class in DAR.
            Barcode("01", "", "DL", "DAQT12345678", "DAAPUBLIC,JOHN,QUINCY", "DBB19750715", "DBA20300831", "DARD", "DAJVA"),
            // Version 03: family name DCS, given names DCT, dates MMDDCCYY.
            Barcode("03", "00", "DL", "DAQT12345678", "DCSPUBLIC", "DCTJOHN,QUINCY", "DBB07151975", "DBA08312030", "DCAD", "DAJVA"),
            // Version 08: DCS, DAC, DAD; a Canadian document keeps CCYYMMDD.
            Barcode("08", "00", "ID", "DAQT12345678", "DCSPUBLIC", "DACJOHN", "DADQUINCY", "DBB19750715", "DBA20300831", "DCAD", "DAJON", "DCGCAN"),
        };

        [Theory]
        [MemberData(nameof(HeaderVersions))]
        public void AamvaVersionsNameTheirFieldsAndOrderTheirDatesDifferently(string text)
        {
            var result = Parse(text);
            var card = Card(result);

            // All three layouts are expected to agree on every field despite their different
            // element names and date orders.
            Assert.True(result.ValidationCode.IsValid);
            Assert.Equal(new[] { "T12345678", "JOHN", "QUINCY", "PUBLIC", "D" }, new[] { card.LicenseNumber, card.FirstName, card.MiddleName, card.LastName, card.ClassificationCode });
            Assert.Equal(new DateTime(1975, 7, 15), card.Birthdate);
            Assert.Equal(new DateTime(2030, 8, 31), card.ExpirationDate);
        }

        /// <summary>
        /// Cases: a multi-word surname kept whole with extra given names joined as the middle name;
        /// a surname alone leaving first and middle null; a space-separated DAA name; and a DAD of
        /// NONE giving no middle name.
        /// </summary>
        public static TheoryData<string, string, string, string> Names = new TheoryData<string, string, string, string>
        {
            { "P<UTODE<LA<CRUZ<<MARIA<JOSE<ANA<<<<<<<<<<<<<\n" + PassportLine2, "MARIA", "JOSE ANA", "DE LA CRUZ" },
            { "P<UTOERIKSSON<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<\n" + PassportLine2, null, null, "ERIKSSON" },
            { Barcode("01", "", "DL", "DAQT12345678", "DAAJOHN QUINCY PUBLIC"), "JOHN", "QUINCY", "PUBLIC" },
            { Barcode("08", "00", "DL", "DAQT12345678", "DCSPUBLIC", "DACJOHN", "DADNONE"), "JOHN", null, "PUBLIC" },
        };

        [Theory]
        [MemberData(nameof(Names))]
        public void NamesSplitIntoFirstMiddleAndLast(string text, string first, string middle, string last)
        {
            var card = Card(Parse(text, false));

            Assert.Equal(new[] { first, middle, last }, new[] { card.FirstName, card.MiddleName, card.LastName });
        }

        [Fact]
        public void AnExpiredDocumentStaysValidWithoutAWarning()
        {
            // The document expired in 2012, yet expiry is not one of the checks, so no warning is
            // expected.
            var expired = Parse(IdCard);

            Assert.True(expired.ValidationCode.IsValid);
            Assert.Empty(Warnings(expired));
            Assert.Equal(new DateTime(2012, 4, 15), Card(expired).ExpirationDate);
        }

        [Theory]
        [InlineData("3077", null)]
        [InlineData("3088", "2030-03-31")]
        [InlineData("3099", "2030-03-15")]
        public void TrackTwoExpiryMonthsFollowTheAamvaRules(string yymm, string expected)
        {
            // Month 77: never expires; 88: end of the birth month; 99: the birthday; else end of the month.
            var result = Parse(Swipe("636000123456789=" + yymm + "19750315"));

            // With birth date 19750315, month 88 gives 2030-03-31 and month 99 gives 2030-03-15,
            // both in the expiry year 2030. Month 77 leaves ExpirationDate null.
            Assert.True(result.ValidationCode.IsValid);
            Assert.Equal(expected == null ? (DateTime?)null : DateTime.Parse(expected), Card(result).ExpirationDate);
        }

        /// <summary>
        /// Cases: the licence loses its last 40 characters or is cut inside its header; the
        /// passport's second line keeps 30 of its 44 characters; the three-line MRZ keeps only its
        /// first two lines (61 characters); a track 1 ends without its sentinel; the bank card is
        /// cut at 30 characters; blank text is EmptyText, and prose is UnknownFormat.
        /// </summary>
        public static TheoryData<string, ValidationCodeNumber> Unreadable = new TheoryData<string, ValidationCodeNumber>
        {
            { Licence.Substring(0, Licence.Length - 40), ValidationCodeNumber.Truncated },
            { Licence.Substring(0, 20), ValidationCodeNumber.Truncated },
            { PassportLine1 + "\n" + PassportLine2.Substring(0, 30), ValidationCodeNumber.Truncated },
            { IdCard.Substring(0, 61), ValidationCodeNumber.Truncated },
            { "%VAALEXANDRIA^PUBL", ValidationCodeNumber.Truncated },
            { BankCard.Substring(0, 30), ValidationCodeNumber.Truncated },
            { " \r\n", ValidationCodeNumber.EmptyText },
            { "hello, world", ValidationCodeNumber.UnknownFormat },
        };

        [Theory]
        [MemberData(nameof(Unreadable))]
        public void TruncatedOrUnknownTextIsInvalidAndNeverThrows(string text, ValidationCodeNumber expected)
        {
            // Parse is not wrapped here, so an exception would fail the test; each bad input must
            // come back as an invalid result instead.
            var result = Parse(text, false);

            Assert.False(result.ValidationCode.IsValid);
            Assert.Contains(expected, Errors(result));
        }
    }
}
