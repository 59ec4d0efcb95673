using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using DalviVia.MainWindow.Controls.ValidationDetails;
using DalviVia.PageReader;
using DalviVia.UI;
using DalviVia.Validation.Common;
using DalviVia.WF.Logging;

namespace DalviVia.ValidationServices.UI.ValidationDetails
{
    /// <summary>
    /// The details window's model: the combined verdict of the last scan and its test results
    /// (the external validator's and the screening's) as a tree, one node per test group.
    /// </summary>
    public class ValidationDetailsVM : PropertyHasChanged
    {
        public ValidationDetailsVM()
        {
            Groups = new ObservableCollection<ValidationGroupsModel>();
            var code = ValidationResultKeeper.Instance.GetCodeResult();
            CodeResult = (int)code.Item1;
            CodeResultText = code.Item2;
            Loaded = LoadAsync();
        }

        /// <summary>
        /// The combined verdict (an EGeneralResult value), as the preview shows it.
        /// </summary>
        public int CodeResult { get; }

        public string CodeResultText { get; }

        /// <summary>
        /// The tree's top nodes, filled once the results are read.
        /// </summary>
        public ObservableCollection<ValidationGroupsModel> Groups { get; }

        /// <summary>
        /// Ends when Groups is filled.
        /// </summary>
        public Task Loaded { get; }

        /// <summary>
        /// One node per test group in the order of the tests (OrdinalNo), each with a node per
        /// test; a group's result is Failed when any test failed, else its first result other
        /// than Passed.
        /// </summary>
        internal static List<ValidationGroupsModel> BuildGroups(IEnumerable<ValidationTestResult> results)
        {
            return results.Where(x => x != null)
                .OrderBy(x => x.OrdinalNo)
                .GroupBy(x => string.IsNullOrEmpty(x.Group) ? x.Name : x.Group)
                .Select(group =>
                {
                    var tests = group.Select(x => ToModel(x)).ToList();
                    var node = new ValidationGroupsModel
                    {
                        Name = group.Key,
                        Tests = tests,
                        CodeResult = tests.Any(x => x.CodeResult == (int)ValidationResultCode.Failed)
                            ? (int)ValidationResultCode.Failed
                            : tests.Select(x => x.CodeResult).FirstOrDefault(x => x != (int)ValidationResultCode.Passed)
                    };
                    foreach (var test in tests)
                    {
                        node.Items.Add(new ValidationGroupsModel { Name = test.Name, Test = test, CodeResult = test.CodeResult });
                    }

                    return node;
                })
                .ToList();
        }

        /// <summary>
        /// A test result as the details window shows it: the scanned images as ScanImage (and its
        /// crop), the engine's template and reference crop as ReferenceImage(Cropped), the type in
        /// upper case, the field comparisons (or, without them, the document data) as
        /// CrossMatchResults, and confidence, orientation and empty-reference flag from the
        /// additional data.
        /// </summary>
        internal static ValidationTestModel ToModel(ValidationTestResult result)
        {
            var data = result.AdditionalData ?? new Dictionary<string, object>();
            return new ValidationTestModel
            {
                Name = result.Name,
                Description = result.Description,
                ResultInfo = result.ResultInfo,
                Result = result.CodeResult.ToString(),
                CodeResult = (int)result.CodeResult,
                TestType = result.Type?.ToUpperInvariant(),
                TestGroup = result.Group,
                Source = result.ValidationSource,
                Parent = result.Parent == null ? null : ToModel(result.Parent),
                ImageRectangle = result.ImageRectangle ?? Rectangle.Empty,
                ScanImage = result.OriginalImage,
                ScanImageCropped = result.ScanImageCropped,
                ReferenceImage = result.TemplateImage,
                ReferenceImageCropped = result.EthalonImageCropped,
                ImageType = result.ScanType?.ToString(),
                CrossMatchResults = (result.CrossMatchResults ?? result.DocumentModelResults)?.ToList(),
                TemplateMatchResults = result.TemplateMatchResults?.ToList(),
                IdentiFraudResults = result.IdentiFraudResults,
                OrdinalNo = result.OrdinalNo,
                Confidence = data.TryGetValue(AdditionalInfoKeys.ConfidenceKey, out object confidence) && confidence != null ? Convert.ToInt32(confidence) : (int?)null,
                Orientation = data.TryGetValue(AdditionalInfoKeys.OrientationKey, out object orientation) && orientation != null ? Convert.ToByte(orientation) : (byte)0,
                EmptyReferenceImage = data.TryGetValue(AdditionalInfoKeys.EmptyReference, out object empty) && empty is bool isEmpty && isEmpty
            };
        }

        /// <summary>
        /// Reads the results of both checks (each one already waited for by the preview) and fills
        /// Groups; a check that fails to give them is logged and left out.
        /// </summary>
        private async Task LoadAsync()
        {
            var container = ValidationContainer.Instance;
            var results = new List<ValidationTestResult>();
            foreach (var source in new Func<Task<List<ValidationTestResult>>>[] { () => container.ExternalValidation?.GetResultsAsync(), () => container.Screening?.GetResultsAsync() })
            {
                try
                {
                    var task = source();
                    var tests = task == null ? null : await task;
                    if (tests != null)
                    {
                        results.AddRange(tests);
                    }
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Exception(ex, "Cannot read the validation results", "ValidationDetailsVM");
                }
            }

            foreach (var group in BuildGroups(results))
            {
                Groups.Add(group);
            }
        }
    }
}
