// Stands in for the E-Seek M500 scanner's device API class M500.api.CM500api, which wraps the
// scanner's native Windows DLLs. Written from its only caller, DalviVia.EseekM500
// (M500PageReader); only the members it uses. The device is a folder (see Device.cs): a card put
// into it raises the events and fills the records below as the scanner would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace M500.api
{
    public class CM500api
    {
        // The event codes the device raises.
        private const int EV_MS_RDY = 2;
        private const int EV_BC_RDY = 4;
        private const int EV_RGB_RDY = 5;
        private const int EV_IR_RDY = 6;
        private const int EV_UV_RDY = 7;
        private const int EV_CARD_IN = 20;
        private const int EV_CARD_OUT = 21;

        private const int PollMilliseconds = 100;

        /// <summary>The firmware this API carries; ProgFlash(null) flashes it.</summary>
        private const string ApiFirmware = "M500 stand-in firmware 1.0";

        private readonly object _sync = new object();
        private string _folder;
        private M500EventCallback _callback;
        private Thread _watcher;
        private volatile bool _open;
        private bool _irEnhance;
        private bool _uvEnhance;
        private ScannedCard _card;
        private HashSet<string> _cardsIn = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>Why the last call failed; empty after a successful Init.</summary>
        public string m_strError = string.Empty;

        /// <summary>The image buffers, filled by UpdateRgb, UpdateIr and UpdateUv.</summary>
        public M500_IMG m_Images = new M500_IMG();

        /// <summary>The barcode record, filled by UpdateBcData.</summary>
        public M500_BC m_BC = new M500_BC();

        /// <summary>The magnetic tracks, filled by UpdateMag.</summary>
        public M500_DATA m_Data = new M500_DATA();

        /// <summary>The device's version record, filled by UpdatVer.</summary>
        public M500_VER m_Version = new M500_VER();

        /// <summary>
        /// Opens the device named by M500_DEVICE. Returns 0, or -1 with m_strError set when no
        /// device is there. Cards already in the device are left as they lie.
        /// </summary>
        public int Init()
        {
            string folder = Device.Folder;
            if (folder == null)
            {
                m_strError = "No M500 device found (set " + Device.Variable + " to the device folder).";
                return -1;
            }
            lock (_sync)
            {
                _folder = folder;
                _cardsIn = new HashSet<string>(Device.ReadyCards(folder), StringComparer.Ordinal);
                _open = true;
            }
            m_strError = string.Empty;
            StartWatching();
            return 0;
        }

        /// <summary>
        /// Registers the callback that receives the device's events, on the device's own thread.
        /// </summary>
        public void RegCB(M500EventCallback callback)
        {
            _callback = callback;
            StartWatching();
        }

        /// <summary>Switches the contrast enhancement of the IR images on or off.</summary>
        public void EnableIrEnhance(bool enable)
        {
            _irEnhance = enable;
        }

        /// <summary>Switches the contrast enhancement of the UV images on or off.</summary>
        public void EnableUvEnhance(bool enable)
        {
            _uvEnhance = enable;
        }

        /// <summary>Closes the device: no more events are raised.</summary>
        public void Close()
        {
            Thread watcher;
            lock (_sync)
            {
                _open = false;
                watcher = _watcher;
                _watcher = null;
            }
            if (watcher != null && watcher != Thread.CurrentThread)
            {
                watcher.Join(5 * PollMilliseconds);
            }
        }

        /// <summary>
        /// Copies the visible images of the last scan into m_Images (front into m_600RtBmp, back
        /// into m_600LtBmp) and points m_RgbFrBmp and m_RgbBkBmp at them.
        /// </summary>
        public void UpdateRgb()
        {
            var card = _card;
            if (card == null)
            {
                return;
            }
            Hand(card.RgbFront, m_Images.UpdateRgbFr);
            Hand(card.RgbBack, m_Images.UpdateRgbBk);
            m_Images.m_RgbFrBmp = m_Images.m_600RtBmp;
            m_Images.m_RgbBkBmp = m_Images.m_600LtBmp;
        }

        /// <summary>Copies the IR images of the last scan into m_IrRtBmp (front) and m_IrLtBmp (back).</summary>
        public void UpdateIr()
        {
            var card = _card;
            if (card == null)
            {
                return;
            }
            Hand(_irEnhance ? Device.Enhance(card.IrFront) : card.IrFront, m_Images.UpdateIrFr);
            Hand(_irEnhance ? Device.Enhance(card.IrBack) : card.IrBack, m_Images.UpdateIrBk);
        }

        /// <summary>Copies the UV images of the last scan into m_UvRtBmp (front) and m_UvLtBmp (back).</summary>
        public void UpdateUv()
        {
            var card = _card;
            if (card == null)
            {
                return;
            }
            Hand(_uvEnhance ? Device.Enhance(card.UvFront) : card.UvFront, m_Images.UpdateUvFr);
            Hand(_uvEnhance ? Device.Enhance(card.UvBack) : card.UvBack, m_Images.UpdateUvBk);
        }

        /// <summary>Fills m_BC with the barcode orientation of the last scan.</summary>
        public void UpdateBcData()
        {
            var card = _card;
            m_BC.iOrient = card == null ? 1 : card.Orientation;
        }

        /// <summary>The 1D barcode text of the last scan; empty when none was decoded.</summary>
        public string Bc1dString()
        {
            var card = _card;
            return card == null ? string.Empty : card.Barcode1D;
        }

        /// <summary>The 2D (PDF417) barcode text of the last scan; empty when none was decoded.</summary>
        public string Bc2dString()
        {
            var card = _card;
            return card == null ? string.Empty : card.Barcode2D;
        }

        /// <summary>Fills m_Data with the magnetic tracks of the last scan.</summary>
        public void UpdateMag()
        {
            var card = _card;
            m_Data.aryT1 = card == null ? new byte[0] : card.Track1;
            m_Data.aryT2 = card == null ? new byte[0] : card.Track2;
            m_Data.aryT3 = card == null ? new byte[0] : card.Track3;
        }

        /// <summary>Fills m_Version from the device (its serial number; 0 when it has none).</summary>
        public void UpdatVer()
        {
            string folder = _folder;
            m_Version.EsSerNum = folder == null || !Directory.Exists(folder) ? 0 : Device.SerialNumber(folder);
        }

        /// <summary>
        /// Flashes firmware into the device: the named file's contents, or for null the firmware this
        /// API carries. Returns 0, or -1 with m_strError set when there is no device or no such file.
        /// </summary>
        public int ProgFlash(string firmwareFile)
        {
            string folder = _folder;
            if (folder == null || !Directory.Exists(folder))
            {
                m_strError = "No M500 device is open.";
                return -1;
            }
            if (firmwareFile != null && !File.Exists(firmwareFile))
            {
                m_strError = "Firmware file not found: " + firmwareFile;
                return -1;
            }
            byte[] firmware = firmwareFile == null ? Encoding.ASCII.GetBytes(ApiFirmware) : File.ReadAllBytes(firmwareFile);
            File.WriteAllBytes(Path.Combine(folder, "firmware.txt"), firmware);
            return 0;
        }

        private void StartWatching()
        {
            lock (_sync)
            {
                if (!_open || _callback == null || _watcher != null)
                {
                    return;
                }
                _watcher = new Thread(Watch) { IsBackground = true, Name = "M500 device" };
                _watcher.Start();
            }
        }

        /// <summary>
        /// The device's thread: scans each card that becomes ready and reports each card taken out.
        /// </summary>
        private void Watch()
        {
            while (_open)
            {
                string folder = _folder;
                try
                {
                    foreach (string card in Device.ReadyCards(folder))
                    {
                        if (_open && _cardsIn.Add(card))
                        {
                            ScanCard(card);
                        }
                    }
                    foreach (string card in new List<string>(_cardsIn))
                    {
                        if (_open && !Directory.Exists(card))
                        {
                            _cardsIn.Remove(card);
                            Raise(EV_CARD_OUT);
                        }
                    }
                }
                catch (IOException e)
                {
                    Console.Error.WriteLine("M500 device: " + e.Message);
                }
                Thread.Sleep(PollMilliseconds);
            }
        }

        private void ScanCard(string card)
        {
            ScannedCard scanned;
            try
            {
                scanned = Device.Scan(card);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("M500 device: cannot scan " + card + ": " + e.Message);
                return;
            }
            _card = scanned;
            Raise(EV_CARD_IN);
            foreach (int ev in new[] { EV_MS_RDY, EV_BC_RDY, EV_RGB_RDY, EV_IR_RDY, EV_UV_RDY })
            {
                Raise(ev);
            }
        }

        private void Raise(int ev)
        {
            var callback = _callback;
            if (callback == null || !_open)
            {
                return;
            }
            try
            {
                callback(ev);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("M500 device: the callback of event " + ev + " failed: " + e);
            }
        }

        /// <summary>Hands a buffer to an M500_IMG update method as the native pointer the device gives.</summary>
        private static void Hand(byte[] data, Action<IntPtr> update)
        {
            IntPtr native = Marshal.AllocHGlobal(data.Length);
            try
            {
                Marshal.Copy(data, 0, native, data.Length);
                update(native);
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }
    }
}
