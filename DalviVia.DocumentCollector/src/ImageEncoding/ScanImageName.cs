/*
 * Maps scan image keys to archive file names. Each of the six front and back lighting keys gets a
 * fixed name, and any other key keeps its own name. Both are followed by the current encoder's
 * extension.
 */
using System.Collections.Generic;

namespace DalviVia.DocumentCollector.ImageEncoding
{
    internal class ScanImageName
    {
        /// <summary>
        /// The extensions are read once, when the class is first used, so a later SetEncoderType
        /// changes the suffix only for keys not in this table.
        /// </summary>
        static Dictionary<string, string> names = new Dictionary<string, string>
        {
                { "Scan_Front", "Normal" + DefaultEncoder.Instance.GetExtension() },
                { "Scan_Back", "NormalBack" + DefaultEncoder.Instance.GetExtension() },
                { "IR_Front", "Ir" + DefaultEncoder.Instance.GetExtension() },
                { "IR_Back", "IrBack" + DefaultEncoder.Instance.GetExtension() },
                { "UV_Front", "Uv" + DefaultEncoder.Instance.GetExtension() },
                { "UV_Back", "UvBack" + DefaultEncoder.Instance.GetExtension() },
        };

        internal static string GetFileName(string key)
        {
            if (names.ContainsKey(key))
            {
                return names[key];
            }

            return key + DefaultEncoder.Instance.GetExtension();
        }
    }
}
