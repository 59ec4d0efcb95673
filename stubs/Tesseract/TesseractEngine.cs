// Stand-in replacement for the Tesseract .NET wrapper's TesseractEngine (namespace Tesseract),
// written from this program's callers (FaceDetector Orientator, ImageProcessing
// OrientationDetector); only the members they use. The work is handed on to Debian's `tesseract`
// command line program (packages tesseract-ocr, and tesseract-ocr-osd for orientation).
using System;
using System.IO;

namespace Tesseract
{
    public sealed class TesseractEngine : IDisposable
    {
        private const string OsdDataFile = "osd.traineddata";
        private bool disposed;

        /// <summary>
        /// Finds the tesseract command on PATH. The data folder is handed on (as --tessdata-dir)
        /// only when it exists and holds osd.traineddata; otherwise the command uses its own
        /// tessdata. The language is kept but not needed: orientation detection reads only the
        /// OSD data, whatever the language.
        /// </summary>
        public TesseractEngine(string datapath, string language, EngineMode engineMode)
        {
            ExecutablePath = FindExecutable("tesseract");
            if (ExecutablePath == null)
                throw new InvalidOperationException("The tesseract command was not found on PATH (Debian package tesseract-ocr).");
            if (!string.IsNullOrEmpty(datapath) && File.Exists(Path.Combine(datapath, OsdDataFile)))
                DataPath = Path.GetFullPath(datapath);
            Language = language;
            EngineMode = engineMode;
        }

        internal string ExecutablePath { get; }

        /// <summary>The caller's data folder, or null to let tesseract use its own.</summary>
        internal string DataPath { get; }

        internal string Language { get; }

        internal EngineMode EngineMode { get; }

        /// <summary>
        /// Takes the image. The work is done when the page's results are asked for, and the image
        /// must stay undisposed until then. The only mode, OsdOnly, is the one
        /// Page.DetectBestOrientation runs (`--psm 0`).
        /// </summary>
        public Page Process(Pix image, PageSegMode pageSegMode)
        {
            if (disposed) throw new ObjectDisposedException(nameof(TesseractEngine));
            if (image == null) throw new ArgumentNullException(nameof(image));
            return new Page(this, image);
        }

        internal void CheckNotDisposed()
        {
            if (disposed) throw new ObjectDisposedException(nameof(TesseractEngine));
        }

        private static string FindExecutable(string name)
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            foreach (string dir in path.Split(Path.PathSeparator))
            {
                if (dir.Length == 0) continue;
                foreach (string candidate in new[] { Path.Combine(dir, name), Path.Combine(dir, name + ".exe") })
                    if (File.Exists(candidate)) return candidate;
            }
            return null;
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
