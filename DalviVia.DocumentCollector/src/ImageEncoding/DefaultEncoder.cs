/*
 * Chooses the image format for scan images. A single lazily created DefaultEncoder holds one
 * IImageEncoder, JPEG at start, which SetEncoderType can replace with a PNG encoder. EncodeImage
 * hands each bitmap to whichever encoder is current. Swapping and encoding take the same lock, so
 * an encode never runs during a switch. GetExtension gives the file suffix for the chosen type.
 */
using System;
using System.Drawing;

namespace DalviVia.DocumentCollector.ImageEncoding
{
    enum EncoderType
    {
        Jpeg,
        Png
    }

    class DefaultEncoder
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance once, on the first read of Instance.
        /// </summary>
        private static readonly Lazy<DefaultEncoder> s_instance = new Lazy<DefaultEncoder>(() =>
        {
            return new DefaultEncoder();
        });

        public static DefaultEncoder Instance
        {
            get
            {
                return s_instance.Value;
            }
        }

        /// <summary>
        /// Starts with a JPEG encoder while _type keeps its default, the first enum member Jpeg, so
        /// GetExtension returns ".jpg" before any call to SetEncoderType.
        /// </summary>
        private DefaultEncoder()
        {
            _encoderImpl = new JpegImageEncoder();
        }

        private readonly object _sync = new object();

        IImageEncoder _encoderImpl;

        EncoderType _type;

        public void SetEncoderType(EncoderType type)
        {
            lock (_sync)
            {
                _type = type;

                switch (type)
                {
                    case EncoderType.Jpeg:
                        _encoderImpl = new JpegImageEncoder();
                        break;
                    case EncoderType.Png:
                        _encoderImpl = new PngImageEncoder();
                        break;
                    default:
                        throw new InvalidOperationException("Unknown image encoder type");
                }
            }
        }

        public byte[] EncodeImage(Bitmap bm)
        {
            lock (_sync)
            {
                return _encoderImpl.EncodeImage(bm);
            }
        }

        public string GetExtension()
        {
            switch (_type)
            {
                case EncoderType.Jpeg:
                    return ".jpg";
                case EncoderType.Png:
                    return ".png";
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    interface IImageEncoder
    {
        byte[] EncodeImage(Bitmap bm);
    }
}
