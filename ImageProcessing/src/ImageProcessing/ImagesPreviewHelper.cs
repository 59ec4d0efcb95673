using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalviVia.Readers.Core;
using DalviVia.WF.Logging;

namespace ImageProcessing
{
    /// <summary>
    /// The save-image preview (setting ShowSaveImageDialog): shows the images of a scan before they
    /// are saved and lets the user choose which of them to keep. It works on the caller's live
    /// dictionary, so what the user drops is not saved.
    /// </summary>
    public class ImagesPreviewHelper
    {
        private readonly ReaderType _reader;
        private readonly Dictionary<ImagesType, byte[]> _images;

        public ImagesPreviewHelper(ReaderType reader, Dictionary<ImagesType, byte[]> images)
        {
            _reader = reader;
            _images = images;
        }

        /// <summary>
        /// Shows the preview as a modal dialog (on an STA thread of its own when the calling thread
        /// is not one) and waits for it. "Save" keeps the ticked images and removes the others from
        /// the dictionary; "Discard" or closing the window removes them all. When the dialog cannot
        /// be shown, the error is logged and every image is kept.
        /// </summary>
        public void HandleImages()
        {
            if (_images == null || _images.Count == 0)
                return;

            HashSet<ImagesType> kept = null;
            Exception error = null;
            ThreadStart ask = () =>
            {
                try
                {
                    kept = Ask();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            };

            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                ask();
            }
            else
            {
                var thread = new Thread(ask) { IsBackground = true, Name = "Images preview" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            }

            if (error != null)
            {
                GlobalLogger.Instance.Exception(error, "The images preview cannot be shown; all images are kept.", nameof(HandleImages));
                return;
            }

            foreach (var key in new List<ImagesType>(_images.Keys))
            {
                if (!kept.Contains(key))
                    _images.Remove(key);
            }
        }

        /// <summary>
        /// The image types the user keeps; none when the dialog is not closed with "Save".
        /// </summary>
        private HashSet<ImagesType> Ask()
        {
            using (var form = new ImagesPreviewForm(_reader, _images))
            {
                return form.ShowDialog() == DialogResult.OK ? form.Kept() : new HashSet<ImagesType>();
            }
        }

        /// <summary>
        /// One picture with a "Keep" box per image, and the Save and Discard buttons.
        /// </summary>
        private sealed class ImagesPreviewForm : Form
        {
            private const int PictureWidth = 320;
            private const int PictureHeight = 220;

            private readonly Dictionary<ImagesType, CheckBox> _boxes = new Dictionary<ImagesType, CheckBox>();
            private readonly List<Image> _pictures = new List<Image>();

            public ImagesPreviewForm(ReaderType reader, Dictionary<ImagesType, byte[]> images)
            {
                Text = "Save scanned images";
                StartPosition = FormStartPosition.CenterScreen;
                TopMost = true;
                MinimizeBox = false;
                ShowInTaskbar = false;
                ClientSize = new Size(Math.Min(images.Count, 3) * (PictureWidth + 16) + 24, PictureHeight + 110);

                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(8) };
                foreach (var image in images)
                    panel.Controls.Add(CreateItem(reader, image.Key, image.Value));

                var save = new Button { Text = "Save", DialogResult = DialogResult.OK, AutoSize = true };
                var discard = new Button { Text = "Discard", DialogResult = DialogResult.Cancel, AutoSize = true };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(8) };
                buttons.Controls.Add(discard);
                buttons.Controls.Add(save);

                Controls.Add(panel);
                Controls.Add(buttons);
                AcceptButton = save;
                CancelButton = discard;
            }

            public HashSet<ImagesType> Kept()
            {
                var kept = new HashSet<ImagesType>();
                foreach (var box in _boxes)
                {
                    if (box.Value.Checked)
                        kept.Add(box.Key);
                }
                return kept;
            }

            private Control CreateItem(ReaderType reader, ImagesType key, byte[] data)
            {
                string name = ImageTypeCorresponding.GetCorrespondString(reader, key);
                if (string.IsNullOrEmpty(name))
                    name = key.ToString();

                var item = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Margin = new Padding(4) };
                var picture = new PictureBox { Size = new Size(PictureWidth, PictureHeight), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
                Image image = Decode(data);
                if (image != null)
                {
                    _pictures.Add(image);
                    picture.Image = image;
                }
                var box = new CheckBox { Text = "Keep " + name, Checked = true, AutoSize = true };
                _boxes[key] = box;
                item.Controls.Add(picture);
                item.Controls.Add(box);
                return item;
            }

            /// <summary>
            /// An independent copy of the image, or null when the bytes are no image (it is then
            /// offered without a picture).
            /// </summary>
            private static Image Decode(byte[] data)
            {
                if (data == null)
                    return null;
                try
                {
                    using (var stream = new MemoryStream(data))
                    using (var decoded = Image.FromStream(stream))
                        return new Bitmap(decoded);
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    foreach (var picture in _pictures)
                        picture.Dispose();
                    _pictures.Clear();
                }
                base.Dispose(disposing);
            }
        }
    }
}
