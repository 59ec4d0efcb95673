// Stands in for the page-reader SDK: the device itself. The reader's glass is a folder named by
// the environment variable MMM_READER_GLASS; what is put there is what the reader sees, and what
// the reader shows (its LED) or keeps (its settings) is written there.
//
//   $MMM_READER_GLASS/
//     scanners.txt      serial numbers of the connected readers, one a line (GetConnectedScanners)
//     settings.txt      the reader's settings as "field.path=value" lines, e.g.
//                       "puDataToSend.compression=100" (GetSettings reads it, all zero without it;
//                       UpdateSettings writes it). Kept, not acted on.
//     plugins.txt       the enabled barcode plug-ins ("PDF417", "1DBarcodes"), one a line
//                       (IsPluginEnabled reads it, EnablePlugin writes it)
//     led.txt           written by Signals.SignalEvent: "state=<number> <name>" and "timeout=<n>"
//     swipe.txt         the swipe reader's settings: "Connection.PortNumber=<n>"
//     <document>/       a document put on the glass, read once the folder holds a file "ready";
//                       deleting the folder takes it off the glass (putting it back reads it again)
//       visible_front, visible_rear, ir_front, ir_rear, uv_front, uv_rear (.png .jpg .jpeg .bmp)
//                       the side images under visible, infrared and ultraviolet light (Bitmap)
//       mrz.txt         2 or 3 lines of a machine-readable zone on the front (mrz_rear.txt: on the
//                       rear), decoded with its check digits computed (CodelineData)
//       pdf417_front.txt, pdf417_rear.txt   a PDF417 barcode's payload on that side, handed over
//                       as its bytes (DF_ISO8859_1) with puFieldName "side1" / "side2"; read only
//                       while the plug-in "PDF417" is enabled
//       barcode1d.txt, postnet.txt, gs1databar.txt   a 1D barcode's text (DF_ASCII) as
//                       DT_BARCODE, DT_POSTNET, DT_GS1_DATABAR; only with the plug-in "1DBarcodes"
//       DT_RF_CODELINE.txt   the zone read from the chip (CodelineData)
//       DT_RF_<name>.<any>   other chip files by their data type, as bytes, e.g.
//                       DT_RF_DATA_GROUP_1.bin, DT_RF_PORTRAIT.jp2
//       rf.txt          "DT_RF_<name>=<value>" lines: check results (ValidationCode names),
//                       authentication results (TriState names) and text fields
//     swipe/<item>/     an item swiped through the swipe reader, read once it holds "ready":
//       mrz.txt (a zone, CodelineData) or tracks.txt (3 lines of a magnetic stripe, MsrData)
//
// A document raises, on the reader's thread: eDOC_ON_WINDOW; the images (front visible, infrared,
// ultraviolet, then the rear ones); the zone; the barcodes; the chip items; eEND_OF_DOC. A file
// that cannot be read is reported to the warning callback and left out.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using MMM.Readers.FullPage;
using MMM.Readers.Modules.RF;
using MMM.Readers.Modules.Swipe;

namespace MMM.Readers
{
    internal static class Glass
    {
        internal const string Variable = "MMM_READER_GLASS";
        internal const string SwipeFolderName = "swipe";

        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp" };

        private static readonly KeyValuePair<string, DataType>[] Images =
        {
            new KeyValuePair<string, DataType>("visible_front", DataType.DT_IMAGE_VISIBLE_FRONT),
            new KeyValuePair<string, DataType>("ir_front", DataType.DT_IMAGE_IR_FRONT),
            new KeyValuePair<string, DataType>("uv_front", DataType.DT_IMAGE_BLACK_FRONT),
            new KeyValuePair<string, DataType>("visible_rear", DataType.DT_IMAGE_VISIBLE_REAR),
            new KeyValuePair<string, DataType>("ir_rear", DataType.DT_IMAGE_IR_REAR),
            new KeyValuePair<string, DataType>("uv_rear", DataType.DT_IMAGE_BLACK_REAR)
        };

        private static readonly KeyValuePair<string, DataType>[] Barcodes1D =
        {
            new KeyValuePair<string, DataType>("barcode1d.txt", DataType.DT_BARCODE),
            new KeyValuePair<string, DataType>("postnet.txt", DataType.DT_POSTNET),
            new KeyValuePair<string, DataType>("gs1databar.txt", DataType.DT_GS1_DATABAR)
        };

        /// <summary>The glass folder; null when the variable is unset or the folder is missing (no reader).</summary>
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(Variable);
                return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? folder : null;
            }
        }

        internal static string SettingsPath => Path.Combine(Folder ?? string.Empty, "settings.txt");

        internal static string SwipeSettingsPath => Path.Combine(Folder ?? string.Empty, "swipe.txt");

        internal static string SwipeFolder => Folder == null ? null : Path.Combine(Folder, SwipeFolderName);

        internal static string[] Scanners()
        {
            string folder = Folder;
            string file = folder == null ? null : Path.Combine(folder, "scanners.txt");
            if (file == null || !File.Exists(file))
            {
                return new string[0];
            }

            return File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
        }

        internal static string[] Plugins()
        {
            string folder = Folder;
            string file = folder == null ? null : Path.Combine(folder, "plugins.txt");
            return file != null && File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()
                : new string[0];
        }

        internal static void SetPlugin(string name, bool enable)
        {
            string[] plugins = Plugins().Where(p => p != name).Concat(enable ? new[] { name } : new string[0]).ToArray();
            SettingsFile.WriteAllText(Path.Combine(Folder, "plugins.txt"), string.Join("\n", plugins) + "\n");
        }

        internal static ErrorCode WriteLed(int state, string name, int timeout)
        {
            string folder = Folder;
            if (folder == null)
            {
                return ErrorCode.eScannerNotFound;
            }

            SettingsFile.WriteAllText(Path.Combine(folder, "led.txt"), "state=" + state + " " + name + "\ntimeout=" + timeout + "\n");
            SdkLog.Write("LED: " + state + " " + name);
            return ErrorCode.eNone;
        }

        internal static void ScanDocument(string folder, Action<EventCode> raiseEvent, Action<DataType, object> raiseData)
        {
            raiseEvent(EventCode.eDOC_ON_WINDOW);

            foreach (var image in Images)
            {
                string file = ImageExtensions.Select(e => Path.Combine(folder, image.Key + e)).FirstOrDefault(File.Exists);
                Bitmap bitmap = file == null ? null : Read(file, LoadBitmap);
                if (bitmap != null)
                {
                    raiseData(image.Value, bitmap);
                    bitmap.Dispose();
                }
            }

            foreach (var zone in new[] { "mrz.txt", "mrz_rear.txt" })
            {
                string[] lines = Read(Path.Combine(folder, zone), File.ReadAllLines);
                if (lines != null)
                {
                    raiseData(DataType.DT_MRZ, CodelineDecoder.Decode(lines, zone == "mrz_rear.txt", 0));
                }
            }

            if (Reader.IsPluginOn("PDF417"))
            {
                foreach (var side in new[] { "front", "rear" })
                {
                    byte[] payload = Read(Path.Combine(folder, "pdf417_" + side + ".txt"), File.ReadAllBytes);
                    if (payload != null)
                    {
                        raiseData(DataType.DT_PDF417, new PluginData
                        {
                            puFieldName = side == "front" ? "side1" : "side2",
                            puData = payload,
                            puDataFormat = DataFormat.DF_ISO8859_1,
                            puFeatureName = "PDF417"
                        });
                    }
                }
            }

            if (Reader.IsPluginOn("1DBarcodes"))
            {
                foreach (var barcode in Barcodes1D)
                {
                    string text = Read(Path.Combine(folder, barcode.Key), File.ReadAllText);
                    if (text != null)
                    {
                        raiseData(barcode.Value, new PluginData
                        {
                            puFieldName = string.Empty,
                            puData = text.TrimEnd('\r', '\n'),
                            puDataFormat = DataFormat.DF_ASCII,
                            puFeatureName = "1DBarcodes"
                        });
                    }
                }
            }

            ScanChip(folder, raiseData);
            raiseEvent(EventCode.eEND_OF_DOC);
        }

        private static void ScanChip(string folder, Action<DataType, object> raiseData)
        {
            string[] codeline = Read(Path.Combine(folder, "DT_RF_CODELINE.txt"), File.ReadAllLines);
            if (codeline != null)
            {
                raiseData(DataType.DT_RF_CODELINE, CodelineDecoder.Decode(codeline, false, 1));
            }

            foreach (string file in Directory.GetFiles(folder, "DT_RF_*").OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (name == "DT_RF_CODELINE")
                {
                    continue;
                }

                if (!Enum.TryParse(name, out DataType type) || type == DataType.DT_RF_CODELINE)
                {
                    Reader.RaiseWarning(WarningCode.eFileNotRead, file + ": no such chip data type");
                    continue;
                }

                byte[] bytes = Read(file, File.ReadAllBytes);
                if (bytes != null)
                {
                    raiseData(type, bytes);
                }
            }

            string[] values = Read(Path.Combine(folder, "rf.txt"), File.ReadAllLines);
            foreach (string line in values ?? new string[0])
            {
                int split = line.IndexOf('=');
                DataType type = 0;
                object value = split > 0 && Enum.TryParse(line.Substring(0, split).Trim(), out type)
                    ? ChipValue(type, line.Substring(split + 1).Trim())
                    : null;

                if (value == null)
                {
                    if (line.Trim().Length > 0)
                    {
                        Reader.RaiseWarning(WarningCode.eFileNotRead, "rf.txt: " + line);
                    }

                    continue;
                }

                raiseData(type, value);
            }
        }

        /// <summary>The payload of a chip value by the kind of its data type; null when it does not fit.</summary>
        private static object ChipValue(DataType type, string text)
        {
            int kind = (int)type / 100;
            if (kind == 2 && Enum.TryParse(text, out ValidationCode code))
            {
                return code;
            }

            if (kind == 3 && Enum.TryParse(text, out TriState state))
            {
                return state;
            }

            return kind == 4 ? text : null;
        }

        internal static bool Swipe(string folder, Modules.Swipe.Swipe.DataDelegate raiseData)
        {
            string[] zone = Read(Path.Combine(folder, "mrz.txt"), File.ReadAllLines);
            string[] tracks = Read(Path.Combine(folder, "tracks.txt"), File.ReadAllLines);
            try
            {
                if (zone != null)
                {
                    raiseData(SwipeItem.Codeline, CodelineDecoder.Decode(zone, false, 0));
                }

                if (tracks != null)
                {
                    raiseData(SwipeItem.MagneticStripe, new MsrData
                    {
                        Track1 = tracks.Length > 0 ? tracks[0] : string.Empty,
                        Track2 = tracks.Length > 1 ? tracks[1] : string.Empty,
                        Track3 = tracks.Length > 2 ? tracks[2] : string.Empty
                    });
                }
            }
            catch (Exception e)
            {
                SdkLog.Write("Callback failed: " + e);
            }

            return true;
        }

        /// <summary>The bitmap in memory, with the file's resolution, so that the file stays free.</summary>
        private static Bitmap LoadBitmap(string file)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(file)))
            using (var image = Image.FromStream(stream))
            {
                var bitmap = new Bitmap(image);
                bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                return bitmap;
            }
        }

        /// <summary>The file read by read; null when it is missing, or unreadable (then a warning).</summary>
        private static T Read<T>(string file, Func<string, T> read) where T : class
        {
            if (!File.Exists(file))
            {
                return null;
            }

            try
            {
                return read(file);
            }
            catch (Exception e)
            {
                Reader.RaiseWarning(WarningCode.eFileNotRead, file + ": " + e.Message);
                return null;
            }
        }
    }
}
