/*
 * Wraps one machine-readable zone (MRZ) read from a page reader as an IcardReaderResult. The
 * constructor stores the MrzData and builds the raw MRZ text at once. Parse maps the MRZ fields
 * into a Card and fills country and document type through parser helpers. As a side effect, Parse
 * also copies the number and names into ExternalConfig. AddImages replaces the image set, keyed by
 * standard string names; fields this reader has no source for, such as PDF417, 1D barcode and
 * RFID, are fixed empty values or null.
 */
using System;
using System.Collections.Generic;
using SELVARIA.Shared;
using DalviVia.Configuration.WizzForms;
using DalviVia.Readers.Core;
using ParserHelper;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler
{
    public class MmmPageReaderResult : IcardReaderResult
    {
        #region Fields & Props

        /// <summary>
        /// MRZ lines joined with line breaks; served both as MRZ and as RawResult.
        /// </summary>
        private string rawResult;

        private MrzData mrz;

        public string Reader => string.Empty;

        public string ReaderSerialNumber => string.Empty;

        public string PDF417 => string.Empty;

        public string MRZ => rawResult;

        public string Barcode1D => string.Empty;

        public RfidData RfidData => null;

        public string RawResult => rawResult;

        public TypeScan Type { get; private set; }

        private Dictionary<string, byte[]> Images { get; set; }

        public Dictionary<string, byte[]> GetImages => Images;

        #endregion Fields & Props

        #region Interface impl

        /// <summary>
        /// Returns null when there is no MRZ or its checksum is invalid, throws OcrException when
        /// the mapped card equals a blank card, and otherwise returns the filled card.
        /// </summary>
        public Card Parse()
        {
            // Reference card for the emptiness test further down.
            var blankcard = Card.NewNullSafeCard();
            if (mrz == null || !mrz.ValidCheckSum)
                return null;

            // Fields the MRZ cannot supply are set to empty strings rather than left null; the
            // jurisdiction code is derived from the issuing state together with the second
            // optional data field.
            var card = new Card
            {
                Number = mrz.DocNumber,
                JurisdictionCodeAbbr = ParserStateCountryHelper.GetJurisdictionCode(mrz.IssuingState, mrz.OptionalData2),

                MiddleName = mrz.SecondName,
                ExpirationDate = mrz.ExpiryDate,
                Birthdate = mrz.DateOfBirth,
                FirstName = mrz.Forename,
                LastName = mrz.Surname,
                Gender = mrz.Gender,
                IssuedBy = mrz.IssuingState,
                DocType = mrz.DocType,
                DocTypeCode = mrz.DocTypeCode,
                FullName = string.Empty,
                Address = string.Empty,
                City = string.Empty,
                PostalCode = string.Empty,
                IIN = string.Empty,
                Height = string.Empty,
                Weight = string.Empty,
                HairColor = string.Empty,
                DataType = TypeScan.MMM
            };

            // Country is looked up from the jurisdiction code, but only when an issuing state was
            // read; otherwise it keeps the Card's default.
            if (!(string.IsNullOrEmpty(mrz.IssuingState)))
            {

                card.Country =
                   ParserStateCountryHelper.GetNameOfCountry(card.JurisdictionCodeAbbr);
            }

            // Runs after country is set and before the blank check, so a type derived from the
            // code counts towards the card not being blank.
            TrySetDocType(card);

            // A card equal to the blank card is treated as a failed read, not returned.
            if (Card.IsEqual(card, blankcard))
            {
                throw new OcrException();
            }

            // Nulls become empty strings before being stored in ExternalConfig, and each
            // successful Parse overwrites the previous values.
            ExternalConfig.Number = card.Number ?? string.Empty;
            ExternalConfig.FirstName = card.FirstName ?? string.Empty;
            ExternalConfig.LastName = card.LastName ?? string.Empty;
            return card;
        }

        #endregion Interface impl

        #region constructor
        public MmmPageReaderResult(MrzData mrz)
        {
            Type = TypeScan.MMM;
            this.mrz = mrz;
            // Built once here, so RawResult does not follow later changes to the MrzData's lines.
            rawResult = GetRawMRZ(mrz);
            Images = new Dictionary<string, byte[]>();
        }
        #endregion constructor 
        #region public_methods

        /// <summary>
        /// Joins one to three MRZ lines with Environment.NewLine; e.g. a two-line MRZ gives Line1,
        /// a newline, then Line2. A null MRZ or a line count outside 1 to 3 gives an empty string.
        /// </summary>
        public string GetRawMRZ(MrzData mrz)
        {
            if (mrz == null)
                return string.Empty;
            switch (mrz.LineCount)
            {
                case 1:
                    return mrz.Line1;

                case 2:
                    return mrz.Line1 + Environment.NewLine + mrz.Line2;

                case 3:
                    return mrz.Line1 + Environment.NewLine + mrz.Line2 + Environment.NewLine + mrz.Line3;
            }

            return string.Empty;
        }
        /// <summary>
        /// Преобразование контейнера изображений в стандартизованный для Idcard
        /// </summary>
        /// <param name="images">исходный контейнер изображений</param>
        public void AddImages(Dictionary<ImagesType, byte[]> images)
        {
            // Replaces any earlier images rather than merging with them; if two source types map
            // to the same string, Dictionary.Add throws.
            Images = new Dictionary<string, byte[]>();
            foreach (var img in images)
                Images.Add(ImageTypeCorresponding.GetCorrespondString(img.Key), img.Value);
        }

        /// <summary>
        /// Derives the document type from the code when no type was read, or when the code starts
        /// with 'C' or 'V'; e.g. code "V" overrides a type read from the MRZ, while code "P" keeps
        /// it.
        /// </summary>
        private void TrySetDocType(Card card)
        {
            string docCodToChek = card.DocTypeCode;
            if (string.IsNullOrEmpty(card.DocType) || (!string.IsNullOrEmpty(docCodToChek) && docCodToChek[0] == 'C')
                || (!string.IsNullOrEmpty(docCodToChek) && docCodToChek[0] == 'V'))
                card.DocType = MrzHelper.GetDocTypeByCode(card.DocTypeCode);
               
        }
        #endregion public_methods
    }
}
