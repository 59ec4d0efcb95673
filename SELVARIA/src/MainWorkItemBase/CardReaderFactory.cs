/*
 * Creates card reader objects in two ways: a serial-port reader that is kept only if it reports
 * itself available, or a reader whose type is loaded by reflection from an assembly listed in a
 * fixed table keyed by reader kind. For the ReaderRegulaA and ReaderEseekMH500 kinds, the
 * reflective path records serial numbers in a static map that other code reads through a property,
 * and drops readers that stay disabled. Readers that survive are enabled before they are returned,
 * except the ReaderGemalto kind.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Shared;
using DalviVia.WF.Logging;
using System.Collections.Concurrent;

namespace SELVARIA.MainWorkItemBase
{
    class CardReaderFactory
    {
        /// <summary>
        /// Static, so it is shared by every factory instance; entries are added with TryAdd, so the
        /// first serial number recorded for a kind stays and later readers of that kind do not
        /// replace it.
        /// </summary>
        static ConcurrentDictionary<Shared.eReader, List<string>> _availableRegulaOrESeekM500readers
            = new ConcurrentDictionary<Shared.eReader, List<string>>();
        public static ConcurrentDictionary<Shared.eReader, List<string>> AvailableRegulaOrESeekM500readersReaders
        {
            get { return _availableRegulaOrESeekM500readers; }
        }

        /// <summary>
        /// Maps each reader kind to an assembly name and the full type name inside it; a kind
        /// missing here throws KeyNotFoundException at the lookup, which sits outside the try block
        /// and so reaches the caller.
        /// </summary>
        static Dictionary<Shared.eReader, KeyValuePair<string, string>> ReaderCoresponding =
            new Dictionary<Shared.eReader, KeyValuePair<string, string>>()
            {
                { Shared.eReader.ReaderRegulaA    , new KeyValuePair<string,string>("DalviVia.RegulaModule"     , "DalviVia.RegulaModule.RegulaCardReader")},
                { Shared.eReader.ReaderGemalto    , new KeyValuePair<string,string>("DalviVia.Readers.Gemalto.PageReader.ProcessHandler" , "DalviVia.Readers.Gemalto.PageReader.ProcessHandler.ReaderServer")},
                { Shared.eReader.ReaderGemaltoSwipe  , new KeyValuePair<string,string>("DalviVia.Readers.Gemalto.SwipeReader","DalviVia.Readers.Gemalto.SwipeReader.GemaltoSwipeReader")}, 
                { Shared.eReader.ReaderDemo       , new KeyValuePair<string,string>("DalviVia.DemoReaderServer" , "DalviVia.DemoReaderServer.ReaderServer")},
                { Shared.eReader.ReaderEseekMH500   , new KeyValuePair<string,string>("DalviVia.EseekM500"     , "DalviVia.EseekM500.M500PageReader")},
            };

        /// <summary>
        /// Returns null both when the port reader reports it is not available and when construction
        /// throws; in either case the reader is disposed first, so the port is not left open.
        /// </summary>
        public CardReader CreateReader(string portName, Shared.SerialPortSettings portSettings)
        {
            SerialReader reader = null;

            try
            {
                reader = new Shared.ReliableSerialReader(portName, portSettings);

                if (!reader.IsAvailable)
                {
                    reader.Dispose();
                    reader = null;
                }
                return reader;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Cannot create card reader.");
                if(reader!=null)
                {
                    reader.Dispose();
                    reader = null;
                }
            }

            return null;
        }

        /// <summary>
        /// The loaded type needs a public constructor taking the single callback argument; a null
        /// callback is only logged and is still passed on.
        /// </summary>
        public CardReader CreateReader(Shared.eReader key, System.Action<object> DataLoaded)
        {
            if(DataLoaded==null)
            {
                GlobalLogger.Instance.Error("CardReaderFactory: DataLoaded = null");
            }

            var assemblyName = ReaderCoresponding[key].Key;
            var typeName = ReaderCoresponding[key].Value;
            CardReader reader = null;

            try
            {
                var dll = Assembly.Load(assemblyName);

                // If the type name is not found, GetType returns null and CreateInstance throws;
                // the empty catch below then makes the method return null.
                object o = Activator.CreateInstance(dll.GetType(typeName), new object[] {DataLoaded});
                if (o != null)
                {
                    Console.WriteLine(o.ToString());
                }
                else
                {
                    GlobalLogger.Instance.Error(typeName + " = Null");
                }

                // A loaded object that is not a CardReader throws here, and reader stays null.
                reader = (CardReader)o;

                if (key == Shared.eReader.ReaderRegulaA || key == Shared.eReader.ReaderEseekMH500 )
                {
                    if(reader!=null && !string.IsNullOrEmpty(reader.SerialNumber))
                    {
                        _availableRegulaOrESeekM500readers.TryAdd(key, new List<string>() { reader.SerialNumber });
                    }
                }

                if (key == Shared.eReader.ReaderRegulaA || key == Shared.eReader.ReaderEseekMH500)
                {
                    // A disabled reader is disposed, and is kept only if Enabled reads true after
                    // Dispose; otherwise null is returned.
                    if (reader != null && !reader.Enabled) {
                        reader.Dispose();
                        if (!reader.Enabled)
                            reader = null;
                    }
                }

                // Gemalto page readers are returned with their Enabled state as constructed; every
                // other surviving reader is switched on.
                if (reader != null && key != Shared.eReader.ReaderGemalto)
                {
                    reader.Enabled = true; // to change it in tab configuraiton screen
                    // revert it for gemalto
                }
            }
            catch(Exception)
            {
            }

            // Exceptions thrown in the block above are swallowed, so the caller gets whatever
            // reader had been assigned before the failure, often null.
            return reader;
        }
    }
}
