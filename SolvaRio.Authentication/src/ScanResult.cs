/*
 * Holds one scan: its time, raw reads keyed by source, images keyed by type, and the reader that
 * made it.
 */
using System;
using System.Collections.Generic;

namespace SolvaRio.Authentication {
    [Serializable]
    public class ScanResult {
        public DateTime ScanTime { get; set; }
        public Dictionary<RawDataSource, RawData> RawItems { get; set; }
        public Dictionary<ImageType, byte[]> ScannedImages { get; set; }
        public ReaderInfo ReaderInfo { get; set; }
    }
}
