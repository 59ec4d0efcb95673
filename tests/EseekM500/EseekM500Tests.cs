using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DalviVia.Detection.Mrz;
using DalviVia.EseekM500;
using DalviVia.Utils;
using Xunit;

namespace WizzForms.Tests.EseekM500
{
    /// <summary>
    /// The M500 reader itself (M500PageReader) owns a ScanProcessor, which Mono cannot load, so its
    /// jobs are not run here; these tests run what it rests on: the MRZ search on its images and
    /// the check that a card's five parts have all arrived.
    /// </summary>
    public class EseekM500Tests
    {
        private static readonly string[] Passport =
        {
            "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<",
            "L898902C36UTO7408122F1204159ZE184226B<<<<<10"
        };

        private static readonly string[] IdCard =
        {
            "I<UTOD231458907<<<<<<<<<<<<<<<",
            "7408122F1204159UTO<<<<<<<<<<<6",
            "ERIKSSON<<ANNA<MARIA<<<<<<<<<<"
        };

        [Fact]
        public void TheMrzOfAPassportPageIsReadAndAPageWithoutOneGivesNothing()
        {
            using (var processor = new MrzImageProcessor())
            {
                Assert.Equal(string.Join("\n", Passport), processor.Process(Page(1500, 1056, 48, Passport, false)));
                Assert.Equal(string.Empty, processor.Process(Page(1500, 1056, 48, null, false)));
            }
        }

        [Fact]
        public void OnlyAZoneWhoseCheckDigitsHoldIsKeptAndAnUpsideDownCardIsReadAsTheReaderHandsItOn()
        {
            using (var processor = new MrzImageProcessor())
            {
                // The document number's check digit 6 written as 5.
                var wrong = new[] { Passport[0], Passport[1].Replace("C36", "C35") };
                Assert.Equal(string.Empty, processor.Process(Page(1500, 1056, 48, wrong, false)));

                // A TD1 card at the scanner's size, turned 180 degrees, scaled to 1500 pixels and
                // made a JPEG as the M500 reader does before the search.
                using (var card = new Bitmap(new MemoryStream(Page(2048, 1286, 76, IdCard, true))))
                using (var scaled = card.Resize(1500))
                {
                    Assert.Equal(string.Join("\n", IdCard), processor.Process(scaled.ToByteArray()));
                }
            }
        }

        [Fact]
        public void ACardIsCompleteOnlyOnceAllFivePartsHaveArrived()
        {
            var flags = new FlagResult();
            flags.Magnetic = true;
            flags.Barcode2D = true;
            flags.Rgb = true;
            flags.Ir = true;
            Assert.False(flags.IsResultReady());
            flags.Uv = true;
            Assert.True(flags.IsResultReady());

            flags.Refresh();
            Assert.False(flags.IsResultReady());
        }

        /// <summary>
        /// A PNG page with a heading, a photo area and, when given, the MRZ lines at its foot in
        /// DejaVu Sans Mono of the given pixel size.
        /// </summary>
        private static byte[] Page(int width, int height, int mrzSize, string[] mrz, bool upsideDown)
        {
            using (var page = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(page))
                using (var text = new Font("DejaVu Sans", height / 30, GraphicsUnit.Pixel))
                using (var mono = new Font("DejaVu Sans Mono", mrzSize, GraphicsUnit.Pixel))
                {
                    Assert.Equal("DejaVu Sans Mono", mono.Name);
                    g.Clear(Color.FromArgb(232, 238, 228));
                    g.DrawString("PASSPORT / PASSEPORT   UTOPIA", text, Brushes.DarkBlue, width / 25, height / 20);
                    g.FillRectangle(Brushes.Gray, width / 25, height / 6, width / 4, height / 2);
                    g.DrawString("Surname: ERIKSSON\nGiven names: ANNA MARIA\nDate of birth: 12 AUG 1974", text, Brushes.Black, width / 3, height / 6);
                    for (int i = 0; mrz != null && i < mrz.Length; i++)
                    {
                        g.DrawString(mrz[i], mono, Brushes.Black, width / 40, height - (mrz.Length - i + 0.5f) * mrzSize * 1.4f);
                    }
                }
                if (upsideDown)
                {
                    page.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }
                using (var ms = new MemoryStream())
                {
                    page.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }
    }
}
