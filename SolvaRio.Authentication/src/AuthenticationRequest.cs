/*
 * Describes one authentication job: the scan with its images and raw reads, the expected document
 * type and model, whether cropping is needed, and an optional test type.
 */
using System;

namespace SolvaRio.Authentication {
    [Serializable]
    public class AuthenticationRequest {
        public AuthenticationRequest() {
        }
        public Guid? Id { get; set; }
        public ScanResult Scan { get; set; }
        public DocumentType DocumentType { get; set; }
        public DocumentModel DocumentModel { get; set; }
        public bool IsCropRequired { get; set; }
        public AuthenticationTestType? TestType { get; set; }

    }
}
