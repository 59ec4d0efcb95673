/*
 * Crops a signature from a document photo using position templates. LoadImage rescales the photo
 * so its longer side is 1500 pixels and records its orientation. SelectTemplates then filters the
 * embedded JSON templates by the static card's jurisdiction, document type, that orientation and
 * issue year. CropAndSaveSignatures cuts the chosen template's rectangle from the rescaled image
 * and writes it to the configured signature path. LoadImage must run first, since orientation is
 * part of the filter, and cropping does nothing until both image and template are set.
 */
using SELVARIA.Shared;
using DalviVia.Configuration.WizzForms;
using DalviVia.UI.Notifications;
using DalviVia.Utils;
using ImageProcessing.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ImageProcessing.DocTemplates
{
    /// <summary>
    /// One template entry from the JSON resource; Signature holds the crop rectangle, and
    /// SerialYear is used to bracket the card's issue year.
    /// </summary>
    public class Model
    {
        public int Id { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public bool IsHorizontal { get; set; }

        public int? SerialYear { get; set; }
        public Position Signature { get; set; }
    }

    public class Position
    {
        public int X { get; set; }
        public int Y { get; set; }

        public int W { get; set; }
        public int H { get; set; }
    }

    public class SignatureCapturer : IDisposable
    {
        private Bitmap Image = null;
        private bool IsHorizontal = false;
        private Model Template = null;

        /// <summary>
        /// Shared by every instance; SelectTemplates reads it and does nothing while it is null.
        /// </summary>
        public static Card card;

        public SignatureCapturer()
        {
            Image = null;
        }

        public void Dispose()
        {
            Image?.Dispose();
        }

        public void SelectTemplates()
        {
            if (card == null) return;

            string state = card.JurisdictionCodeAbbr;
            string docType = card.DocTypeCode;
            var issueDate = card.IssueDate;

            List<Model> query;
            List<Model> list = JsonConvert.DeserializeObject<Model[]>(Resources.templates)
                .Where(x => x.State == state && x.Type == docType && x.IsHorizontal == IsHorizontal)
                .OrderBy(x => x.SerialYear).ToList();

            // beg and end bracket the issue year among the ascending template years. With years
            // 2010, 2016 and 2020 and issue year 2018, beg becomes 2016 and end becomes 2020; with
            // 2016 both become 2016; past the last year only beg is set. Without an issue date,
            // year is -1, so for non-negative template years only end takes the first year.
            // Templates with a null SerialYear match neither.
            int beg = 0;
            int end = -1;
            int year = issueDate.HasValue ? issueDate.Value.Year : -1;
            int t;

            foreach (var it in list)
            {
                if (it.SerialYear.HasValue)
                {
                    t = it.SerialYear.Value;
                    if (year >= t)
                    {
                        beg = t;
                    }
                    if (year <= t)
                    {
                        end = t;
                        break;
                    }
                }
            }

            query = list.Where(x => x.SerialYear == beg || x.SerialYear == end).ToList();

            if (query.Count > 0)
            {
                // The list is sorted by year, so the earlier bracketing year wins.
                Template = query[0];
            }
        }

        public void LoadImage(byte[] image)
        {
            using (Bitmap source = image.ToBitmap())
            {
                // Orientation feeds the template filter. The longer side is scaled to 1500 and the
                // other keeps the aspect ratio, so 3000x2000 becomes 1500x1000; a square image
                // counts as vertical.
                IsHorizontal = source.Width > source.Height;
                int w; int h;
                if (IsHorizontal)
                {
                    w = 1500;
                    h = (int)(((float)w / source.Width) * source.Height);
                }
                else
                {
                    h = 1500;
                    w = (int)(((float)h / source.Height) * source.Width);
                }
                this.Image = source.ChangeBitmapResolution(w, h);
            }
        }

        public void CropAndSaveSignatures()
        {
            if (Image == null || Template == null) return;

            var imagePath = ExternalConfig.PathToSignature;
            if (string.IsNullOrEmpty(imagePath)) return;

            int w = Template.Signature.W;
            int h = Template.Signature.H;
            int x = Template.Signature.X;
            int y = Template.Signature.Y;
            // Template coordinates are in pixels of the rescaled image, not of the original bytes.
            Rectangle rect = new Rectangle(x, y, w, h);

            using (Bitmap signature = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(signature))
                {
                    g.DrawImage(Image, new Rectangle(0, 0, signature.Width, signature.Height), rect, GraphicsUnit.Pixel);
                }

                var format = ImageFormat.Jpeg;

                // The extension match is case-sensitive; anything else, such as ".JPG", keeps the
                // JPEG default.
                switch (Path.GetExtension(imagePath))
                {
                    case ".jpg": format = ImageFormat.Jpeg; break;
                    case ".png": format = ImageFormat.Png; break;
                    case ".bmp": format = ImageFormat.Bmp; break;
                }

                signature.Save(imagePath, format);

                NotificationManager.Instance.NotifyInfo(string.Format(Resources.SignatureHasBeenSaved, imagePath));
            }
        }
    }

}
