using System;

namespace Shared
{
    /// <summary>
    /// Base of every reader. Serial readers hand their data on through Loaded; plug-in readers are
    /// created by name with a constructor taking an Action&lt;object&gt; that receives their data.
    /// </summary>
    public abstract class CardReader : IDisposable
    {
        public delegate void LoadedEventHandler(object data);

        public event LoadedEventHandler Loaded;

        public virtual string ID => string.Empty;

        public virtual bool IsAvailable => Enabled;

        public virtual bool Enabled { get; set; }

        public virtual string SerialNumber { get; set; }

        public virtual void Dispose()
        {
        }

        protected void OnLoaded(object data)
        {
            Loaded?.Invoke(data);
        }
    }

    /// <summary>
    /// Turns a scan (text or a reader result) into a card and announces it.
    /// </summary>
    public interface ICardIssuingService
    {
        void Process(object data);
    }

    /// <summary>
    /// What the program asks of a page reader: the validity LED and a manual image capture.
    /// </summary>
    public interface IPageReader
    {
        void ChangeLed(bool? isValid);

        void SetManualImageScan();
    }

    /// <summary>
    /// A reader that can also recognise text (OCR) on images taken by another reader.
    /// </summary>
    public interface IOcrModule
    {
        bool TwoSidesOcr { get; }

        void LoadImages(System.Collections.Generic.Dictionary<DalviVia.Readers.Core.ImagesType, byte[]> images);

        void TryOcrOnFrontImages();

        void TryOcrOnBackImages();

        bool OcrSuccess();

        void HandleResult();
    }
}
