/*
 * Names the reader's type and serial number and flags testing mode.
 */
namespace SolvaRio.Authentication {
    public class ReaderInfo {
        public ReaderType ReaderType { get; set; }
        public string SerialNumber { get; set; }
        public bool IsTestingMode { get; set; }
    }
}
