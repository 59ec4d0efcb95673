/*
 * Holds the match result for each field of a driver license check. Each flag is a nullable bool,
 * so null (no value reported) stays separate from false (a mismatch). None of the properties has a
 * JsonProperty attribute, so Newtonsoft matches them to JSON keys by name.
 */
namespace DalviVia.Screening.WebClient.Models
{
  public class DriverLicenseVerificationResult
  {
    public bool? DocumentCategoryMatch { get; set; }
    public bool? PersonLastNameExactMatch { get; set; }
    public bool? PersonFirstNameExactMatch { get; set; }
    public bool? PersonMiddleNameExactMatch { get; set; }
    /// <summary>
    /// The middle name is checked four ways (exact, fuzzy primary, fuzzy alternate and initial),
    /// and each result can differ from the others.
    /// </summary>
    public bool? PersonMiddleNameFuzzyPrimaryMatch { get; set; }
    public bool? PersonMiddleNameFuzzyAlternateMatch { get; set; }
    public bool? PersonMiddleInitialMatch { get; set; }
    public bool? PersonBirthDateMatch { get; set; }
    public bool? DriverLicenseIssueDateMatch { get; set; }
    public bool? DriverLicenseExpirationDateMatch { get; set; }
    public bool? DriverLicenseNumberMatch { get; set; }
    public bool? AddressLine1Match { get; set; }
    public bool? AddressLine2Match { get; set; }
    public bool? AddressCityMatch { get; set; }
    public bool? AddressStateCodeMatch { get; set; }
    /// <summary>
    /// The five-digit ZIP and the four-digit ZIP extension are reported as separate flags.
    /// </summary>
    public bool? AddressZIP5Match { get; set; }
    public bool? AddressZIP4Match { get; set; }
    public bool? PersonSexCodeMatch { get; set; }
  }
}
