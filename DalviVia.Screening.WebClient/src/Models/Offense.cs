/*
 * Describes one offense in a profile, read by Newtonsoft.Json from camelCase keys. Every field is
 * a plain string, including the dates, the victim's age and the counts. Values are kept exactly as
 * the service sends them, and nothing here parses, converts or validates them. Any key missing
 * from the JSON leaves its property null.
 */
using Newtonsoft.Json;

namespace DalviVia.Screening.WebClient.Models
{
    public class Offense
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// The C# property name Class maps to the JSON key "class".
        /// </summary>
        [JsonProperty("class")]
        public string Class { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("section")]
        public string Section { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("caseNumber")]
        public string CaseNumber { get; set; }

        [JsonProperty("jurisdiction")]
        public string Jurisdiction { get; set; }

        [JsonProperty("ageOfVictim")]
        public string AgeOfVictim { get; set; }

        /// <summary>
        /// This date, like every other date in this class, stays a raw string. Callers must parse
        /// it themselves and handle whatever format comes back.
        /// </summary>
        [JsonProperty("admissionDate")]
        public string AdmissionDate { get; set; }

        [JsonProperty("arrestingAgency")]
        public string ArrestingAgency { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("chargeFilingDate")]
        public string ChargeFilingDate { get; set; }

        [JsonProperty("closedDate")]
        public string ClosedDate { get; set; }

        /// <summary>
        /// Counts is text, not a number, so a value that is not numeric is kept as it is.
        /// </summary>
        [JsonProperty("counts")]
        public string Counts { get; set; }

        [JsonProperty("court")]
        public string Court { get; set; }

        [JsonProperty("dateConvicted")]
        public string DateConvicted { get; set; }

        [JsonProperty("dateOfCrime")]
        public string DateOfCrime { get; set; }

        /// <summary>
        /// DateOfWarrant and WarrantDate read two different keys, "dateOfWarrant" and
        /// "warrantDate", so either one, both or neither may be filled.
        /// </summary>
        [JsonProperty("dateOfWarrant")]
        public string DateOfWarrant { get; set; }

        [JsonProperty("disposition")]
        public string Disposition { get; set; }

        [JsonProperty("dispositionDate")]
        public string DispositionDate { get; set; }

        [JsonProperty("facility")]
        public string Facility { get; set; }

        [JsonProperty("prisonerNumber")]
        public string PrisonerNumber { get; set; }

        [JsonProperty("relationshipToVictim")]
        public string RelationshipToVictim { get; set; }

        /// <summary>
        /// ReleaseDate and ClosedDate are separate keys and may hold different values.
        /// </summary>
        [JsonProperty("releaseDate")]
        public string ReleaseDate { get; set; }

        [JsonProperty("sentence")]
        public string Sentence { get; set; }

        [JsonProperty("sentenceDate")]
        public string SentenceDate { get; set; }

        [JsonProperty("sexOfVictim")]
        public string SexOfVictim { get; set; }

        [JsonProperty("subsection")]
        public string Subsection { get; set; }

        [JsonProperty("warrantDate")]
        public string WarrantDate { get; set; }

        [JsonProperty("warrantNumber")]
        public string WarrantNumber { get; set; }

        [JsonProperty("weaponsUsed")]
        public string WeaponsUsed { get; set; }
    }
}
