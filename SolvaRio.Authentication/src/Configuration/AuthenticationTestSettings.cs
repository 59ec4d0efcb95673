using System.Collections.Generic;
using SolvaRio.Authentication.Enums;

namespace SolvaRio.Authentication.Configuration
{
    /// <summary>
    /// Limits and scoring effects the engine applies when it turns a test's confidence into a
    /// status.
    /// </summary>
    public class AuthenticationTestSettings
    {
        /// <summary>
        /// The lowest confidence that passes, per field group.
        /// </summary>
        public Dictionary<ConfidenceType, int> Confidences { get; set; } = new Dictionary<ConfidenceType, int>();

        /// <summary>
        /// Scoring effect per field name ("Document" for the test as a whole).
        /// </summary>
        public IEnumerable<ScoringValue> ScoringValue { get; set; }

        /// <summary>
        /// No confidence gives NotAvailable; a confidence at or above the group's limit passes,
        /// below it fails; a group without a limit gives Inconclusive. The plain rule is the same
        /// for every template, so templateName does not change it.
        /// </summary>
        public TestStatus GetStatus(int? confidence, string templateName, ConfidenceType confidenceType)
        {
            if (!confidence.HasValue)
            {
                return TestStatus.NotAvailable;
            }

            int limit;
            if (Confidences == null || !Confidences.TryGetValue(confidenceType, out limit))
            {
                return TestStatus.Inconclusive;
            }

            return confidence.Value >= limit ? TestStatus.Passed : TestStatus.Failed;
        }
    }
}
