using System;
using System.Collections.Generic;
using System.IO;
using DalviVia.Readers.Gemalto.Utils;
using SELVARIA.Shared;

namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// Which plug-in reader kinds are attached, for CardReadersManager, which creates one reader
    /// of each kind listed here through CardReaderFactory (the factory's kind names).
    /// </summary>
    public static class ReaderInfo
    {
        /// <summary>
        /// The plug-in assemblies of the kinds whose device only the plug-in itself can ask its
        /// SDK about (the names of CardReaderFactory's table).
        /// </summary>
        private static readonly KeyValuePair<eReader, string>[] SelfProbingPlugins =
        {
            new KeyValuePair<eReader, string>(eReader.ReaderGemaltoSwipe, "DalviVia.Readers.Gemalto.SwipeReader"),
            new KeyValuePair<eReader, string>(eReader.ReaderRegulaA, "DalviVia.RegulaModule"),
            new KeyValuePair<eReader, string>(eReader.ReaderEseekMH500, "DalviVia.EseekM500")
        };

        /// <summary>
        /// The attached kinds, in this order:
        /// ReaderGemalto (the page reader) when the page-reader SDK reports a reader
        /// (ReaderUtils.GetAvailablePageReaders, the same serials the manager maps for the
        /// settings dialog); then ReaderGemaltoSwipe, ReaderRegulaA and ReaderEseekMH500 when their
        /// plug-in assembly lies in the program's folder: their SDKs are reached only through the
        /// plug-ins, whose constructors look for the device themselves (the swipe reader reports
        /// itself unavailable without one; a Regula or M500 reader starts disabled and the factory
        /// drops it). The serial readers on COM ports are not plug-ins: Reader opens them from
        /// the port names in the settings. The list is new on each call, so the manager may add
        /// to it.
        /// </summary>
        public static List<eReader> GetConnectedReaders()
        {
            var readers = new List<eReader>();
            if (ReaderUtils.GetAvailablePageReaders().Length > 0)
            {
                readers.Add(eReader.ReaderGemalto);
            }
            foreach (var plugin in SelfProbingPlugins)
            {
                if (IsDeployed(plugin.Value))
                {
                    readers.Add(plugin.Key);
                }
            }
            return readers;
        }

        /// <summary>
        /// Whether name.dll lies in the program's folder, where Assembly.Load finds it.
        /// </summary>
        private static bool IsDeployed(string assemblyName)
        {
            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName + ".dll"));
        }
    }
}
