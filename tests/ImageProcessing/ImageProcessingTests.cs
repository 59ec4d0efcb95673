/*
 * Tests image processing: orientation detection on drawn text, decoding JPEG 2000 files made by
 * the opj_compress encoder, saving scan images into folders and names taken from settings, and
 * cutting a signature out of a card by a template chosen for that card. The saving and cutting
 * tests set static settings and singletons. Each therefore runs its worker, SaveScans or
 * CutSignatures, in a fresh application domain through TestHost.InFreshDomain and compares the
 * string array it returns. Document, Jpeg and Nearest build the test pictures and read colours
 * back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DalviVia.Configuration.WizzForms;
using DalviVia.ImageProcessing;
using DalviVia.Readers.Core;
using DalviVia.Utils;
using ImageProcessing;
using ImageProcessing.DocTemplates;
using ImageProcessing.Save;
using SELVARIA.Shared;
using Tesseract;
using Xunit;

namespace WizzForms.Tests.ImageProcessing
{
    public class ImageProcessingTests
    {
        [Fact]
        public void TheOrientationOfATurnedDocumentIsReported()
        {
            var detector = new OrientationDetector();
            using (Bitmap upright = Document(), turned = Document())
            {
                // Rotate90FlipNone turns the page a quarter turn clockwise, which the detector is
                // expected to report as PageRight.
                turned.RotateFlip(RotateFlipType.Rotate90FlipNone);
                Assert.Equal(Orientation.PageUp, detector.DetectOrientation(upright));
                // ScanImagesKeeper turns a PageRight image by 270 degrees to set it upright.
                Assert.Equal(Orientation.PageRight, detector.DetectOrientation(turned));
            }
        }

        [Fact]
        public void AJpeg2000FileIsTurnedIntoAJpeg()
        {
            string directory = TestHost.NewTempDirectory();
            try
            {
                // The left half is red and the right half blue, so the decoded colours show that
                // the halves stayed in place.
                using (var source = new Bitmap(64, 48, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(source))
                    {
                        g.Clear(Color.Red);
                        g.FillRectangle(Brushes.Blue, 32, 0, 32, 48);
                    }
                    source.Save(Path.Combine(directory, "in.bmp"), ImageFormat.Bmp);
                }
                // opj_compress must be on the PATH and works with relative names in the test
                // folder. Its output is read to the end before waiting, so a full pipe cannot
                // stall it.
                var info = new ProcessStartInfo("opj_compress", "-i in.bmp -o in.jp2") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = directory };
                using (var compress = Process.Start(info))
                {
                    compress.StandardOutput.ReadToEnd();
                    compress.WaitForExit();
                    Assert.Equal(0, compress.ExitCode);
                }

                byte[] jpeg = ImageUtils.ConvertJpg2ToJpg(File.ReadAllBytes(Path.Combine(directory, "in.jp2")));

                using (var decoded = new Bitmap(new MemoryStream(jpeg)))
                {
                    Assert.Equal(ImageFormat.Jpeg, decoded.RawFormat);
                    Assert.Equal(new Size(64, 48), decoded.Size);
                    // x 10 and x 54 lie well inside the red 0–31 and blue 32–63 halves, away from
                    // the seam where JPEG blends colours.
                    Assert.Equal(Color.Red.ToArgb(), Nearest(decoded.GetPixel(10, 24)));
                    Assert.Equal(Color.Blue.ToArgb(), Nearest(decoded.GetPixel(54, 24)));
                }
                // Bytes that are not an image give null rather than an exception.
                Assert.Null(ImageUtils.ConvertJpg2ToJpg(new byte[] { 1, 2, 3 }));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Settings in memory only. Face and signature images, the front of an unrecognized scan
        /// with a profile and a hotkey capture are saved without a notification while front and
        /// back saving are off; an unrecognized scan always ends in one, which needs WPF.
        /// </summary>
        [Fact]
        public void AScansImagesAreSavedToTheConfiguredFoldersUnderTheConfiguredNames()
        {
            string root = TestHost.NewTempDirectory();
            try
            {
                // SaveScans returns the unrecognized scan's base name first, the notice
                // exception's message second, and then each saved file as its relative path and
                // size.
                string[] saved = TestHost.InFreshDomain(SaveScans, root);

                string unrecognized = saved[0];
                // Widths tell the sources apart: 40 is the face, 50x20 the signature, 48 the
                // front, 44 the hotkey capture, and 52 and 56 the unrecognized front and back. The
                // front at 60 and the infrared at 64 are absent.
                Assert.Equal(new[]
                {
                    "faces/Smith_John_D123_Face.jpg 40x30",
                    "images/Hotkey capture.jpg 44x30",
                    "images/Smith_John_D123_Scan.jpg 48x30",
                    "images/" + unrecognized + ".jpg 52x30",
                    "images/" + unrecognized + "_Back.jpg 56x30",
                    "signatures/Smith_John_D123_Signature.jpg 50x20"
                }, saved.Skip(2).OrderBy(x => x, StringComparer.Ordinal));
                // The infrared image of the unrecognized scan is left out; the notice that follows
                // the save needs WPF.
                Assert.Contains("PresentationFramework", saved[1]);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheSignatureIsCutByTheTemplateOfTheCardsStateTypeAndIssueYear()
        {
            string directory = TestHost.NewTempDirectory();
            try
            {
                Assert.Equal(new[]
                {
                    "500x150 Red",   // CA DL issued 2012: the 2000 template, the latest not after it
                    "460x130 Blue",  // issued 2019: the 2018 template
                    "500x150 Red",   // no issue date: the earliest
                    "none"           // no template for a TX ID
                }, TestHost.InFreshDomain(CutSignatures, directory));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        private static string[] SaveScans(string root)
        {
            var settings = AssemblySettings.Default;
            settings.PathSaveImage = Path.Combine(root, "images");
            settings.PathSaveFace = Path.Combine(root, "faces");
            settings.PathSaveSignature = Path.Combine(root, "signatures");
            settings.TypeSaveFormat = ".jpg";
            settings.FirstName = "John";
            settings.LastName = "Smith";
            settings.Number = "D123";
            settings.EnableFrontSave = false;
            settings.EnableBackSave = false;
            settings.EnableSaveFace = false;
            settings.EnableSaveSignature = false;
            // With this template, the scan name is the last name, first name and number joined by
            // underscores: Smith_John_D123.
            AssemblyUtilsSettings.Default.TemplateFileName = "LastName_FirstName_Number";
            AssemblyUtilsSettings.Default.EnableCustomFileFormat = false;

            var keeper = ScanImagesKeeper.Instance;
            keeper.RefreshImageSettings(false, false, true, true, true, true);
            keeper.Add(ImagesType.Face, Jpeg(40));
            keeper.Add(ImagesType.Signature, Jpeg(50, 20));
            keeper.Add(ImagesType.Normal, Jpeg(60)); // front saving is off
            // Face and signature are written though their enable flags are off; the front is not,
            // because front saving is off.
            keeper.Save(isMrz: false, waitAddImage: false, reader: ReaderType.None, needSave: true);

            keeper.Refresh();
            keeper.Add(ImagesType.Normal, Jpeg(48));
            // SaveFront writes the 48-wide front under the scan name with _Scan.
            keeper.SaveFront();

            ImageSaver.SetNameFile("Hotkey capture");
            // The name set just before is used in place of the template name, as the Hotkey
            // capture file shows.
            ImageSaver.Save(new Dictionary<string, byte[]> { { "Scan_Front", Jpeg(44) } });

            settings.EnableFrontSave = true;
            settings.EnableBackSave = true;
            keeper.Refresh();
            keeper.Add(ImagesType.Normal, Jpeg(52));
            keeper.Add(ImagesType.NormalBack, Jpeg(56));
            keeper.Add(ImagesType.Ir, Jpeg(64));
            // Record.Exception catches the notice failure so the files are still listed; the
            // message goes back in the result.
            Exception notice = Record.Exception(() => keeper.SaveAsUnrecognized());

            // The expected base name is rebuilt from ScanTime in day-month-year,
            // hour-minute-second form.
            var result = new List<string> { "Unrecognized_" + ExternalConfig.ScanTime.ToString("dd-MM-yyyy_HH-mm-ss"), notice?.Message ?? "no exception" };
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                using (var image = new Bitmap(file))
                    result.Add(file.Substring(root.Length + 1) + " " + image.Width + "x" + image.Height);
            }
            return result.ToArray();
        }

        private static string[] CutSignatures(string directory)
        {
            // A 3000 x 1892 card is cut from its 1500 x 946 copy, so the areas of the 2000 and the
            // 2018 CA DL templates are marked at twice their coordinates.
            byte[] card;
            // Halving the card gives 1500 x 946. The red rectangle becomes 500 x 150 at 560, 700
            // and the blue one 460 x 130 at 40, 780, the sizes the expected crops have.
            using (var bitmap = new Bitmap(3000, 1892))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Red, 1120, 1400, 1000, 300);
                    g.FillRectangle(Brushes.Blue, 80, 1560, 920, 260);
                }
                card = bitmap.ToByteArray();
            }

            ExternalConfig.PathToSignature = Path.Combine(directory, "signature.png");
            var cards = new[]
            {
                new Card { JurisdictionCodeAbbr = "CA", DocTypeCode = "DL", IssueDate = new DateTime(2012, 5, 1) },
                new Card { JurisdictionCodeAbbr = "CA", DocTypeCode = "DL", IssueDate = new DateTime(2019, 5, 1) },
                new Card { JurisdictionCodeAbbr = "CA", DocTypeCode = "DL" },
                new Card { JurisdictionCodeAbbr = "TX", DocTypeCode = "ID", IssueDate = new DateTime(2019, 5, 1) }
            };
            var result = new List<string>();
            foreach (Card scanned in cards)
            {
                // Deleting the file first means a missing file after the cut shows that no
                // template matched.
                File.Delete(ExternalConfig.PathToSignature);
                // The card is set in a static field before the capturer is built.
                SignatureCapturer.card = scanned;
                using (var capturer = new SignatureCapturer())
                {
                    capturer.LoadImage(card);
                    // Templates are chosen by state, document type and issue year.
                    capturer.SelectTemplates();
                    // The notice after the save needs WPF.
                    Record.Exception(() => capturer.CropAndSaveSignatures());
                }

                if (!File.Exists(ExternalConfig.PathToSignature))
                {
                    result.Add("none");
                    continue;
                }
                using (var signature = new Bitmap(new MemoryStream(File.ReadAllBytes(ExternalConfig.PathToSignature))))
                {
                    // The centre colour shows which rectangle the crop covered.
                    Color centre = signature.GetPixel(signature.Width / 2, signature.Height / 2);
                    result.Add(signature.Width + "x" + signature.Height + " " + (centre.R > centre.B ? "Red" : "Blue"));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Ten lines of large text, black on white.
        /// </summary>
        private static Bitmap Document()
        {
            var bitmap = new Bitmap(1400, 1000);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 34))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 10; i++)
                    g.DrawString("The quick brown fox jumps over the lazy dog " + i, font, Brushes.Black, 40, 40 + i * 90);
            }
            return bitmap;
        }

        /// <summary>
        /// The width, with a height of 30 unless given, identifies each source image among the
        /// saved files.
        /// </summary>
        private static byte[] Jpeg(int width, int height = 30)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Gray);
                return bitmap.ToByteArray();
            }
        }

        private static int Nearest(Color c)
        {
            // A colour with one channel above 200 and the others below 60 counts as pure red or
            // blue. Any other colour passes through, so a failed check shows the real value.
            return (c.R > 200 && c.G < 60 && c.B < 60 ? Color.Red : c.B > 200 && c.R < 60 && c.G < 60 ? Color.Blue : c).ToArgb();
        }
    }
}
