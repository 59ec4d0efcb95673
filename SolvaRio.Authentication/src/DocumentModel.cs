/*
 * Stores each field read from a document keyed by the data source it came from, so one field can
 * hold several, possibly differing, values side by side. PlainDocumentModel collapses these maps
 * into single values by walking its priority list of sources. DocumentDetails groups the issuer
 * and card codes read from one source.
 */
using System;
using System.Collections.Generic;

namespace SolvaRio.Authentication {
    [Serializable]
    public class DocumentModel {
        /// <summary>
        /// Lists the sources the document was read from. When PlainDocumentModel gets no source
        /// list, it keeps only the priority sources found in this set, so a map entry for a missing
        /// source is never read.
        /// </summary>
        public HashSet<DataSource> AvailableSources { get; set; }
        public Dictionary<DataSource, string> Numbers { get; set; }
        public Dictionary<DataSource, string> DocumentTypes { get; set; }
        public Dictionary<DataSource, DateTime> ExpirationDates { get; set; }
        public Dictionary<DataSource, DateTime> IssueDates { get; set; }
        public Dictionary<DataSource, DateTime> Birthdates { get; set; }
        public Dictionary<DataSource, Name> Names { get; set; }
        public Dictionary<DataSource, Address> Addresses { get; set; }
        public Dictionary<DataSource, string> Genders { get; set; }
        public Dictionary<DataSource, string> EyeColors { get; set; }
        public Dictionary<DataSource, string> HairColors { get; set; }
        public Dictionary<DataSource, string> Heights { get; set; }
        public Dictionary<DataSource, string> Races { get; set; }
        public Dictionary<DataSource, string> WeightsKG { get; set; }
        public Dictionary<DataSource, string> WeightsLBS { get; set; }
        public Dictionary<DataSource, bool> RealId { get; set; }
        public Dictionary<DataSource, bool> Donor { get; set; }
        public Dictionary<DataSource, DocumentDetails> DocumentDetails { get; set; }
    }

    public class DocumentDetails {
        public string IssuedBy { get; set; }
        public string IIN { get; set; }
        public string ClassificationCode { get; set; }
        public string RestrictionCode { get; set; }
        public string Specification { get; set; }
        public string EndorsementsCode { get; set; }
        public string Orientation { get; set; }
        public string SeriesYear { get; set; }
        public DateTime? CardRevisionDate { get; set; }

    }
}
