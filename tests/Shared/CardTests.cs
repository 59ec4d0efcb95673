using System;
using SELVARIA.Shared;
using Xunit;

namespace WizzForms.Tests.Shared
{
    public class CardTests
    {
        [Fact]
        public void DerivedFieldsAreReadFromTheParsedOnes()
        {
            var card = new Card
            {
                Birthdate = DateTime.Today.AddYears(-21).AddDays(1),
                PostalCode = "233140000  ",
                Height = "5-08",
                MiddleName = "Quincy",
                JurisdictionCodeAbbr = "VA"
            };
            // A birthday that falls tomorrow does not count yet: 20, not 21.
            Assert.Equal(20, card.Age);
            // Four trailing zeros after a five-digit code are dropped, as is the padding:
            // "233140000  " gives "23314".
            Assert.Equal("23314", card.FormattedPostalCode);
            Assert.Equal(new[] { "5", "8" }, new[] { card.HeightFt, card.HeightIn });
            Assert.Equal("Q", card.MiddleInitial);
            Assert.Equal("VIRGINIA", card.JurisdictionCodeFull.ToUpperInvariant());

            card.Birthdate = DateTime.Today.AddYears(-21);
            card.PostalCode = "233141234";
            // Centimetres are converted: 175 cm is 68.9 inches, rounded to 69, which is 5 ft 9 in.
            card.Height = "175 cm";
            Assert.Equal(21, card.Age);
            Assert.Equal("23314-1234", card.FormattedPostalCode);
            Assert.Equal(new[] { "5", "9" }, new[] { card.HeightFt, card.HeightIn });

            card.PostalCode = "k1a0b1";
            card.Height = "tall";
            card.Birthdate = null;
            // A six-character code in letter-digit pattern is put in upper case with a space after
            // the third character.
            Assert.Equal("K1A 0B1", card.FormattedPostalCode);
            Assert.Equal(string.Empty, card.HeightFt);
            Assert.Null(card.Age);
        }

        [Fact]
        public void ACardHasExpiredOnlyAfterItsExpirationDay()
        {
            // Only a date before today counts as expired; today and no date at all do not.
            Assert.True(new Card { ExpirationDate = DateTime.Today.AddDays(-1) }.CheckExpiration());
            Assert.False(new Card { ExpirationDate = DateTime.Today }.CheckExpiration());
            Assert.False(new Card().CheckExpiration());
        }

        [Fact]
        public void BadCharactersAreRemovedFromEveryTextField()
        {
            var card = new Card { LastName = "O<<CONNOR\r\n", FirstName = "MARY<ANN", Address = "\t1 MAIN  ST " };

            card.RemoveBadCharacters();

            // Runs of '<' and of spaces become one space, control characters go, and the ends are
            // trimmed; null fields stay null.
            Assert.Equal("O CONNOR", card.LastName);
            Assert.Equal("MARY ANN", card.FirstName);
            Assert.Equal("1 MAIN ST", card.Address);
            Assert.Null(card.City);
        }

        [Fact]
        public void AnEmptyResultEqualsANullSafeCard()
        {
            var blank = Card.NewNullSafeCard();
            Assert.Equal(string.Empty, blank.Number);

            var unread = new Card { DataType = TypeScan.MMM, Number = null, FirstName = "" };
            // IsEqual takes null and empty text as equal and does not compare DataType.
            Assert.True(Card.IsEqual(unread, blank));

            unread.ExpirationDate = new DateTime(2030, 1, 1);
            Assert.False(Card.IsEqual(unread, blank));
            Assert.False(Card.IsEqual(new Card { LastName = "DOE" }, blank));

            var unrecognized = new UnrecognizedResult().Parse();
            Assert.Equal(TypeScan.Unknown, unrecognized.DataType);
            Assert.True(Card.IsEqual(unrecognized, blank));
        }
    }
}
