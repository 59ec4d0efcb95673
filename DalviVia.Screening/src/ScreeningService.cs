using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalviVia.Screening.WebClient;
using DalviVia.Screening.WebClient.Interaction;
using DalviVia.Screening.WebClient.Models;
using DalviVia.Validation.Common;
using DalviVia.WF.Logging;
using SELVARIA.Shared;

namespace DalviVia.Screening
{
    /// <summary>
    /// Screens each scanned person with the chosen services (AssemblySettings.Services) through
    /// the screening web service, in the background, and keeps the verdict for the validation
    /// preview: Failure when a service finds the person, Warnings when a service or the call
    /// fails, Success otherwise.
    /// </summary>
    public class ScreeningService
    {
        /// <summary>
        /// The group, type and name of the screening results in the validation details.
        /// </summary>
        public const string TestGroup = "Screening";

        /// <summary>
        /// The name under which the details window shows an identity-fraud verdict.
        /// </summary>
        public const string IdentiFraudTestName = "IdentiFraud";

        private static readonly AssemblySettings _cfg = AssemblySettings.Default;

        private readonly object _sync = new object();
        private Task<List<ValidationTestResult>> _results = Task.FromResult<List<ValidationTestResult>>(null);
        private int _checkNo;
        private EGeneralResult _result = EGeneralResult.None;

        /// <summary>
        /// The verdict of the last check: None before any, NoResult while it runs.
        /// </summary>
        public EGeneralResult Result
        {
            get
            {
                lock (_sync)
                {
                    return _result;
                }
            }
        }

        /// <summary>
        /// Starts screening the card's person with the chosen services and returns at once; the
        /// token and the service address are read from the settings now. A check started earlier
        /// and still running no longer sets Result.
        /// </summary>
        public void CheckPerson(Card card)
        {
            if (card == null)
            {
                return;
            }

            var request = new CheckRequest(card, (_cfg.Services ?? string.Empty).Split(','));
            var client = new ScreeningClient { Token = _cfg.OffendersCheckToken, BaseUrl = _cfg.ScreeningServiceUrl };
            lock (_sync)
            {
                int checkNo = ++_checkNo;
                _result = EGeneralResult.NoResult;
                _results = Task.Run(() => Check(client, request, checkNo));
            }
        }

        /// <summary>
        /// The results of the last check, one per service (a found person's offenses in its
        /// ResultInfo), once it has ended; null when no check was started.
        /// </summary>
        public Task<List<ValidationTestResult>> GetResultsAsync()
        {
            lock (_sync)
            {
                return _results;
            }
        }

        private List<ValidationTestResult> Check(ScreeningClient client, CheckRequest request, int checkNo)
        {
            List<ValidationTestResult> tests;
            EGeneralResult result;
            try
            {
                var responses = client.CheckPerson(request) ?? new List<CheckResponse>();
                tests = responses.Where(x => x != null).SelectMany(ToTests).ToList();
                if (tests.Any(x => x.CodeResult == ValidationResultCode.Failed))
                {
                    result = EGeneralResult.Failure;
                }
                else if (tests.Any(x => x.CodeResult != ValidationResultCode.Passed))
                {
                    result = EGeneralResult.Warnings;
                }
                else
                {
                    result = EGeneralResult.Success;
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Error("Screening: " + ex.Message);
                tests = new List<ValidationTestResult>
                {
                    NewTest(TestGroup, "The screening check could not be made.", ex.Message, ValidationResultCode.Error)
                };
                result = EGeneralResult.Warnings;
            }

            for (int i = 0; i < tests.Count; i++)
            {
                tests[i].OrdinalNo = i + 1;
            }

            lock (_sync)
            {
                if (checkNo == _checkNo)
                {
                    _result = result;
                }
            }

            return tests;
        }

        /// <summary>
        /// A service's answer as one result (failed with the found records, passed without, an
        /// error when the service could not check), followed by an IdentiFraud result under it for
        /// each found record that carries an identity-fraud verdict.
        /// </summary>
        private static IEnumerable<ValidationTestResult> ToTests(CheckResponse response)
        {
            string name = response.ServiceName ?? response.ServiceId ?? TestGroup;
            if (!response.Success)
            {
                yield return NewTest(name, response.ServiceDescription, response.Error ?? "The service could not check the person.", ValidationResultCode.Error);
                yield break;
            }

            var profiles = (response.Profiles ?? new Profile[0]).Where(x => x != null).ToList();
            if (profiles.Count == 0)
            {
                yield return NewTest(name, response.ServiceDescription, "No records found.", ValidationResultCode.Passed);
                yield break;
            }

            var test = NewTest(name, response.ServiceDescription, string.Join(Environment.NewLine, profiles.Select(Describe)), ValidationResultCode.Failed);
            yield return test;
            foreach (var verification in profiles.Select(x => x.IdentityFraudResult).Where(x => x != null))
            {
                var fraud = NewTest(IdentiFraudTestName, response.ServiceDescription, null, test.CodeResult);
                fraud.Parent = test;
                fraud.IdentiFraudResults = new IdentiFraudResult
                {
                    Scores = (verification.Scores ?? new List<WebClient.Models.IdentityFraud.VerificationScore>())
                        .Select(x => new IdentiFraudScore { fieldName = x.FieldName, score = x.Score }).ToList(),
                    Matches = (verification.Matches ?? new List<WebClient.Models.IdentityFraud.VerificationMatch>())
                        .Select(x => new IdentiFraudTest(x.Name, x.Message, x.Match)).ToList()
                };
                yield return fraud;
            }
        }

        /// <summary>
        /// "First Middle Last, born 1970-01-31, City, ST: Title (Code, convicted 2001-05-04); ...".
        /// </summary>
        private static string Describe(Profile profile)
        {
            var person = new List<string>
            {
                Join(" ", profile.FirstName, profile.MiddleName, profile.LastName)
            };
            if (!string.IsNullOrWhiteSpace(profile.DateOfBirths))
            {
                person.Add("born " + profile.DateOfBirths);
            }

            person.Add(Join(", ", profile.City, profile.State));
            string text = Join(", ", person.ToArray());
            var offenses = (profile.Offenses ?? new Offense[0]).Where(x => x != null).Select(x =>
            {
                string details = Join(", ", x.Code, string.IsNullOrWhiteSpace(x.DateConvicted) ? null : "convicted " + x.DateConvicted);
                return (x.Title ?? x.Description ?? x.Category ?? "offense") + (details.Length > 0 ? " (" + details + ")" : string.Empty);
            }).ToList();
            return offenses.Count == 0 ? text : text + ": " + string.Join("; ", offenses);
        }

        private static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
        }

        private static ValidationTestResult NewTest(string name, string description, string resultInfo, ValidationResultCode code)
        {
            return new ValidationTestResult
            {
                Name = name,
                Description = description,
                ResultInfo = resultInfo,
                Type = TestGroup,
                Group = TestGroup,
                CodeResult = code,
                ValidationSource = ValidationEngine.Screening
            };
        }
    }
}
