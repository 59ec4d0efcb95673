/*
 * Checks the combined verdict that the shared ValidationResultKeeper singleton reports after a
 * card scan. Each test swaps a TestValidator and a fresh ScreeningService into the global
 * ValidationContainer through Scan, then feeds cards through Scan.Card. Scan.Card resets the
 * keeper, runs the screening, sets the parser, expiry and age flags, then awaits both result
 * tasks. Several assertions change validator properties or keeper flags without a new scan and
 * read the result again. That pins down which input wins when several apply at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalviVia.PageReader;
using DalviVia.Screening;
using DalviVia.Validation.Common;
using DalviVia.Validation.Common.Abstractions;
using DalviVia.ValidationServices;
using DalviVia.ValidationServices.UI.ValidationDetails;
using SELVARIA.Shared;
using WizzForms.Tests.Screening;
using Xunit;

using ScreeningSettings = DalviVia.Screening.AssemblySettings;

namespace WizzForms.Tests.Validation
{
    /// <summary>
    /// The combined verdict after a scan (DalviVia.ValidationServices's ValidationResultKeeper): the validator's result
    /// (a validator of the test's own in ValidationContainer), the screening's (the stand-in
    /// screening service) and the parser, expiry and age flags, set as the main program sets them.
    /// </summary>
    public class ValidationTests
    {
        [Fact]
        public async Task TheKeeperCombinesTheValidatorScreeningAndCardFlagsIntoTheShownCodeAndText()
        {
            // The using blocks dispose in reverse order, so Scan restores the container before the
            // settings and the service are disposed.
            using (var service = new ScreeningStandIn())
            using (service.PointSettings("sex-offenders"))
            using (var scan = new Scan(EGeneralResult.Success, string.Empty))
            {
                var card = ScreeningStandIn.Card("Dana", "Whitlock", new DateTime(1985, 11, 2));
                // The expiry is three days in the past, so CheckExpiration marks the card expired.
                // The validator reports Success, so the expected code is a Warning with EXPIRED.
                card.ExpirationDate = DateTime.Today.AddDays(-3);
                await scan.Card(card);
                Assert.Equal(Tuple.Create(EGeneralResult.Warning, "EXPIRED"), scan.Keeper.GetCodeResult());
                Assert.Equal("The document is expired.", scan.Keeper.GetTextResult());

                // The validator still returns Success here, yet the expected code is a Failure
                // while the text is the success text. The code follows the screening of this
                // person, and the text follows the validator.
                await scan.Card(ScreeningStandIn.Card("Victor", "Crane", new DateTime(1968, 4, 12)));
                Assert.Equal(Tuple.Create(EGeneralResult.Failure, "IDENTIFRAUD FAILED"), scan.Keeper.GetCodeResult());
                Assert.Equal("The document passed authentication.", scan.Keeper.GetTextResult());

                // Expiry set to today is expected to count as not expired. The same card then
                // gives PASSED.
                card.ExpirationDate = DateTime.Today;
                await scan.Card(card);
                Assert.Equal(Tuple.Create(EGeneralResult.Passed, "PASSED"), scan.Keeper.GetCodeResult());

                // The view model is built from the keeper's current state and must finish Loaded
                // before its groups are read. The single expected group and item come from the
                // sex-offenders settings selected above.
                var details = new ValidationDetailsVM();
                await details.Loaded;
                Assert.Equal(("PASSED", "Screening", "Sex Offenders"), (details.CodeResultText, details.Groups.Single().Name, details.Groups.Single().Items.Single().Test.Name));
            }
        }

        [Fact]
        public async Task FailuresComeFirstThenLicenceParserExpiryAgeDetailsAndWarnings()
        {
            using (var service = new ScreeningStandIn())
            using (service.PointSettings("sex-offenders"))
            using (var scan = new Scan(EGeneralResult.Failure, "Void"))
            {
                var keeper = scan.Keeper;
                // The parser flag with a validator Failure gives FAILED, ahead of any screening
                // outcome.
                await scan.Card(ScreeningStandIn.Card("Victor", "Crane", null), parserFailed: true);
                Assert.Equal("FAILED", keeper.GetCodeResult().Item2);

                // No new scan happens, so the changed code shows the keeper reads the validator's
                // Result each time it is asked.
                scan.Validator.Result = EGeneralResult.Unlicensed;
                Assert.Equal("IDENTIFRAUD FAILED", keeper.GetCodeResult().Item2);

                await scan.Card(ScreeningStandIn.Card("Jo", "Nobody", null), parserFailed: true);
                Assert.Equal((EGeneralResult.Unlicensed, "UNLICENSED"), Code(keeper));
                Assert.Equal("The document was not authenticated: the authentication engine has no valid license.", keeper.GetTextResult());

                scan.Validator.Result = EGeneralResult.Warnings;
                // With Warnings from the validator, the parser failure takes precedence and yields
                // FAILED.
                Assert.Equal((EGeneralResult.Failure, "FAILED"), Code(keeper));
                keeper.ParserValidationFailed = false;
                keeper.Expired = keeper.AgeFailed = true;
                // Expired wins over AgeFailed when both are set. Clearing Expired then exposes
                // UNDERAGE.
                Assert.Equal((EGeneralResult.Warning, "EXPIRED"), Code(keeper));
                keeper.Expired = false;
                Assert.Equal((EGeneralResult.AgeFailed, "UNDERAGE"), Code(keeper));
                Assert.Equal("The document holder is under the valid age.", keeper.GetTextResult());
                // AgeFailed is nullable, so null leaves the plain validator result: Failure with
                // details Void maps to VOID.
                keeper.AgeFailed = null;

                Assert.Equal((EGeneralResult.Void, "VOID"), Code(keeper));
                scan.Validator.ValidationStatusDetails = "BadScan | Unsupported | Void";
                // Per the expected results, a details string listing several statuses gives
                // UNRECOGNIZED. BadScan on its own gives BAD SCAN.
                Assert.Equal((EGeneralResult.Unrecognized, "UNRECOGNIZED"), Code(keeper));
                scan.Validator.ValidationStatusDetails = "BadScan";
                Assert.Equal((EGeneralResult.BadScan, "BAD SCAN"), Code(keeper));
                Assert.Equal("The document was not recognized. Please scan it again.", keeper.GetTextResult());

                scan.Validator.ValidationStatusDetails = null;
                Assert.Equal((EGeneralResult.Warnings, "WARNING"), Code(keeper));
                // A System result from the validator is expected to show as PASSED with empty
                // text.
                scan.Validator.Result = EGeneralResult.System;
                Assert.Equal((EGeneralResult.Passed, "PASSED"), Code(keeper));
                Assert.Equal(string.Empty, keeper.GetTextResult());

                // After OffendersCheckToken is given a new value, the rescan's validator Warnings
                // are expected to show as IDENTIFRAUD WARNING.
                ScreeningSettings.Default.OffendersCheckToken = Guid.NewGuid().ToString();
                await scan.Card(ScreeningStandIn.Card("Jo", "Nobody", null));
                Assert.Equal((EGeneralResult.Warnings, "IDENTIFRAUD WARNING"), Code(keeper));
            }
        }

        /// <summary>
        /// Turns the keeper's Tuple into a value tuple so the asserts can compare against tuple
        /// literals.
        /// </summary>
        private static (EGeneralResult, string) Code(ValidationResultKeeper keeper)
        {
            var code = keeper.GetCodeResult();
            return (code.Item1, code.Item2);
        }

        /// <summary>
        /// The container with the test's validator and a new screening service, restored when
        /// disposed; Card goes through a scanned card as the main program does.
        /// </summary>
        private sealed class Scan : IDisposable
        {
            /// <summary>
            /// The field initializer runs before the constructor replaces ExternalValidation, so
            /// this holds the earlier validator for Dispose to put back.
            /// </summary>
            private readonly IExternalValidator _validator = ValidationContainer.Instance.ExternalValidation;

            public Scan(EGeneralResult result, string details)
            {
                Validator = new TestValidator { Result = result, ValidationStatusDetails = details };
                ValidationContainer.Instance.ExternalValidation = Validator;
                ValidationContainer.Instance.Screening = new ScreeningService();
            }

            public TestValidator Validator { get; }

            public ValidationResultKeeper Keeper => ValidationResultKeeper.Instance;

            /// <summary>
            /// A new scan (reset), the card's screening, then the flags from the card, and the wait
            /// for both checks that the preview makes.
            /// </summary>
            public async Task Card(Card card, bool parserFailed = false)
            {
                // Reset comes first so flags from an earlier card cannot carry into this one.
                Keeper.Reset();
                ValidationContainer.Instance.Screening.CheckPerson(card);
                // The parser flag is set when the caller forces it or the card itself reports
                // invalid.
                Keeper.ParserValidationFailed = parserFailed || !card.IsValid;
                Keeper.Expired = card.CheckExpiration();
                Keeper.AgeFailed = card.Age < 21;
                // Both tasks are awaited together, as the preview waits for the validator and the
                // screening before reading the keeper.
                await Task.WhenAll(ValidationContainer.Instance.ExternalValidation.GetResultsAsync(), ValidationContainer.Instance.Screening.GetResultsAsync());
            }

            public void Dispose()
            {
                // Puts back the validator captured at construction and clears the screening and
                // the keeper. This keeps the singletons from carrying state into other tests.
                ValidationContainer.Instance.ExternalValidation = _validator;
                ValidationContainer.Instance.Screening = null;
                Keeper.Reset();
            }
        }

        /// <summary>
        /// Result and ValidationStatusDetails stay settable so a test can change them between
        /// reads. Every other member returns a fixed value or a completed task.
        /// </summary>
        private sealed class TestValidator : IExternalValidator
        {
            public EGeneralResult Result { get; set; }
            public string ValidationStatusDetails { get; set; }
            public ValidationEngine Engine => ValidationEngine.OnBoard;
            public bool Enabled => true;
            public Version SdkVersion => null;
            public Version SdkDataVersion => null;
            public DateTime SdkExpirationDate => DateTime.MaxValue;
            public string SdkLicenseInfo => null;
            public string SdkInfo => null;
            public string HardwareID => null;
            public string UpdatesValidationURI => null;
            public void Enable() { }
            public void Disable() { }
            public bool Submit() => true;
            public Task<List<ValidationTestResult>> GetResultsAsync() => Task.FromResult(new List<ValidationTestResult>());
            public Task<byte[]> GetFace() => Task.FromResult<byte[]>(null);
            public void ClearResults() { }
            public Task<IcardReaderResult> GetOcrResultAsync() => Task.FromResult<IcardReaderResult>(null);
            public void WaitForInit() { }
        }
    }
}
