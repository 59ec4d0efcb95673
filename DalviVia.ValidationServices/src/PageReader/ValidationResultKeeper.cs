/*
 * Collects the local parser checks (parse failure, expiry, age) and merges them with the external
 * validation and screening results held by ValidationContainer.Instance into one status. Callers
 * set the three nullable flags after checks run and call Reset before the next document. They then
 * read GetCodeResult for a code and short label, or GetTextResult for a resource message. Both
 * methods test conditions in a fixed priority and return on the first match.
 */
using DalviVia.Validation.Common;
using DalviVia.ValidationServices;

namespace DalviVia.PageReader
{
    public class ValidationResultKeeper
    {
        /// <summary>
        /// Created lazily on the first read of Instance; the constructor is public, so other
        /// instances can still be made and hold their own flags.
        /// </summary>
        private static ValidationResultKeeper _instance;
        public static ValidationResultKeeper Instance
        {
            get
            {
                return _instance ?? (_instance = new ValidationResultKeeper());
            }
        }

        public ValidationResultKeeper()
        {           
            Reset();
        }

        public void Reset()
        {
            // ParserValidationFailed resets to false while the others reset to null; every check
            // in this class uses == true, so false and null are treated alike.
            ParserValidationFailed = false;
            Expired = null;
            AgeFailed = null;
        }

        /// <summary>
        /// Validation results as bar code textual result
        /// </summary>
        public bool? ParserValidationFailed;

        /// <summary>
        /// Validation results as bar code textual result
        /// </summary>
        public bool? Expired;

        /// <summary>
        /// Validation results as bar code textual result
        /// </summary>
        public bool? AgeFailed;

        /// <summary>
        /// Get common status of validation, combining internal and external validation results
        /// </summary>
        /// <returns>Tuple with EGeneralResult code and short validation result string for common result</returns>
        public System.Tuple<EGeneralResult, string> GetCodeResult()
        {
            // The null-conditional reads yield null when ExternalValidation or Screening is
            // absent; null equals none of the tested values, so an absent source skips those
            // checks and can fall through to PASSED.
            EGeneralResult? extValidationResult = ValidationContainer.Instance.ExternalValidation?.Result;
            EGeneralResult? screeningResult = ValidationContainer.Instance.Screening?.Result;
            var extValidationTextResult = ValidationContainer.Instance.ExternalValidation?.ValidationStatusDetails;

            // Order matters: external Failure outranks screening Failure, which outranks
            // Unlicensed and then the local flags. For example, external Warnings with Expired
            // true gives (Warning, "EXPIRED"), because the Expired check comes before the Warnings
            // checks.
            if (extValidationResult == EGeneralResult.Failure)
                return System.Tuple.Create(EGeneralResult.Failure, "FAILED");
            if (screeningResult == EGeneralResult.Failure)
                return System.Tuple.Create(EGeneralResult.Failure, "IDENTIFRAUD FAILED");
            if (extValidationResult == EGeneralResult.Unlicensed)
                return System.Tuple.Create(EGeneralResult.Unlicensed, "UNLICENSED");
            if (ParserValidationFailed == true)
                return System.Tuple.Create(EGeneralResult.Failure, "FAILED");
            if (Expired == true)
                return System.Tuple.Create(EGeneralResult.Warning, "EXPIRED");
            if (AgeFailed == true)
                return System.Tuple.Create(EGeneralResult.AgeFailed, "UNDERAGE");
            // string.Contains is a case-sensitive ordinal match; details containing both
            // "Unsupported" and "Void" yield UNRECOGNIZED, since the first matching check wins.
            if (extValidationTextResult?.Contains("Unsupported") == true)
                return System.Tuple.Create(EGeneralResult.Unrecognized, "UNRECOGNIZED");
            if (extValidationTextResult?.Contains("Void") == true)
                return System.Tuple.Create(EGeneralResult.Void, "VOID");
            if (extValidationTextResult?.Contains("BadScan") == true)
                return System.Tuple.Create(EGeneralResult.BadScan, "BAD SCAN");

            if (extValidationResult == EGeneralResult.Warnings)
                return System.Tuple.Create(EGeneralResult.Warnings, "WARNING");
            else if (screeningResult == EGeneralResult.Warnings)
                return System.Tuple.Create(EGeneralResult.Warnings, "IDENTIFRAUD WARNING");
            else
                return System.Tuple.Create(EGeneralResult.Success, "PASSED");
        }

        /// <summary>
        /// Get common validation full message scan confirmation panel
        /// </summary>
        /// <returns>Messages about validation for validation result panel</returns>
        public string GetTextResult()
        {
            bool errorCodeFail = ParserValidationFailed == true;
            bool errorCodeExpired = Expired == true;
            bool errorCodeAgeFailed = AgeFailed == true;
            // Screening is not consulted here, unlike in GetCodeResult.
            var extValidationResult = ValidationContainer.Instance.ExternalValidation?.Result;

            if (extValidationResult == EGeneralResult.Failure)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationFailed;
            if (extValidationResult == EGeneralResult.Unlicensed)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationUnlicensed;
            if (errorCodeFail)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationFailed;
            if (errorCodeExpired)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationExpired;
            if (errorCodeAgeFailed)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationUnderage;
            // A "BadScan" detail maps to the Unrecognized message; "Unsupported" and "Void"
            // details have no check here.
            if (ValidationContainer.Instance.ExternalValidation?.ValidationStatusDetails?.Contains("BadScan") == true)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationUnrecognized;

            if (extValidationResult == EGeneralResult.Success)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationSuccess;
            if (extValidationResult == EGeneralResult.Warnings)
                return DalviVia.ValidationServices.Properties.Resources.AuthenticationWarning;
            // Reached when the external result is null or any value not tested above; with no
            // external validation and no flags set this returns an empty string, while
            // GetCodeResult returns (Success, "PASSED") for the same state.
            return string.Empty;
        }



    }

}
