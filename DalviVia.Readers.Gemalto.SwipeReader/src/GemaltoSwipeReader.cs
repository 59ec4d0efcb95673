/*
 * Drives a swipe document reader through the reader library. The constructor registers error, data
 * and event callbacks and starts the swipe module, and scans then arrive on ProcessData. Codelines
 * that pass validation are wrapped in a GemaltoSwipeReaderResult, while magnetic-stripe reads are
 * joined into one string. Both go to the same fireLoaded callback, so its consumer must handle
 * either type. GemaltoSwipeReaderResult.Parse later maps the codeline fields onto a Card and
 * copies its number and names into ExternalConfig.
 */
using SELVARIA.Shared;
using DalviVia.Configuration.WizzForms;
using DalviVia.Readers.Core;
using DalviVia.Readers.Gemalto.Utils.Mrz;
using MMM.Readers;
using MMM.Readers.FullPage;
using MMM.Readers.Modules;
using MMM.Readers.Modules.Swipe;
using System;
using System.Collections.Generic;

namespace DalviVia.Readers.Gemalto.SwipeReader
{
    public class GemaltoSwipeReader : Shared.CardReader
    {
        /// <summary>
        /// Stays empty unless every initialisation step succeeds, so ID is empty for a reader that
        /// never started.
        /// </summary>
        private string portName = string.Empty;
        /// <summary>
        /// Set true only after all initialisation steps return NoError; ProcessError clears it on
        /// ReaderNotConnected, and nothing here sets it back.
        /// </summary>
        private bool isAvailable = false;
        private Action<object> _fireLoaded;

        private CodelineDataExtension codelineResult;

        public override string ID => portName;

        public override bool IsAvailable => isAvailable;

        public override bool Enabled { get; set; }

        public GemaltoSwipeReader(Action<object> fireLoaded)
        {
            _fireLoaded = fireLoaded;
            ErrorCode returnCode = ErrorCode.NoError;

            Reader.SetErrorHandler(new ErrorDelegate(this.ProcessError), IntPtr.Zero);
            returnCode = Reader.InitialiseLogging(false, 3, -1, "SwipeReader.Net.log");
            SwipeSettings _swipeset = new SwipeSettings();
            // Each step runs only if all earlier ones returned NoError, so the first failure skips
            // the rest and leaves the reader unavailable with an empty ID.
            if (returnCode == ErrorCode.NoError)
            {
                returnCode = Reader.LoadSwipeSettings(ref _swipeset);
            }            
            if (returnCode == ErrorCode.NoError)
            {
                returnCode = Swipe.Initialise(_swipeset, new Swipe.DataDelegate(this.ProcessData), new EventDelegate(this.ProcessEvent));
            }            

            if (returnCode == ErrorCode.NoError)
            {
                isAvailable = true;
                // For example, a configured port number of 3 gives the ID COM3.
                portName = $"COM{_swipeset.Connection.PortNumber}";
            }
        }

        public override void Dispose()
        {
            // Stops the swipe module first, then logging, the reverse of the order the constructor
            // started them.
            Swipe.Shutdown();
            Reader.ShutdownLogging();
        }

        private void ProcessError(ErrorCode ErrorCode, string ErrorMessage)
        {
            // Only a lost connection changes state; any other error code is ignored.
            if(ErrorCode == ErrorCode.ReaderNotConnected)
            {
                isAvailable = false;
            }
        }

        private void ProcessData(SwipeItem DataItem, object Data)
        {
            if (Data is CodelineData)
            {
                CodelineData codelineData = (CodelineData)Data;
                // The personal number is taken from the second codeline line and stored with the
                // codeline data so the validation and Parse can use it.
                string personalNumber = AdditionalMmm.getPersonalNumber(codelineData.Line2);

                var localCodelineResult = new CodelineDataExtension(codelineData, personalNumber);
                // A codeline that fails validation is dropped without calling fireLoaded, so the
                // consumer sees nothing for that swipe.
                if (MrzValidation.CheckMrz(localCodelineResult))
                {
                    _fireLoaded(new GemaltoSwipeReaderResult(localCodelineResult));
                }
            }
            else if (Data is MsrData)
            {
                MsrData msrData = (MsrData)Data;
                // The tracks are framed with % and ? sentinels; for example, tracks A, B and C
                // give %A?;B?%C.
                var rawData = $"%{msrData.Track1}?;{msrData.Track2}?%{msrData.Track3}";

                _fireLoaded(rawData);
            }
        }

        /// <summary>
        /// Reader events are received here but not acted on.
        /// </summary>
        private void ProcessEvent(EventCode EventCode)
        {
        }
    }

    public class GemaltoSwipeReaderResult : IcardReaderResult
    {
        private string _rawResult;
        private string _MRZ;

        private CodelineDataExtension codelineResult;

        /// <summary>
        /// Built from the first codeline line; in Parse it supplies the document type code and the
        /// optional number.
        /// </summary>
        private ParserHelper.MrzHelper mrzHelper;

        public string Reader { get { return "CR100"; } }

        public string ReaderSerialNumber => string.Empty;

        public string PDF417 => string.Empty;

        public string MRZ => _MRZ;

        public string Barcode1D => string.Empty;

        public RfidData RfidData => null;

        public string RawResult => _rawResult;

        public TypeScan Type { get; private set; }

        public Dictionary<string, byte[]> GetImages => null;

        public GemaltoSwipeReaderResult(CodelineDataExtension result)
        {
            Type = TypeScan.MRZ;
            codelineResult = result;
            // RawResult and MRZ both hold the same codeline text.
            _rawResult = result.Data;
            _MRZ = result.Data;
            mrzHelper = new ParserHelper.MrzHelper(result.Line1);
        }

        public Card Parse()
        {
            DateTime? DOB = null;
            // A date is built only when its year is non-negative and its month and day are
            // positive, otherwise the field stays null; the two-digit year is expanded by
            // DateUtils, with a separate method for birth and expiry years.
            if (codelineResult.DateOfBirth.Year >= 0 && codelineResult.DateOfBirth.Month > 0 && codelineResult.DateOfBirth.Day > 0)
                DOB = new DateTime(DateUtils.Convert2DigitsDob(codelineResult.DateOfBirth.Year), codelineResult.DateOfBirth.Month, codelineResult.DateOfBirth.Day);

            DateTime? ExpDate = null;
            if (codelineResult.ExpiryDate.Year >= 0 && codelineResult.ExpiryDate.Month > 0 && codelineResult.ExpiryDate.Day > 0)
                ExpDate = new DateTime(DateUtils.Convert2DigitsExpDate(codelineResult.ExpiryDate.Year), codelineResult.ExpiryDate.Month, codelineResult.ExpiryDate.Day);


            Card card = new Card()
            {
                Number = codelineResult.DocNumber,
                Country = codelineResult.IssuingState,
                Address = string.Empty,
                JurisdictionCodeAbbr = ParserHelper.ParserStateCountryHelper.GetJurisdictionCode(codelineResult.IssuingState, codelineResult.OptionalData2),
                City = string.Empty,
                PostalCode = string.Empty,
                MiddleName = codelineResult.SecondName,
                Birthdate = DOB,
                ExpirationDate = ExpDate,
                FirstName = codelineResult.Forename,
                LastName = codelineResult.Surname,
                FullName = string.Empty,
                Gender = codelineResult.Sex,
                IssuedBy = codelineResult.IssuingState,
                IssuedByCountryName = ParserHelper.ParserStateCountryHelper.GetNameOfCountry(codelineResult.IssuingState),
                IIN = string.Empty,
                Height = string.Empty,
                Weight = string.Empty,
                HairColor = string.Empty,

                //Mrz - required to have more information when parsing
                mrzNationality = codelineResult.Nationality,
                mrzNationalityCountry = ParserHelper.ParserStateCountryHelper.GetNameOfCountry(codelineResult.Nationality),
                DocType = codelineResult.DocType,
                DocTypeCode = mrzHelper.GetCode(),
                mrzPersonalNumber = codelineResult.PersonNumber,
                MrzOptionalNumber = mrzHelper.GetOptionalBNumber(),
                IssueDate = null,

                DataType = TypeScan.MRZ,

                RaceEthnicity = string.Empty
            };

            // TrySetDocType may replace the codeline's DocType with one looked up from the code;
            // if the result is still empty, the lookup runs again as a fallback.
            TrySetDocType(card);
            if (string.IsNullOrEmpty(card.DocType))
            {
                card.DocType = ParserHelper.MrzHelper.GetDocTypeByCode(card.DocTypeCode);
            }
            // The number and names are also written to the shared ExternalConfig, with nulls
            // replaced by empty strings, so each Parse overwrites the values from the previous
            // one.
            ExternalConfig.Number = card.Number ?? string.Empty;
            ExternalConfig.FirstName = card.FirstName ?? string.Empty;
            ExternalConfig.LastName = card.LastName ?? string.Empty;

            return card;
        }

        private void TrySetDocType(Card card)
        {
            string DocTypeCode = card.DocTypeCode;
            // The code-based type wins when no type is set or the code starts with C or V; for
            // example, a code starting with V replaces a DocType that was already set.
            if (string.IsNullOrEmpty(card.DocType) || (!string.IsNullOrEmpty(DocTypeCode) && DocTypeCode[0] == 'C') || (!string.IsNullOrEmpty(DocTypeCode) && DocTypeCode[0] == 'V'))
            {
                card.DocType = ParserHelper.MrzHelper.GetDocTypeByCode(card.DocTypeCode);
            }
        }
    }
}
