using System;
using System.Collections.Generic;
using System.Xml;
using READERDEMO;
using DalviVia.Readers.Core;
using Shared;
using DalviVia.UI.Notifications;
using DalviVia.PageReader;
using AssemblySettings = DalviVia.PageReader.AssemblySettings;
using ParserHelper;
using DalviVia.Utils;
using DalviVia.Configuration.WizzForms;
using SELVARIA.Shared;

namespace DalviVia.RegulaModule
{
    public class RegulaCardReaderResult : SELVARIA.Shared.IcardReaderResult
    {
        /// <summary>
        /// Starts empty in the constructor. SetRawResult is what rebuilds it from data.
        /// </summary>
        private string rawResult;
        public string RawResult { get { return rawResult; } }
        /// <summary>
        /// Keyed by result type as an int. The constructor stores the caller's dictionary
        /// reference, and GetNodes reads only the MRZ/OCR entry.
        /// </summary>
        private Dictionary<int, XmlDocument> data;
        /// <summary>
        /// EnableNationalSymbols decides whether FillCard runs its second pass.
        /// </summary>
        private AssemblySettings _pgCfg = AssemblySettings.Default;
        private MrzHelper mrzHelper;

        public TypeScan Type
        {
            get
            {
                // Not implemented; reading this property throws.
                throw new NotImplementedException();
            }
        }

        public System.Collections.Generic.Dictionary<string, byte[]> GetImages
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public RegulaCardReaderResult(Dictionary<int, XmlDocument> _data)
        {
            this.data = _data;
            rawResult = string.Empty;
        }

        public SELVARIA.Shared.Card Parse()
        {
            // The notification is raised before parsing, so it appears even when Parse then
            // throws.
            NotificationManager.Instance.NotifyInfo("WF has processed the document.", "The Document Is Ready");

            // NewNullSafeCard is used for both the card to fill and the empty card it is compared
            // with.
            Card card = Card.NewNullSafeCard();
            Card blankCard = Card.NewNullSafeCard();
            FillCard(card);

            // blankCard stays untouched and serves as the empty baseline for the comparison.
            if (Card.IsEqual(card, blankCard) || NoNames(card))
                throw new OcrException();
            // ExternalConfig is written only for cards that passed both checks.
            SetFileNames(card);
            return card;
        }

        /// <summary>
        /// FullName alone does not count. A full name still counts if TryFillAustralianName has
        /// already split it into parts.
        /// </summary>
        private bool NoNames(Card card)
        {
            if (string.IsNullOrEmpty(card.FirstName) && string.IsNullOrEmpty(card.MiddleName) && string.IsNullOrEmpty(card.LastName))
                return true;
            return false;
        }

        private void FillCard(Card card)
        {
            XmlElement node;
            eVisualFieldType FieldType;
            string value = string.Empty;
            string middleName = string.Empty;
            string fathersName = string.Empty;
            string mothersName = string.Empty;
            string mrzLine3 = string.Empty;
            string givenNames;

            var nodes = GetNodes();

            // First pass: only fields with LCID "0" are handled, and an empty value may overwrite
            // an earlier one for most fields.
            for (int j = 0; j < nodes.Count; j++)
            {
                node = (XmlElement)nodes.Item(j);
                FieldType = (eVisualFieldType)Convert.ToInt32(node.GetElementsByTagName("Type").Item(0).InnerText);
                if (node.GetElementsByTagName("LCID").Item(0).InnerText != "0")
                    continue;
                switch (FieldType)
                {
                    case eVisualFieldType.FT_OCR_TEXTS:
                        continue;
                    case eVisualFieldType.FT_LASTNAME:
                        card.LastName = GetValue(node);
                        break;
                    case eVisualFieldType.FT_FULLNAME:
                        card.FullName = GetValue(node);
                        break;
                    // GetValue has already turned '^' into spaces. "ANNA^MARIA LUISA" becomes
                    // FirstName "ANNA" and MiddleName "MARIA LUISA", and an empty value leaves
                    // both names untouched.
                    case eVisualFieldType.FT_GIVENNAMES:
                        givenNames = GetValue(node);
                        if (string.IsNullOrEmpty(givenNames))
                            continue;
                        var nameParts = givenNames.Split(' ');
                        if (nameParts.Length > 0)
                            card.FirstName = nameParts[0];
                        if (nameParts.Length > 1)
                            card.MiddleName = string.Join(" ", nameParts, 1, nameParts.Length - 1);
                        break;
                    // Father's, mother's and middle names are kept in locals because
                    // TryFillMiddleName chooses among them after both passes.
                    case eVisualFieldType.FT_FATHERS_NAME:
                        fathersName = GetValue(node);
                        break;
                    case eVisualFieldType.FT_MOTHERS_NAME:
                        mothersName = GetValue(node);
                        break;
                    case eVisualFieldType.FT_MIDDLENAME:
                        middleName = GetValue(node);
                        break;
                    case eVisualFieldType.FT_SEX:
                        card.Gender = GetValue(node);
                        break;
                    case eVisualFieldType.FT_DATEOFBIRTH:
                        value = GetValue(node);
                        card.Birthdate = GetDateTime(value);
                        break;
                    case eVisualFieldType.FT_NATIONALITY_COUNTRY:
                        card.Country = GetValue(node);
                        break;
                    // The issuing state and the MRZ nationality feed TryFillRace when no
                    // RaceEthnicity is found.
                    case eVisualFieldType.FT_ISSUING_STATE:
                        card.mrzNationalityCountry = GetValue(node);
                        break;
                    case eVisualFieldType.FT_NATIONALITY:
                        card.mrzNationality = GetValue(node);
                        break;
                    // FT_Nationality is a different member from FT_NATIONALITY. It sets
                    // RaceEthnicity directly, but only with a non-empty value.
                    case eVisualFieldType.FT_Nationality:
                        value = GetValue(node);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        card.RaceEthnicity = value;
                        break;
                    case eVisualFieldType.FT_DOCUMENT_NUMBER:
                        value = GetValue(node);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        card.Number = value;
                        break;
                    // The personal number fills Number only when no document number has been seen
                    // yet, so the result depends on XML order. A DOCUMENT_NUMBER that appears
                    // later still overwrites it.
                    case eVisualFieldType.FT_PERSONAL_NUMBER:
                        value = GetValue(node);
                        if (string.IsNullOrEmpty(card.Number) && !string.IsNullOrEmpty(value))
                            card.Number = value;
                        if (string.IsNullOrEmpty(value))
                            continue;
                        card.mrzPersonalNumber = value;
                        break;
                    case eVisualFieldType.FT_Person_Number:
                        GetValue(node);
                        break;
                    case eVisualFieldType.FT_MRZ_LINE3:
                        value = GetValue(node);
                        if (string.IsNullOrEmpty(value))
                            continue;
                        mrzLine3 = value;
                        break;
                    case eVisualFieldType.FT_DATEOFEXPIRY:
                        value = GetValue(node);
                        card.ExpirationDate = GetDateTime(value);
                        break;
                    case eVisualFieldType.FT_ISSUING_AUTHORITY:
                        card.IssuedBy = GetValue(node);
                        break;
                    case eVisualFieldType.FT_ISSUING_COUNTRY:
                        card.IssuedByCountryName = GetValue(node);
                        break;
                    case eVisualFieldType.FT_DATEOFISSUE:
                        value = GetValue(node);
                        card.IssueDate = GetDateTime(value);
                        break;
                    case eVisualFieldType.FT_DOCUMENT_NAME:
                        value = GetValue(node);
                        card.DocType = value;
                        break;
                    case eVisualFieldType.FT_DOCUMENT_CODE:
                        value = GetValue(node);
                        card.DocTypeCode = value;
                        break;
                    case eVisualFieldType.FT_Place_Of_Birth:
                        card.City = GetValue(node);
                        break;
                    case eVisualFieldType.FT_Document_Class_Code:
                        card.JurisdictionCodeAbbr = GetValue(node);
                        break;
                    case eVisualFieldType.FT_ZipCode:
                        card.PostalCode = GetValue(node);
                        break;
                    // Only this pass also copies the address into AddressLine1. The second pass
                    // updates Address alone.
                    case eVisualFieldType.FT_Address:
                        card.Address = GetValue(node);
                        card.AddressLine1 = card.Address;
                        break;
                    case eVisualFieldType.FT_Personal_Number_From_Barcode:
                        card.NumberEU = GetValue(node);
                        break;
                    case eVisualFieldType.FT_Category:
                        card.ClassOfDriversLicense = GetValue(node);
                        break;
                }
            }

            // Second pass: handles fields with any LCID other than "0", in national script.
            if (_pgCfg.EnableNationalSymbols)
            {
                for (int j = 0; j < nodes.Count; j++)
                {
                    node = (XmlElement)nodes.Item(j);
                    FieldType = (eVisualFieldType)Convert.ToInt32(node.GetElementsByTagName("Type").Item(0).InnerText);
                    if (node.GetElementsByTagName("LCID").Item(0).InnerText == "0")
                        continue;

                    // Empty values are dropped here, so the second pass never clears a value set
                    // by the first.
                    value = GetValue(node);
                    if (string.IsNullOrEmpty(value))
                        continue;
                    switch (FieldType)
                    {
                        case eVisualFieldType.FT_OCR_TEXTS:
                            continue;
                        case eVisualFieldType.FT_LASTNAME:
                            card.LastName = value;
                            break;
                        case eVisualFieldType.FT_FULLNAME:
                            card.FullName = value;
                            break;
                        case eVisualFieldType.FT_GIVENNAMES:
                            var nameParts = value.Split(' ');
                            if (nameParts.Length > 0)
                                card.FirstName = nameParts[0];
                            if (nameParts.Length > 1)
                                card.MiddleName = string.Join(" ", nameParts, 1, nameParts.Length - 1);
                            break;
                        case eVisualFieldType.FT_NATIONALITY_COUNTRY:
                            // Here the nationality country goes to PlaceOfBirth, not Country. It
                            // is kept only when Chars.IsBasicLetter rejects its first character,
                            // and value is non-empty, so index 0 exists.
                            var placeOfBirth = value;
                            if (Chars.IsBasicLetter(placeOfBirth[0]))
                                continue;
                            card.PlaceOfBirth = placeOfBirth;
                            break;
                        case eVisualFieldType.FT_FATHERS_NAME:
                            fathersName = value;
                            break;
                        case eVisualFieldType.FT_MOTHERS_NAME:
                            mothersName = value;
                            break;
                        case eVisualFieldType.FT_MIDDLENAME:
                            middleName = value;
                            break;
                        case eVisualFieldType.FT_SEX:
                            card.Gender = value;
                            break;
                        case eVisualFieldType.FT_DATEOFBIRTH:
                            card.Birthdate = GetDateTime(value);
                            break;
                        case eVisualFieldType.FT_ISSUING_CITY_NAME:
                            card.IssuedByDepartment = value;
                            break;
                        case eVisualFieldType.FT_ISSUING_CITY_CODE:
                            card.IssuedByDepartmentCode = value;
                            break;
                        case eVisualFieldType.FT_DATEOFISSUE:
                            card.IssueDate = GetDateTime(value);
                            break;
                        case eVisualFieldType.FT_ISSUING_STATE:
                            card.mrzNationalityCountry = value;
                            break;
                        case eVisualFieldType.FT_NATIONALITY:
                            card.mrzNationality = value;
                            break;
                        case eVisualFieldType.FT_Nationality:
                            card.RaceEthnicity = value;
                            break;
                        case eVisualFieldType.FT_DOCUMENT_NUMBER:
                            card.Number = value;
                            break;
                        case eVisualFieldType.FT_PERSONAL_NUMBER:
                            card.mrzPersonalNumber = value;
                            break;
                        case eVisualFieldType.FT_Person_Number:
                            GetValue(node);
                            break;
                        case eVisualFieldType.FT_MRZ_LINE3:
                            mrzLine3 = value;
                            break;
                        case eVisualFieldType.FT_DATEOFEXPIRY:
                            card.ExpirationDate = GetDateTime(value);
                            break;
                        case eVisualFieldType.FT_ISSUING_AUTHORITY:
                            card.IssuedBy = value;
                            break;
                        case eVisualFieldType.FT_ISSUING_COUNTRY:
                            card.IssuedByCountryName = value;
                            break;
                        case eVisualFieldType.FT_DOCUMENT_NAME:
                            card.DocType = value;
                            break;
                        case eVisualFieldType.FT_DOCUMENT_CODE:
                            card.DocTypeCode = value;
                            break;
                        case eVisualFieldType.FT_Place_Of_Birth:
                            card.City = value;
                            break;
                        case eVisualFieldType.FT_Document_Class_Code:
                            card.JurisdictionCodeAbbr = value;
                            break;
                        case eVisualFieldType.FT_ZipCode:
                            card.PostalCode = value;
                            break;
                        case eVisualFieldType.FT_Address:
                            card.Address = value;
                            break;
                        case eVisualFieldType.FT_Personal_Number_From_Barcode:
                            card.NumberEU = value;
                            break;
                        case eVisualFieldType.FT_Category:
                            card.ClassOfDriversLicense = value;
                            break;
                    }
                }
            }

            mrzHelper = new MrzHelper(mrzLine3);
            card.MrzOptionalNumber = mrzHelper.GetOptionalBNumber();
            TryFillDocType(card);
            TryFillMiddleName(card, middleName, fathersName, mothersName);
            TryFillAustralianName(card);
            TryFillRace(card);
        }

        /// <summary>
        /// Works because HandleMrzAndOcr creates this result only after storing a document under
        /// the MRZ/OCR key.
        /// </summary>
        private XmlNodeList GetNodes()
        {
            int field = (int)eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result;
            return data[field].GetElementsByTagName("Document_Field_Analysis_Info");
        }

        /// <summary>
        /// Prefers Field_Visual and falls back to Field_MRZ when the visual text is missing or
        /// empty. '^' becomes a space, so "SMITH^JOHN" reads "SMITH JOHN", and the result is null
        /// when neither element exists.
        /// </summary>
        private string GetValue(XmlElement node)
        {
            string text = string.Empty;
            text = node.GetElementsByTagName("Field_Visual").Item(0)?.InnerText;
            if (string.IsNullOrEmpty(text))
            {
                text = node.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText;
            }
            if (!string.IsNullOrEmpty(text))
                text = text.Replace('^', ' ');
            return text;
        }

        /// <summary>
        /// The current-culture parse is tried first, so the result of an ambiguous form such as
        /// "03/04/05" depends on the machine. The invariant formats follow; "19850312" matches
        /// yyyyMMdd. Two-digit years are placed by the calendar's year window, and input that
        /// matches nothing, including null, gives null.
        /// </summary>
        private DateTime? GetDateTime(string str)
        {
            DateTime date;
            if (DateTime.TryParse(str, out date))
                return date;
            if (DateTime.TryParseExact(str, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date;
            if (DateTime.TryParseExact(str, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date;
            if (DateTime.TryParseExact(str, "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date;
            if (DateTime.TryParseExact(str, "yy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date;
            if (DateTime.TryParseExact(str, "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date;
            return null;
        }

        /// <summary>
        /// The code is taken from the MRZ only when none was read. DocType is looked up from that
        /// code only when the XML gave no document name.
        /// </summary>
        private void TryFillDocType(Card card)
        {
            if (string.IsNullOrEmpty(card.DocTypeCode))
                card.DocTypeCode = this.mrzHelper.GetCode();
            if (!string.IsNullOrEmpty(card.DocType))
                return;
            card.DocType = MrzHelper.GetDocTypeByCode(card.DocTypeCode);
        }

        /// <summary>
        /// A middle name already split from the given names wins. After that the order is the
        /// explicit middle name, then the father's name, then the mother's name.
        /// </summary>
        private void TryFillMiddleName(Card card, string middleName, string fathersName, string mothersName)
        {
            if (!string.IsNullOrEmpty(card.MiddleName))
                return;
            if (!string.IsNullOrEmpty(middleName))
            {
                card.MiddleName = middleName;
                return;
            }
            if (!string.IsNullOrEmpty(fathersName))
            {
                card.MiddleName = fathersName;
                return;
            }
            if (!string.IsNullOrEmpty(mothersName))
            {
                card.MiddleName = mothersName;
                return;
            }
        }

        /// <summary>
        /// Runs only when there are no first and last names but there is a full name. "JOHN PAUL
        /// SMITH" gives JOHN, PAUL and SMITH, while a single word such as "SMITH" becomes the last
        /// name only.
        /// </summary>
        private void TryFillAustralianName(Card card)
        {
            if (!string.IsNullOrEmpty(card.FirstName) || !string.IsNullOrEmpty(card.LastName) || string.IsNullOrEmpty(card.FullName))
                return;

            var nameParts = card.FullName.Split(' ');
            var lenght = nameParts.Length;
            if (lenght >= 2)
            {
                card.FirstName = nameParts[0];
                if (lenght > 2)
                    card.MiddleName = string.Join(" ", nameParts, 1, lenght - 2);
                card.LastName = nameParts[lenght - 1];
            }
            else if (lenght == 1)
            {
                card.LastName = card.FullName;

            }
        }

        /// <summary>
        /// A RaceEthnicity already read is kept. Otherwise the issuing state is used, or the MRZ
        /// nationality when the issuing state is empty; that value may itself be empty.
        /// </summary>
        private void TryFillRace(Card card)
        {
            if (!string.IsNullOrEmpty(card.RaceEthnicity))
                return;
            if (string.IsNullOrEmpty(card.mrzNationalityCountry))
            {
                card.RaceEthnicity = card.mrzNationality;
                return;
            }
            card.RaceEthnicity = card.mrzNationalityCountry;
        }

        /// <summary>
        /// Null values are stored as empty strings in the static ExternalConfig.
        /// </summary>
        private void SetFileNames(Card card)
        {
            ExternalConfig.Number = card.Number ?? string.Empty;
            ExternalConfig.FirstName = card.FirstName ?? string.Empty;
            ExternalConfig.LastName = card.LastName ?? string.Empty;
        }

        /// <summary>
        /// Writes one line per entry in the form "&lt;key;value&gt;", where key is the integer
        /// result type. A null value leaves the space after the semicolon empty.
        /// </summary>
        private void SetRawResult()
        {
            rawResult = string.Empty;
            foreach (var item in this.data)
            {
                rawResult += "<" + item.Key + ";" + item.Value?.ToString() + ">" + Environment.NewLine;
            }
        }
    }
}
