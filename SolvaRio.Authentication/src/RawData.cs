/*
 * Holds one raw read both as text and as bytes.
 */
namespace SolvaRio.Authentication {
    public class RawData {
        public string RawString { get; set; }
        public byte[] RawBytes { get; set; }
    }
}
