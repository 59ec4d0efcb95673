/*
 * Turns one pending remote authentication response into the list of validation test results shown
 * to callers. GetAuthenticationResponseAsync awaits the task, caches the response and its result
 * in fields, and logs whether it finished OK. GetTests converts each remote test with
 * GetTestResult, which converts parents recursively and fills in cross-match, OCR and image
 * details. All helpers read the cached _response, so GetAuthenticationResponseAsync has to have
 * run first. A synthetic "Cross Validation" warning may be appended at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using DalviVia.Readers.Core;
using DalviVia.Utils;
using DalviVia.Validation.Common;
using DalviVia.WF.Logging;
using SolvaRio.Authentication;
using SolvaRio.Authentication.Configuration;
using SolvaRio.Authentication.Enums;

namespace DalviVia.InternalValidation
{
    class ValidationState
    {
        /// <summary>
        /// Cached awaited response; stays null until GetAuthenticationResponseAsync has awaited a
        /// non-null value, and it is what every helper reads.
        /// </summary>
        private AuthenticationResponse _response;
        /// <summary>
        /// Result part of _response, copied at the same moment; GetTests iterates its Results.
        /// </summary>
        private AuthenticationResult _result;
        /// <summary>
        /// Last list built by GetTests; a new list replaces it each time results are present.
        /// </summary>
        private List<ValidationTestResult> _testResults;

        /// <summary>
        /// The task is kept as given and not awaited here, so building the object never blocks and
        /// the first await happens in GetAuthenticationResponseAsync.
        /// </summary>
        public ValidationState(Task<AuthenticationResponse> responseTsk)
        {
            AuthenticationResponse = responseTsk;
        }

        public Task<AuthenticationResponse> AuthenticationResponse { get; }
        public async Task<AuthenticationResponse> GetAuthenticationResponseAsync()
        {
            // A null response is not cached, so every later call awaits the already completed task
            // again and logs the empty-response error again; a non-null response is awaited and
            // logged once.
            if (_response == null)
            {
                _response = await AuthenticationResponse;
                // Result is taken with a null-conditional read so a null response leaves _result
                // null instead of throwing before the logging below.
                _result = _response?.Result;
                if (_response is not null)
                {
                    // Any status other than OK is logged as an error together with the remote
                    // message, but the response is still cached and returned, so callers still see
                    // partial results.
                    if (_response.OperationStatus != OperationStatus.OK)
                    {
                        GlobalLogger.Instance.Error(
                            $"SolvaRio validation was not completed successfully, status \"{_response.OperationStatus}\", message \"{_response.Message}\"");
                    }
                    else
                    {
                        GlobalLogger.Instance.Info("Validation finished successfully");
                    }
                }
                else
                {
                    GlobalLogger.Instance.Error("SolvaRio validation was not completed successfully, response is empty");
                }
            }

            return _response;
        }
        /// <summary>
        /// Returns null when the awaited response is null. When the result list was null, no
        /// warning is added and _testResults stays null.
        /// </summary>
        public async Task<List<ValidationTestResult>> GetTests()
        {
            // With a task present the cached or awaited response is always checked first, and a
            // null response ends the call with null before any list is built.
            if (AuthenticationResponse != null)
            {
                if (await GetAuthenticationResponseAsync() == null)
                    return null;
            }
            else
            {
                if (_testResults != null)
                {
                    return _testResults;
                }
            }

            // Each remote test maps to exactly one converted entry in the same order; parents are
            // converted inside GetTestResult, not added as separate entries.
            if (_result?.Results != null)
            {
                _testResults = new List<ValidationTestResult>();

                foreach (var testResult in _result.Results)
                {
                    _testResults.Add(GetTestResult(testResult));
                }

            }
            // When document types were read but the remote check ran no other-validation or
            // barcode-match test and no passing ID comparison, a synthetic "Cross Validation"
            // warning is added so the missing code-to-document comparison is visible. It reads
            // _response.Result.Results directly, so it runs only when Result and Results are
            // present.
            if (_response.Document?.DocumentTypes != null && _response.Document.DocumentTypes.Any()
                && _response.Result?.Results != null)
            {
                // BarcodeMatch counts the same as OtherValidation here: either one means a
                // code-to-document comparison already ran, so no warning is needed.
                var hasOtherValidationResults =
                    _response.Result.Results.Any(x => x.Type == AuthenticationTestType.OtherValidation 
                    || x.Type == AuthenticationTestType.BarcodeMatch);
                if (!hasOtherValidationResults)
                {
                    // An IdCompare counts only when its status is neither Failed nor Warning; for
                    // example, a single IdCompare with status Warning still leads to the synthetic
                    // test.
                    var hasIdCompare = _response.Result.Results
                        .Any(x => x.Type == AuthenticationTestType.IdCompare && 
                                  x.TestStatus != TestStatus.Failed && 
                                  x.TestStatus != TestStatus.Warning);
                    if (!hasIdCompare)
                    {
                        var crossMatchTest = new ValidationTestResult
                        {
                            Type = Converter.ConvertTestType(AuthenticationTestType.OtherValidation),
                            Group = TestGroup.OtherValidation.ToString(),
                            CodeResult = ValidationResultCode.Warning,
                            ValidationSource = ValidationEngine.Readers,
                            Name = "Cross Validation",
                            Description = "This test compares data from the code to the scanned document data",
                            OrdinalNo = 72
                        };

                        // Only the first document type's key is used as the data source for the
                        // OCR rows of the synthetic test.
                        var firstDocumentModelSource = _response.Document.DocumentTypes.First().Key;

                        SetOcrInfo(crossMatchTest,
                            dataSource: firstDocumentModelSource);

                        // The warning is added only when SetOcrInfo produced at least one row with
                        // a value, so a document with no readable fields adds nothing.
                        if (crossMatchTest.DocumentModelResults.Any())
                        {
                            _testResults.Add(crossMatchTest);
                        }
                    }
                }
            }

            return _testResults;
        }

        /// <summary>
        /// Builds one CrossMatchResult per field pair of a remote test, grading each pair's
        /// confidence against a threshold chosen from the test type and its Limits.
        /// </summary>
        private void SetCrossMatchInfo(ValidationTestResult tRes, AuthenticationTestResult crossMatchTest)
        {

            var crossMatchResults = new List<CrossMatchResult>();
            // Starting threshold is 80 for TemplateMatch tests and 60 for all others; it is only
            // changed below by Limits.
            var threshold = crossMatchTest.Type == AuthenticationTestType.TemplateMatch ? 80 : 60;
            foreach (var crossMatch in crossMatchTest.CrossMatches)
            {
                // With no Limits at all the threshold becomes 100, so only a confidence of 100 or
                // more passes.
                if (crossMatchTest.Limits is null)
                {
                    threshold = 100;
                }
                else
                {
                    // Lookup order: name fields use the Personal limit, the five document fields
                    // use the Document limit, and anything else falls back to Common. For example,
                    // with Limits {Document: 70, Common: 50}, "Birthdate" is graded against 70 and
                    // "Middle Name" against 50.
                    if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Personal))
                    {
                        if (new List<string>() { "First Name", "Last Name" }.Contains(crossMatch.FieldName) )
                        {
                            threshold = crossMatchTest.Limits[ConfidenceType.Personal];
                        }
                        else if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Document))
                        {
                            if (new List<string>() { "ID Number", "Issue Date", "Expiration Date", "Birthdate", "Member ID" }.Contains(crossMatch.FieldName) )
                            {
                                threshold = crossMatchTest.Limits[ConfidenceType.Document];
                            }
                            else if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Common))
                            {
                                threshold = crossMatchTest.Limits[ConfidenceType.Common];
                            }
                        }
                        else if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Common))
                        {
                            threshold = crossMatchTest.Limits[ConfidenceType.Common];
                        }
                    }
                    else if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Document))
                    {
                        if (new List<string>() { "ID Number", "Issue Date", "Expiration Date", "Birthdate", "Member ID" }.Contains(crossMatch.FieldName) )
                        {
                            threshold = crossMatchTest.Limits[ConfidenceType.Document];
                        }
                        else if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Common))
                        {
                            threshold = crossMatchTest.Limits[ConfidenceType.Common];
                        }
                    }
                    else if (crossMatchTest.Limits.ContainsKey(ConfidenceType.Common))
                    {
                        threshold = crossMatchTest.Limits[ConfidenceType.Common];
                    }
                }
                // Code 0 means passed, 1 means below threshold and 2 means no confidence. A null
                // confidence makes the >= comparison false, so it reaches the null check; for
                // example, confidence 75 against 80 gives 1.
                var codeResult = crossMatch.Confidence >= threshold ? 0 : (crossMatch.Confidence == null ? 2 : 1);

                // Source names are upper-cased. Item1 and Item2 become the two sides of the row,
                // in that order.
                crossMatchResults.Add(new CrossMatchResult(crossMatch.FieldName, crossMatch.Item1.DataSourceString.ToUpper(), crossMatch.Item2.DataSourceString.ToUpper(), crossMatch.Item1.Value,
                    crossMatch.Item2.Value, crossMatch.Confidence, codeResult
                ));
            }

            // Keeps any dictionary GetTestResult already attached and creates one only when none
            // exists.
            tRes.AdditionalData ??= new Dictionary<string, object>();

            // The endorsements code is copied only when OCR is among the available sources, and it
            // is always read from the OCR details.
            if (_response.Document.AvailableSources!= null && _response.Document.AvailableSources.Contains(DataSource.Ocr))
            {
                tRes.AdditionalData["Veridocs_CrossMatch_AddInfo"] =
                    _response.Document.DocumentDetails[DataSource.Ocr].EndorsementsCode;
            }
            // TryGetValue writes straight into the field; when there is no colour image,
            // OriginalImage gets the default value.
            _response.ProcessedInfo.ProcessedImages.TryGetValue(ImageType.Color, out tRes.OriginalImage);

            tRes.ScanType = ImagesType.Color;
            if (crossMatchTest.Confidence.HasValue)
                tRes.AdditionalData["Confidence"] = crossMatchTest.Confidence.Value;

            // The test name decides whether the rows go to TemplateMatchResults or
            // CrossMatchResults; a Template Match test overwrites the empty list set in
            // GetTestResult.
            if (crossMatchTest.Name.Contains("Template Match"))
            {
                tRes.TemplateMatchResults = crossMatchResults;
            }
            else
            {
                tRes.CrossMatchResults = crossMatchResults;
            }
        }

        /// <summary>
        /// Builds one-sided rows, with no second source or value, from the document fields read for
        /// a single data source. It is used for the synthetic cross-validation warning.
        /// </summary>
        private void SetOcrInfo(ValidationTestResult tRes, DataSource dataSource = DataSource.Ocr)
        {
            var crossMatchResults = new List<CrossMatchResult>();
            if (_response.Document.Numbers != null && _response.Document.Numbers.ContainsKey(dataSource))
            {
                crossMatchResults.Add(new CrossMatchResult("Member ID", dataSource.ToString(), null,
                    _response.Document.Numbers?[dataSource]));
            }

            if (_response.Document.IssueDates != null && _response.Document.IssueDates.ContainsKey(dataSource))
            {
                // Dates use the fixed MM-dd-yyyy pattern, so a date of March 5, 2021 becomes
                // "03-05-2021".
                crossMatchResults.Add(new CrossMatchResult("Issue Date", dataSource.ToString(), null,
                    _response.Document.IssueDates?[dataSource].ToString("MM-dd-yyyy")));
            }

            if (_response.Document.ExpirationDates != null && _response.Document.ExpirationDates.ContainsKey(dataSource))
            {
                crossMatchResults.Add(new CrossMatchResult("Expiration Date", dataSource.ToString(), null,
                    _response.Document.ExpirationDates?[dataSource].ToString("MM-dd-yyyy")));
            }

            if (_response.Document.Birthdates != null && _response.Document.Birthdates.ContainsKey(dataSource))
            {
                crossMatchResults.Add(new CrossMatchResult("Birthdate", dataSource.ToString(), null,
                    _response.Document.Birthdates?[dataSource].ToString("MM-dd-yyyy")));
            }

            if (_response.Document.Names != null && _response.Document.Names.ContainsKey(dataSource))
            {
                // A name entry always adds three rows; a missing middle name leaves a null value,
                // which the filter below drops.
                crossMatchResults.Add(new CrossMatchResult("First Name", dataSource.ToString(), null,
                    _response.Document.Names?[dataSource].FirstName));
                crossMatchResults.Add(new CrossMatchResult("Last Name", dataSource.ToString(), null,
                    _response.Document.Names?[dataSource].LastName));
                crossMatchResults.Add(new CrossMatchResult("Middle Name", dataSource.ToString(), null,
                    _response.Document.Names?[dataSource].MiddleName));
            }

            if (_response.Document.HairColors != null && _response.Document.HairColors.ContainsKey(dataSource))
            {
                // Values from HairColors are listed under the label "Plan ID".
                crossMatchResults.Add(new CrossMatchResult("Plan ID", dataSource.ToString(), null,
                    _response.Document.HairColors?[dataSource]));
            }

            // The Where query is deferred, so the filter runs whenever DocumentModelResults is
            // enumerated, such as by the Any check in GetTests.
            tRes.DocumentModelResults = crossMatchResults.Where(x => x.Value1 != null);

            tRes.AdditionalData ??= new ();

            tRes.AdditionalData["Veridocs_CrossMatch_AddInfo"] =
                _response.Document.DocumentDetails[dataSource].EndorsementsCode;
            _response.ProcessedInfo.ProcessedImages.TryGetValue(ImageType.Color, out tRes.OriginalImage);
        }

        /// <summary>
        /// Maps one remote test to a validation result by copying its fields. Parent tests are
        /// converted recursively, and cross-match and image details are added only when the remote
        /// test carries them.
        /// </summary>
        private ValidationTestResult GetTestResult(AuthenticationTestResult testResult)
        {
            var tRes = new ValidationTestResult
            {
                Name = testResult.Name,
                Description = testResult.Description,
                ResultInfo = testResult.Response,
                CodeResult = Converter.ConvertStatus(testResult.TestStatus),
                ValidationSource = ValidationEngine.Readers,
                OrdinalNo = testResult.Order,
                Type = Converter.ConvertTestType(testResult.Type),
                Group = testResult.TestGroup.ToString(),
                Parent = testResult.Parent is not null ? GetTestResult(testResult.Parent) : null,
            };

            // Error code -10001 is logged as a missing template, using the test description in the
            // message.
            if (testResult.ErrorCode == -10001)
            {
                tRes.Description = testResult.Description;
                GlobalLogger.Instance.Warning($"Template not found \"{tRes.Description}\"");
            }

            var additionalData = new Dictionary<string, object>();

            if (testResult.Confidence.HasValue)
                additionalData["Confidence"] = testResult.Confidence.Value;

            // AdditionalData is set only when there is a confidence value, so a test without one
            // keeps the value from the initializer.
            if (additionalData.Count > 0)
                tRes.AdditionalData = additionalData;

            // Template Match tests start with an empty list, so they never have null template rows
            // even when no cross matches exist.
            if (testResult.Name.Contains("Template Match"))
            {
                tRes.TemplateMatchResults = new List<CrossMatchResult>();
            }

            if (testResult.CrossMatches is not null)
            {
                SetCrossMatchInfo(tRes, testResult);
            }

            if (testResult.ImageData is not null)
            {
                ProcessImageTestResult(tRes, testResult);
            }

            return tRes;
        }

        private void ProcessImageTestResult(ValidationTestResult tRes, AuthenticationTestResult testResult)
        {
            // Collects only orientation data for the image part of a test.
            var additionalData = new Dictionary<string, object>();
            var imageType = testResult.ImageData?.ImageType;
            if (imageType.HasValue)
            {
                tRes.ScanType = Converter.ConvertImageType(imageType.Value);
            }

            if (_response.ProcessedInfo is not null && testResult.ImageData is not null)
            {
                //there are cases when no document was found, therefore there is only an OCR (ImageType.Unknown) image 
                if (_response.ProcessedInfo.ProcessedImages != null && imageType != null)                                                         
                                    tRes.OriginalImage = _response.ProcessedInfo.ProcessedImages.TryGetValue(imageType.Value, out var processedImage) ? processedImage : null;

                var processedInfoImageInfo = _response.ProcessedInfo.GetImageDetails(testResult.ImageData.ImageType);
                // Orientation falls back to 0 when the processed info has no details for this
                // image type.
                additionalData["Orientation"] = processedInfoImageInfo != null ? (byte)processedInfoImageInfo.Orientation : (byte)0;
            }
            

            if (additionalData.Count > 0)
                tRes.AdditionalData = additionalData;

            // With a frame, the scan is cropped to that rectangle and the reference image is
            // stored as the matching crop. Without a frame, the reference image becomes the whole
            // template image.
            var frame = testResult.ImageData?.Frame;
            if (frame is not null)
            {
                var rect = new Rectangle(frame.X, frame.Y, frame.Width, frame.Height);
                tRes.ImageRectangle = rect;
                tRes.ScanImageCropped = tRes.OriginalImage.CropImage(rect);
                tRes.EthalonImageCropped = testResult.ImageData.ReferenceImage;
            }
            else
            {
                tRes.TemplateImage = testResult.ImageData?.ReferenceImage;
            }
        }
    }

    public enum ValidationType
    {
        UV,
        IR,
        Void,
    }
}
