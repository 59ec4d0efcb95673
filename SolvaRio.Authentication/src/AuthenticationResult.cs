/*
 * Gathers the outcome of authenticating one document: overall status, per-test results,
 * confidence, a flag for each detail and a response string. Its collections start empty, not null.
 */
using SolvaRio.Authentication.Configuration;
using System;
using System.Collections.Generic;

namespace SolvaRio.Authentication {
    [Serializable]
    public class AuthenticationResult {
        public AuthenticationResult() {
        }

        public Status AuthenticationStatus { get; set; }
        public List<AuthenticationTestResult> Results { get; set; } = new List<AuthenticationTestResult>();
        public Confidence Confidence { get; set; } = new Confidence();
        public Dictionary<Details, bool> Details { get; set; } = new Dictionary<Details, bool>();

        public string ResponseString { get; set; }

        public int TotalConfidence { get; set; }
    }

}
