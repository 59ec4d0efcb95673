/*
 * Carries a progress note or an error for one authentication request, tied to it by Guid; the
 * parameterless constructor leaves RequestId as Guid.Empty.
 */
using System;

namespace SolvaRio.Authentication {
    public class AuthenticationProgressInfo {

        public AuthenticationProgressInfo(Guid id) {
            this.RequestId = id;
        }
        public AuthenticationProgressInfo() {
        }
        public Guid RequestId { get; set; }
        public string Info { get; set; }
        public Exception Error { get; set; }
    }
}
