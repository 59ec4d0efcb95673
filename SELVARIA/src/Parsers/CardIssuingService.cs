/*
 * Turns raw reader output into Shared.Card objects and publishes them on CompositeUI event-broker
 * topics: CardCreated carries the raw text together with the card, and CardParsingError carries
 * only the raw text. Process(object) sends strings through credit-card name normalization and then
 * CommonParser, where an "MRZ" prefix marks passport text; IcardReaderResult objects parse
 * themselves. On the string path, the parsed AamvaCard fields are copied onto a Card, and credit
 * cards are rejected unless a configuration flag allows them. Text that cannot be parsed is still
 * published as a Card with DataType Unknown, not as a parsing error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Shared;
using DalviVia.WF.Logging;
using ParserHelper;

namespace SELVARIA.Parsers
{
    public class CardIssuingService : ICardIssuingService
    {
        /// <summary>
        /// Holds the MRZ text of the current string call, so GetOptionalBNumber later in that same
        /// call reads the text that was just set.
        /// </summary>
        MrzHelper mrzHelper;

        [EventPublication("event://CardCreated")]
        public event EventHandler<DataEventArgs<Tuple<string, Shared.Card>>> CardCreated;

        [EventPublication("event://CardParsingErrorEvent")]
        public event EventHandler<DataEventArgs<string>> CardParsingError;

        private void OnCardCreateEvent(string rawData, Shared.Card card)
        {
            if (CardCreated != null)
            {
                var data = new Tuple<string, Shared.Card>(rawData, card);
                CardCreated(this, new DataEventArgs<Tuple<string, Shared.Card>>(data));
            }
        }

        private void OnCardParsingError(string unprocessedText)
        {
            if (CardParsingError != null)
            {
                CardParsingError(this, new DataEventArgs<string>(unprocessedText));
            }
        }

        public void Process(object data)
        {
            // The two type checks are independent; an object that is neither a string nor an
            // IcardReaderResult is ignored without logging.
            string str = data as string;
            if (str != null)
            {
                var newStr = PreHandleTextRowDataForCrdCards(str);
                Process(newStr);
            }

            var result = data as Shared.IcardReaderResult;
            if (result != null)
            {
                Process(result);
            }
        }

        public CardIssuingService()
        {
            mrzHelper = new MrzHelper();
            // StrictVerification is set on the static CommonParser, so constructing this service
            // changes parsing for every caller of CommonParser.
            CommonParser.StrictVerification = true;
        }

        private void Process(string text)
        {
            ParserResult resultXv = null;
            // Default result, kept when parsing fails or a credit card is rejected; it is invalid
            // but still published.
            Shared.Card card = new Shared.Card() { IsValid = false };
            AamvaCard xlCard = null;
            Dictionary<string, string> p = null;
            // if string starts with "MRZ" classify it as MRZ text
            bool isMrz = text.StartsWith("MRZ");
            if (isMrz)
            {
                // Removes the three-letter marker, e.g. "MRZP<UTO..." becomes "P<UTO...", and the
                // same stripped text is later published as the raw data.
                text = text.Substring(3);
                mrzHelper.Mrz = text;
            }

            try
            {
                // A parser exception is logged and leaves xlCard null, which sends the text down
                // the Unknown branch below.
                resultXv = CommonParser.Parse(text);
                if (resultXv != null)
                {
                    if (resultXv.IdentityCardPresenter != null)
                    {
                        xlCard = resultXv.IdentityCardPresenter == null ? null : SmartCopy.CopyProperties<AamvaCard>(resultXv.IdentityCardPresenter);
                        // The field dictionary is set whenever xlCard is, so the eye and hair
                        // color code lookups below can read it.
                        p = resultXv.IdentityCardPresenter.ParsedFields;
                    }
                }
            }
            catch (Exception e1)
            {
                GlobalLogger.Instance.Exception(e1);
            }
            if (xlCard != null)
            {
                // A rejected credit card is still published, as an invalid card with DataType
                // Unknown.
                if (!DalviVia.Configuration.WizzForms.ExternalConfig.EnableCreditParseCard && xlCard.DocumentType == "CC")
                {
                    card.DataType = Shared.TypeScan.Unknown; // credit card not allowed
                    GlobalLogger.Instance.Info("CardIssuingService.Process() - CommonParser - CC but not allowed");
                }
                else
                {
                    // Joins the two address lines with a comma, e.g. "12 Main St" and "Apt 4" give
                    // "12 Main St, Apt 4"; an empty second line leaves only the first.
                    var address = string.IsNullOrEmpty(xlCard.Address2) ? xlCard.Address1 : xlCard.Address1 + ", " + xlCard.Address2;

                    // A card counts as valid only when validation reports success and no warnings;
                    // the MRZ-specific fields start empty and are filled only for MRZ input.
                    card = new Shared.Card()
                    {
                        IsValid = resultXv.ValidationCode.IsValid == true && !resultXv.ValidationCode.IsWarning,
                        Number = xlCard.LicenseNumber,
                        IssuedBy = xlCard.IssuedBy,
                        IssuedByCountryName = xlCard.CountryCode,
                        IssueDate = xlCard.IssueDate,
                        IIN = xlCard.IIN ?? "",
                        JurisdictionCodeAbbr = xlCard.JurisdictionCode,
                        DocTypeCode = xlCard.DocumentType,
                        PostalCode = xlCard.PostalCode,
                        Country = xlCard.Country,
                        City = xlCard.City,
                        Address = address,
                        AddressLine1 = xlCard.Address1,
                        AddressLine2 = xlCard.Address2,
                        FirstName = xlCard.FirstName,
                        MiddleName = xlCard.MiddleName,
                        LastName = xlCard.LastName,
                        FullName = xlCard.FullName,
                        Gender = xlCard.Gender,
                        Birthdate = xlCard.Birthdate,
                        ExpirationDate = xlCard.ExpirationDate,
                        mrzNationality = "",
                        mrzNationalityCountry = "",
                        mrzPersonalNumber = "",
                        MrzOptionalNumber = "",
                        RaceEthnicity = "",
                        Height = xlCard.Height,
                        Weight = xlCard.WeightLBS,
                        EyesColor = xlCard.EyeColor,
                        EyeColorCode = p.TryGetValue("EyeColor", out string eyeColorCode) ? eyeColorCode : null,
                        HairColor = xlCard.HairColor,
                        HairColorCode = p.TryGetValue("HairColor", out string hairColorCode) ? hairColorCode : null,
                        Endorsements = xlCard.EndorsementsCode,
                        Restrictions = xlCard.RestrictionCode,
                        ClassOfDriversLicense = xlCard.ClassificationCode,
                    };

                    card.DataType = xlCard.DocumentType == "CC" ? Shared.TypeScan.CreditCard : Shared.TypeScan.DriverLicense; // DL or CC
                    card.DocType = GetDocTypeName(card.DocTypeCode); // custom finction, not MRVPassport function

                    // fields for MRZ
                    if (isMrz)
                    {
                        // MRZ input overrides the DL or CC type, and the MRZ personal number,
                        // nationality and issuer are taken from the license number, country and
                        // country code fields.
                        card.DataType = Shared.TypeScan.Passport;

                        card.MrzOptionalNumber = mrzHelper.GetOptionalBNumber();
                        card.mrzPersonalNumber = card.Number;
                        card.mrzNationalityCountry = card.Country;
                        card.mrzNationality = card.Country;

                        // in MRZ issuedBy incorrect
                        card.IssuedBy = xlCard.CountryCode;
                       
                    }

                    LogParserValidErrors(resultXv);
                }
            }
            else
            {
                card.DataType = Shared.TypeScan.Unknown;
            }
            // On this path card is never null, so PublishResult always raises CardCreated, even
            // for Unknown results.
            PublishResult(text, card);
            GlobalLogger.Instance.Info("CardIssuingService.Process() - PublishResult - ok");
        }

        /// <summary>
        /// Unrecognised codes come back unchanged, e.g. "PP" stays "PP", and null stays null.
        /// </summary>
        private string GetDocTypeName(string code)
        {
            if (code == "ID" || code == "IC")
                return "IDENTITY CARD";
            if (code == "CC")
                return "CREDIT CARD";
            if (code == "DL")
                return "DRIVER'S LICENSE";

            return code;
        }

        /// <summary>
        /// Only this path raises CardParsingError, when the reader result's own Parse returns null.
        /// </summary>
        private void Process(Shared.IcardReaderResult result)
        {
            GlobalLogger.Instance.Info("CardIssuingService.Process() IcardReaderResult");
            var card = result.Parse();
            // A null card is reported through CardParsingError with the raw reader output.
            if (card  == null)
            {
                OnCardParsingError(result.RawResult);
                return;
            }

            PublishResult(result.RawResult, card);
            GlobalLogger.Instance.Info("CardIssuingService.Process() IcardReaderResult - ok");
        }

        private void PublishResult(string text, Shared.Card card)
        {
            GlobalLogger.Instance.Info("CardIssuingService.PublishResult()");
            if (card != null)
                OnCardCreateEvent(text, card);
            else
                OnCardParsingError(text);
        }

        /// <summary>
        /// Rewrites a track-style string such as "%B4111111111111111^DOE JOHN A^2512..." into
        /// "%B4111111111111111^DOE/JOHN A^2512...": the text before the first whitespace becomes
        /// the surname and the rest becomes the name. Input that fails the precheck or the regex,
        /// or that throws, is returned unchanged.
        /// </summary>
        string PreHandleTextRowDataForCrdCards(string text)
        {
            var result = text;
            try
            {
                if (FirstCheckingCreditCardForSpace(text))
                {
                    GlobalLogger.Instance.Info("CardIssuingService.Process() - FirstCheckingCreditCardForSpace");
                    //This regex replaces spaces with a comma and places the column with the initials/middle name in the first name field.
                    var regex = new Regex(@"%B(?<PAN>\d{7,19})\^(?<CC>\d{3})?(?<SURNAME>.+?)\s(?<NAME>.*?)\^(^|(?<EY>\d\d)(?<EM>\d\d))(^|(?<SC>\d{3}))(?<DD>\d*)?");
                    var match = regex.Match(text);
                    if (match.Success)
                    {
                        var surname = match.Groups["SURNAME"].ToString();
                        var name = match.Groups["NAME"].ToString().TrimEnd();
                        result = NormalizeData(text, surname, name);
                    }
                    GlobalLogger.Instance.Info("CardIssuingService.Process() - FirstCheckingCreditCardForSpace - ok");
                }
            }
            catch (Exception)
            {

            }
            return result;
        }
        private string NormalizeData(string rowData, string surname, string name)
        {
            var data = rowData.Split('^');
            // Keeps only the first and third '^' fields around the rebuilt name; the precheck
            // guarantees that there are exactly three fields.
            var result = data[0] + '^' + surname + '/' + name + '^' + data[2];
            return result;
        }
        /// <summary>
        /// True only for text that starts with "%B", splits into exactly three '^' fields, and has
        /// no '/' in the middle name field, meaning the name is not yet in surname/name form.
        /// </summary>
        private bool FirstCheckingCreditCardForSpace(string rowData)
        {
            if (string.IsNullOrEmpty(rowData))
                return false;
            if (rowData.Length < 2)
                return false;
            if (!rowData.StartsWith("%B"))
                return false;
            var data = rowData.Split('^');
            if (data.Length != 3)
                return false;
            if (data[1].Contains("/"))
                return false;
            return true;
        }

        /// <summary>
        /// Builds a single warning line such as "Parsing: Errors: 12, 15; Warnings: 3" from the
        /// validation code numbers, and logs nothing when the result is neither invalid nor flagged
        /// with warnings.
        /// </summary>
        void LogParserValidErrors(ParserResult parserResult)
        {
            string warn = "";
            if (parserResult.ValidationCode.IsValid == false)
            {
                var errors = parserResult?.ValidationErrors?.Select(x => x.ValidationCodeNumber);
                warn += $"Errors: {String.Join(", ", errors)}; ";
            }
            if (parserResult.ValidationCode.IsWarning)
            {
                var warnings = parserResult?.ValidationWarnings?.Select(x => x.ValidationCodeNumber);
                warn += $"Warnings: {String.Join(", ", warnings)}";
            }
            if (!(string.IsNullOrEmpty(warn)))
                GlobalLogger.Instance.Warning($"Parsing: {warn}");
        }
    }
}
