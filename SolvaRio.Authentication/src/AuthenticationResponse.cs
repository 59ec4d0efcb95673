/*
 * Returns the outcome of one authentication: result, parsed document, processed images, status,
 * message and exceptions. Setting Document also builds a PlainDocumentModel view of it, and
 * PlainDocument has no setter.
 */
using System;
using System.Collections.Generic;

namespace SolvaRio.Authentication {
    [Serializable]
    public class AuthenticationResponse {
        private DocumentModel _document;
        /// <summary>
        /// The plain view is derived data and is left out of serialization; it is rebuilt only when
        /// Document is assigned.
        /// </summary>
        [NonSerialized]
        private PlainDocumentModel _plainDocument;
        public AuthenticationResponse(Guid id) {
            this.Id = id;
        }
        public AuthenticationResponse() {
        }
        public Guid Id { get; set; }

        public AuthenticationResult Result { get; set; }
        public DocumentModel Document {
            get { return _document; }
            set {
                _document = value;
                // A null document clears the plain view; otherwise a new view is built with the
                // default source priority.
                _plainDocument = value != null ? new PlainDocumentModel(value) : null;
            }
        }
        public PlainDocumentModel PlainDocument {
            get { return _plainDocument; }
        }
        /// <summary>
        /// Copy of initial scan object with images
        /// </summary>
        public ScanResult Scan { get; set; }
        public ProcessedInfo ProcessedInfo { get; set; }
        public OperationStatus OperationStatus { get; set; }
        public string Message { get; set; }
        public List<Exception> Exceptions { get; set; }

    }
}
