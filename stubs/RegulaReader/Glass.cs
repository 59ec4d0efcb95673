// Stands in for the document reader's device: what lies on its glass and what it recognises. The
// glass is a folder named by the environment variable REGULA_READER_GLASS:
//
//   $REGULA_READER_GLASS/
//     device.txt        present while a reader device is connected (IsDeviceReady, after Connect)
//     <document>/       a document the reader knows. It lies on the glass once the folder holds a
//                       file "ready" and is then scanned; deleting "ready" (or the folder) takes it
//                       off, putting it back scans it again. Images appended to the reader
//                       (AppendImage) are recognised as the document that holds the same image.
//       <light>.<ext>   a page image under one light, named by an eRPRM_Lights member, e.g.
//                       RPRM_Light_White_Full.jpg, RPRM_Light_IR_Front.png, RPRM_Light_UV.jpg (DalviVia.RegulaModule's
//                       names RPRM_Lights_IR, RPRM_Lights_UV_Vector too);
//                       .jpg .jpeg .png .bmp .tif, handed over as the file's bytes
//       <result>.xml, <result>.<n>.xml   the results of one eRPRM_ResultType as the reader's XML,
//                       in the order of n, e.g. RPRM_ResultType_OCRLexicalAnalyze.xml (015:
//                       RPRM_ResultType_MrzOcr_Result) holding Document_Field_Analysis_Info
//                       elements with Type (an eVisualFieldType number), LCID, Field_Visual and
//                       Field_MRZ
//       mrz.txt         the lines of the machine-readable zone, if the document has one
//       barcode.bin, barcode.<n>.bin   the decoded bytes of each barcode, in name order
//       <field>.<ext>   the image of a graphic field named by an eGraphicFieldType member, e.g.
//                       gf_Portrait.jpg, gf_Signature.png
//
// The number of results of a type is the number of its XML files, and for the page images
// (RPRM_ResultType_FileImage), the barcodes (RPRM_ResultType_BarCodes) and the graphic fields
// (RPRM_ResultType_Graphics) the number of those files. Other files are left out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace READERDEMO
{
    internal static class Glass
    {
        internal const string Variable = "REGULA_READER_GLASS";

        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff" };

        /// <summary>The glass folder; null when the variable is unset or the folder is missing.</summary>
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(Variable);
                return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? folder : null;
            }
        }

        /// <summary>True while the glass says a device is connected (device.txt).</summary>
        internal static bool DeviceConnected
        {
            get
            {
                string folder = Folder;
                return folder != null && File.Exists(Path.Combine(folder, "device.txt"));
            }
        }

        /// <summary>The folders of the documents lying on the glass (holding "ready").</summary>
        internal static string[] DocumentsOnGlass()
        {
            string folder = Folder;
            return folder == null
                ? new string[0]
                : Directory.GetDirectories(folder).Where(d => File.Exists(Path.Combine(d, "ready"))).OrderBy(d => d, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The known document holding one of the images (by content), or null.
        /// </summary>
        internal static Document Recognise(IEnumerable<byte[]> images)
        {
            string folder = Folder;
            if (folder == null)
            {
                return null;
            }
            var wanted = new HashSet<string>(images.Select(Hash));
            foreach (string documentFolder in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal))
            {
                Document document = Document.Read(documentFolder);
                if (document.Lights.Values.Any(image => wanted.Contains(Hash(image))))
                {
                    return document;
                }
            }
            return null;
        }

        internal static bool IsImage(string file)
        {
            return ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
        }

        private static string Hash(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(data));
            }
        }
    }

    /// <summary>
    /// What the reader has of one processed document: its page images by light, its results by
    /// type, its machine-readable zone, barcodes and graphic fields.
    /// </summary>
    internal sealed class Document
    {
        internal readonly Dictionary<int, byte[]> Lights = new Dictionary<int, byte[]>();
        internal readonly Dictionary<int, List<string>> Results = new Dictionary<int, List<string>>();
        internal readonly List<byte[]> Barcodes = new List<byte[]>();
        internal readonly Dictionary<int, byte[]> GraphicFields = new Dictionary<int, byte[]>();
        internal string Mrz;

        /// <summary>
        /// Reads a document folder (see the top of this file).
        /// </summary>
        internal static Document Read(string folder)
        {
            var document = new Document();
            var results = new List<KeyValuePair<int, KeyValuePair<int, string>>>();
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(file);
                string stem = Path.GetFileNameWithoutExtension(file);
                int type;
                if (name == "mrz.txt")
                {
                    document.Mrz = string.Join("\n", File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0));
                }
                else if (name.StartsWith("barcode", StringComparison.Ordinal) && name.EndsWith(".bin", StringComparison.Ordinal))
                {
                    document.Barcodes.Add(File.ReadAllBytes(file));
                }
                else if (Path.GetExtension(name) == ".xml" && TryName<eRPRM_ResultType>(stem.Split('.')[0], out type))
                {
                    string[] parts = stem.Split('.');
                    int order;
                    if (parts.Length < 2 || !int.TryParse(parts[1], out order))
                    {
                        order = 0;
                    }
                    results.Add(new KeyValuePair<int, KeyValuePair<int, string>>(type, new KeyValuePair<int, string>(order, File.ReadAllText(file))));
                }
                else if (Glass.IsImage(file) && TryName<eRPRM_Lights>(stem, out type))
                {
                    document.Lights[type] = File.ReadAllBytes(file);
                }
                else if (Glass.IsImage(file) && TryName<eGraphicFieldType>(stem, out type))
                {
                    document.GraphicFields[type] = File.ReadAllBytes(file);
                }
            }
            foreach (var result in results.OrderBy(r => r.Value.Key))
            {
                if (!document.Results.ContainsKey(result.Key))
                {
                    document.Results[result.Key] = new List<string>();
                }
                document.Results[result.Key].Add(result.Value.Value);
            }
            return document;
        }

        /// <summary>
        /// How many results of the eRPRM_ResultType the document gives.
        /// </summary>
        internal int Count(int resultType)
        {
            switch ((eRPRM_ResultType)resultType)
            {
                case eRPRM_ResultType.RPRM_ResultType_FileImage:
                    return Lights.Count;
                case eRPRM_ResultType.RPRM_ResultType_BarCodes:
                    return Barcodes.Count;
                case eRPRM_ResultType.RPRM_ResultType_Graphics:
                    return GraphicFields.Count;
                default:
                    return Results.ContainsKey(resultType) ? Results[resultType].Count : 0;
            }
        }

        /// <summary>
        /// True when the text is the name (not a number) of a member of the enum.
        /// </summary>
        private static bool TryName<T>(string text, out int value) where T : struct
        {
            value = 0;
            if (!Enum.GetNames(typeof(T)).Contains(text))
            {
                return false;
            }
            value = Convert.ToInt32(Enum.Parse(typeof(T), text));
            return true;
        }
    }
}
