using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using DalviVia.Configuration.WizzForms;
using DalviVia.Readers.Gemalto.SwipeReader;
using SELVARIA.Shared;
using Xunit;

namespace WizzForms.Tests.SwipeReader
{
    /// <summary>
    /// The swipe reader plug-in (DalviVia.Readers.Gemalto.SwipeReader) as SELVARIA's CardReaderFactory creates it: loaded by its
    /// assembly name from bin, constructed with the Action&lt;object&gt; callback, on the SDK
    /// stand-in's swipe module (swipe.txt and the items of the glass's swipe folder). Each run
    /// happens in a fresh application domain, since parsing writes the holder's details to the
    /// WizzForms settings, whose file is put back afterwards.
    /// </summary>
    public class SwipeReaderTests
    {
        private static readonly string SettingsFile =
            Path.Combine(TestHost.CommonAppData, "Nautilus\\WizzForms\\Settings", "Configuration.xml");

        // The specimen passport zone of ICAO 9303.
        private static readonly string[] Passport =
        {
            "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<",
            "L898902C36UTO7408122F1204159ZE184226B<<<<<10"
        };

        [Fact]
        public void AnMrzSwipeCallsBackWithAResultThatParsesIntoTheCard()
        {
            string[] seen = Swipe(new[] { "mrz.txt=" + string.Join("\n", Passport) });
            Assert.Equal(new[]
            {
                "COM3 True",
                "GemaltoSwipeReaderResult MRZ CR100 " + Passport[0] + "\r" + Passport[1],
                "L898902C3|ERIKSSON|ANNA|MARIA|F|UTO|UTO|P|PASSPORT|ZE184226B|1974-08-12|2012-04-15|MRZ",
                "settings L898902C3 ANNA ERIKSSON"
            }, seen);
        }

        [Fact]
        public void AMagneticSwipeCallsBackWithItsRawTracks()
        {
            // Tracks 1 and 2 without their sentinels, and no track 3.
            string[] seen = Swipe(new[] { "tracks.txt=B6011000990139424^DOE/JOHN^2512101\n6011000990139424=2512101\n" });
            Assert.Equal(new[] { "COM3 True", "String %B6011000990139424^DOE/JOHN^2512101?;6011000990139424=2512101?%" }, seen);
        }

        [Fact]
        public void AZoneFailingItsCheckIsDroppedUnlessItHasThreeLinesOfCleanCharacters()
        {
            string badPassport = string.Join("\n", Passport[0], Passport[1].Replace("7408122", "7408123"));
            string badCard = "I<UTOD231458907<<<<<<<<<<<<<<<\n7408122F1204159UTO<<<<<<<<<<<5\nERIKSSON<<ANNA<MARIA<<<<<<<<<<";
            string dirtyCard = badCard.Replace("ERIKSSON", "ERIKS#ON");
            // Swiped one after the other: only the last one comes through.
            string[] seen = Swipe(new[] { "mrz.txt=" + badPassport, "mrz.txt=" + dirtyCard, "mrz.txt=" + badCard });
            Assert.Equal(4, seen.Length);
            Assert.Equal("GemaltoSwipeReaderResult MRZ CR100 " + badCard.Replace('\n', '\r'), seen[1]);
            Assert.Equal("D23145890|ERIKSSON|ANNA|MARIA|F|UTO|UTO|I|ID CARD||1974-08-12|2012-04-15|MRZ", seen[2]);
        }

        [Fact]
        public void ABlankZoneParsesIntoAnEmptyCardWithoutDates()
        {
            string blank = string.Join("\n", Enumerable.Repeat(new string('<', 30), 3));
            // Three clean lines pass the reader's check; unlike the page reader's result there is
            // no blank-card error, and the holder's details in the settings become empty.
            string[] seen = Swipe(new[] { "mrz.txt=" + blank });
            Assert.Equal("||||X||||||||MRZ", seen[2]);
            Assert.Equal("settings   ", seen[3]);
        }

        [Fact]
        public void WithoutItsSettingsTheReaderIsUnavailableAndStartsNothing()
        {
            string[] seen = Swipe(new string[0], withSettings: false);
            Assert.Equal(new[] { " False" }, seen);
        }

        /// <summary>
        /// Makes a glass with the swipe settings (port 3), creates the reader in a fresh domain
        /// and swipes the items ("file=content"), one after the other; returns what was seen.
        /// </summary>
        private static string[] Swipe(string[] items, bool withSettings = true)
        {
            string glass = TestHost.NewTempDirectory();
            string previous = Environment.GetEnvironmentVariable("MMM_READER_GLASS");
            byte[] settings = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;
            Environment.SetEnvironmentVariable("MMM_READER_GLASS", glass);
            try
            {
                if (withSettings)
                {
                    File.WriteAllText(Path.Combine(glass, "swipe.txt"), "Connection.PortNumber=3\n");
                }

                return TestHost.InFreshDomain(RunReader, string.Join("\u0001", new[] { glass }.Concat(items)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MMM_READER_GLASS", previous);
                if (settings != null)
                {
                    File.WriteAllBytes(SettingsFile, settings);
                }
                else
                {
                    File.Delete(SettingsFile);
                }

                Directory.Delete(glass, true);
            }
        }

        private static string[] RunReader(string argument)
        {
            string[] parts = argument.Split('\u0001');
            string swipeFolder = Path.Combine(parts[0], "swipe");
            var received = new BlockingCollection<object>();
            var seen = new System.Collections.Generic.List<string>();

            // As CardReaderFactory.CreateReader(eReader.ReaderGemaltoSwipe, DataLoaded) does.
            Assembly dll = Assembly.Load("DalviVia.Readers.Gemalto.SwipeReader");
            var reader = (global::Shared.CardReader)Activator.CreateInstance(dll.GetType("DalviVia.Readers.Gemalto.SwipeReader.GemaltoSwipeReader"),
                new object[] { new Action<object>(received.Add) });
            try
            {
                seen.Add(reader.ID + " " + reader.IsAvailable);
                for (int i = 1; i < parts.Length; i++)
                {
                    string item = Path.Combine(swipeFolder, "item" + i);
                    Directory.CreateDirectory(item);
                    int split = parts[i].IndexOf('=');
                    File.WriteAllText(Path.Combine(item, parts[i].Substring(0, split)), parts[i].Substring(split + 1));
                    File.WriteAllText(Path.Combine(item, "ready"), string.Empty);
                    // The item is handled once its folder is taken in: wait for the next look.
                    if (received.TryTake(out object data, i == parts.Length - 1 ? 5000 : 1000))
                    {
                        Describe(data, seen);
                    }
                }
            }
            finally
            {
                reader.Dispose();
            }

            return seen.ToArray();
        }

        private static void Describe(object data, System.Collections.Generic.List<string> seen)
        {
            if (!(data is GemaltoSwipeReaderResult result))
            {
                seen.Add(data.GetType().Name + " " + data);
                return;
            }

            seen.Add(data.GetType().Name + " " + result.Type + " " + result.Reader + " " + result.MRZ);
            Card card = result.Parse();
            seen.Add(string.Join("|", card.Number, card.LastName, card.FirstName, card.MiddleName, card.Gender, card.IssuedBy,
                card.mrzNationality, card.DocTypeCode, card.DocType, card.mrzPersonalNumber,
                card.Birthdate?.ToString("yyyy-MM-dd"), card.ExpirationDate?.ToString("yyyy-MM-dd"), card.DataType));
            seen.Add("settings " + ExternalConfig.Number + " " + ExternalConfig.FirstName + " " + ExternalConfig.LastName);
        }
    }
}
