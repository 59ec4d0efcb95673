/*
 * Wraps a document recognized by the authentication library as a card-reader result tagged as a
 * 2D-barcode scan. The constructor stores the raw text and the images, then builds the Card once.
 * Parse returns that same Card every time it is called. The reader, serial, PDF417, MRZ and
 * 1D-barcode properties are always empty strings, and RfidData is always null.
 */
using SELVARIA.Shared;
using DalviVia.Readers.Core;
using SolvaRio.Authentication;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using RfidData = DalviVia.Readers.Core.RfidData;

namespace DalviVia.InternalValidation
{
    internal class SolvaRioOcrResult : IcardReaderResult
    {
        private Card _card;

        public string Reader
        {
            get
            {
                return string.Empty;
            }
        }

        public string ReaderSerialNumber
        {
            get
            {
                return string.Empty;
            }
        }

        public string PDF417
        {
            get
            {
                return string.Empty;
            }
        }

        public string MRZ
        {
            get
            {
                return string.Empty;
            }
        }

        public string Barcode1D
        {
            get
            {
                return string.Empty;
            }
        }

        public RfidData RfidData
        {
            get
            {
                return null;
            }
        }

        public SolvaRioOcrResult(string rawData, PlainDocumentModel recognizedDocument, Dictionary<ImagesType, byte[]> images)
        {
            // Type and RawResult must be set before CreateCard runs, because CreateCard falls back
            // to RawResult for the card number.
            Type = TypeScan.Barcode2D;
            RawResult = rawData;
            // Re-keys the images by their string names. LINQ's ToDictionary throws on a null
            // images argument, and also throws if two keys produce the same string.
            GetImages = images.ToDictionary(item => ImageTypeCorresponding.GetCorrespondString(item.Key), item => item.Value);
            CreateCard(recognizedDocument);
        }

        public TypeScan Type { get; private set; }

        public string RawResult { get; private set; }

        public Dictionary<string, byte[]> GetImages { get; }

        /// <summary>
        /// Does no parsing of its own and returns the card built in the constructor.
        /// </summary>
        public  Card Parse()
        {
            return _card;
        }

        /// <summary>
        /// recognizedDocument is dereferenced without a check, so it must not be null.
        /// </summary>
        private void CreateCard(PlainDocumentModel recognizedDocument)
        {
            _card = Card.NewNullSafeCard();
            _card.DataType = TypeScan.Barcode2D;
            _card.ExpirationDate = recognizedDocument.ExpirationDate;
            _card.Weight = recognizedDocument.WeightLBS;
            _card.Height = recognizedDocument.Height;
            _card.HairColor = recognizedDocument.HairColor;
            _card.EyesColor = recognizedDocument.EyeColor;
            _card.Gender = recognizedDocument.Gender;
            _card.Number = recognizedDocument.Number;
            _card.IssueDate = recognizedDocument.IssueDate;
            _card.Birthdate = recognizedDocument.Birthdate;

            // Each ?? keeps the value already on the card when the recognized field is null, so a
            // missing part never clears a default.
            if (recognizedDocument.DocumentDetails != null)
            {
                _card.IIN = recognizedDocument.DocumentDetails.IIN ?? _card.IIN;
                _card.IssuedBy = recognizedDocument.DocumentDetails.IssuedBy ?? _card.IssuedBy;
            }

            if (recognizedDocument.DocumentType != null)
            {
                // DocType and DocTypeCode both receive the same value.
                _card.DocType = _card.DocTypeCode = recognizedDocument.DocumentType;
            }


            if (recognizedDocument.Address != null)
            {
                var address = recognizedDocument.Address;
                _card.Country = address.Country ?? _card.Country;
                _card.PostalCode = address.PostalCode ?? _card.PostalCode;
                _card.JurisdictionCodeAbbr = address.JurisdictionCode ?? _card.JurisdictionCodeAbbr;
                _card.City = address.City ?? _card.City;
                _card.AddressLine2 = address.Address2 ?? _card.AddressLine2;
                _card.AddressLine1 = address.Address1 ?? _card.AddressLine1;
                // Joins the two lines only when the second is non-empty. For example, "12 Main St"
                // and "Apt 4" give "12 Main St, Apt 4", while a null or empty second line leaves
                // just "12 Main St".
                _card.Address =  string.IsNullOrEmpty(_card.AddressLine2) ? _card.AddressLine1 : (_card.AddressLine1 + ", " + _card.AddressLine2).Trim();
            }

            if (recognizedDocument.Name != null)
            {
                var name = recognizedDocument.Name;
                _card.FullName = name.FullName ?? _card.FullName;
                _card.LastName = name.LastName ?? _card.LastName;
                // Appends the suffix and trims the result. For example, "Lee" plus "Jr" gives "Lee
                // Jr", and "Lee" with no suffix gives "Lee".
                _card.MiddleName = ((name.MiddleName ?? _card.MiddleName) + " " + (name.NameSuffix ?? string.Empty)).Trim();
                _card.FirstName = name.FirstName ?? _card.FirstName;
            }

            // The number falls back first to the raw text and only then to a generated value.
            if (string.IsNullOrEmpty(_card.Number))
            {
                if (!string.IsNullOrEmpty(RawResult))
                {
                    _card.Number = RawResult;
                }
                else
                {
                    // Each date is formatted as yyyyMMddhhmm, where hh is the 12-hour hour, so
                    // 15:30 on 5 March 2020 becomes 202003050330. Missing parts become empty
                    // strings, and DocType is upper-cased before being passed to
                    // GenerateDocNumber.
                    _card.Number = CardHelper.GenerateDocNumber(new[] { _card.IssueDate?.ToString("yyyyMMddhhmm", CultureInfo.InvariantCulture) ?? string.Empty,
                    _card.ExpirationDate?.ToString("yyyyMMddhhmm", CultureInfo.InvariantCulture)?? string.Empty,
                    _card.Birthdate?.ToString("yyyyMMddhhmm", CultureInfo.InvariantCulture)?? string.Empty,
                    _card.Gender ?? string.Empty,
                    _card.LastName ?? string.Empty,
                    _card.DocType?.ToUpper() ?? string.Empty,
                    _card.IssuedBy ?? string.Empty });
                }
            }
        }
    }
}
