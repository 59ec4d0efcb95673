/*
 * Static checks of a reader's port against the ports currently available and against the
 * configured reading and barcode devices.
 */
using SELVARIA.Shared;
using SELVARIA.UICommands;
using System.Linq;
using DalviVia.WF.Logging;

namespace SELVARIA.MainWorkItemBase.ComPort
{
    internal class ComSeeker
    {
        public ComSeeker()
        { }
        public static bool IsReaderHere (string port)
        {
            // Exact string match on the port name.
            return global::Shared.SerialReader.GetAvailablePorts().Any(info => info.Name == port);
        }
        public static bool CompareReaders (string portName, string displayName)
        {
            var magReaderIsntInDb = portName == string.Empty;
            var searchedReaderIsBarcodeScanner = displayName == UICommands_Resources._2D_Barcode_Scanner;
            var magHasSameDeviceAnBarcodeScanner = cfg.BarcodeDevice == cfg.ReadingDevice;
            var someDevicesAreNotConfigured = cfg.BarcodeDevice == string.Empty || cfg.ReadingDevice == string.Empty;

            // Returns false only when portName is empty, displayName is the barcode scanner
            // resource, and both configured devices are equal and non-empty. For example, with
            // both devices set to "COM3", ("", barcode) gives false, but if BarcodeDevice is empty
            // the result is true.
            return !(magReaderIsntInDb && searchedReaderIsBarcodeScanner && magHasSameDeviceAnBarcodeScanner) || someDevicesAreNotConfigured;
        }

        static MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings
        .Default;
    }
}
