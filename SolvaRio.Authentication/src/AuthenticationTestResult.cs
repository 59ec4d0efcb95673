using SolvaRio.Authentication.Configuration;
using SolvaRio.Authentication.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SolvaRio.Authentication {
    /// <summary>
    /// One entry of the test catalogue, read from the embedded AuthenticationTests.json resource.
    /// </summary>
    [Serializable]
    public class Test {
        static Dictionary<int, Test> _tests;
        /// <summary>
        /// stable identifier of the test
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// order of test in legacy work. Less number -> earlier
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// The short name of the test
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The extended description of the test
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The error message that can be shown to the user.
        /// Optional, because some tests don't have ErrorMessage
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The test group identifies the correlated tests groups that are should be processed together.
        /// For example the correlative raw and processed Tests
        /// </summary>        
        public TestGroup Group { get; set; }

        public int? Weight { get; set; }

        public TestEffect ScoringEffect { get; set; }

        /// <summary>
        /// Each test can have one parent. No value means there is no parent
        /// </summary>
        public int? ParentCode { get; set; }
        public Test Parent { get; set; }

        /// <summary>
        /// Lazily loaded and cached catalogue keyed by Code. Single throws unless exactly one
        /// resource name ends with the file name, and ToDictionary throws on a duplicate Code. The
        /// cache is filled without locking.
        /// </summary>
        public static Dictionary<int, Test> Tests {
            get {
                if (_tests != null)
                    return _tests;
                var assembly = Assembly.GetExecutingAssembly();
                var resourceName = assembly.GetManifestResourceNames().Single(str => str.EndsWith("AuthenticationTests.json"));
                string testString = null;
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream)) {
                    testString = reader.ReadToEnd();
                }
                var testList = Newtonsoft.Json.JsonConvert.DeserializeObject<Test[]>(testString);
                _tests = testList.ToDictionary(x => x.Code, y => y);
                // Parents are linked only after every test is in the dictionary, so a parent may
                // appear later in the file; an unknown ParentCode leaves Parent null.
                foreach (var test in _tests.Where(x => x.Value.ParentCode.HasValue)) {
                    test.Value.Parent = _tests.Values.FirstOrDefault(x => x.Code == test.Value.ParentCode);
                }
                return _tests;
            }
        }
    }


    [Serializable]
    public class AuthenticationTestResult {
        public AuthenticationTestResult() {
        }

        /// <summary>
        /// Copies the catalogue fields and builds the parent result recursively, so a cycle of
        /// ParentCode values would recurse without end.
        /// </summary>
        public AuthenticationTestResult(Test test) {
            Code = test.Code;
            Description = test.Description;
            this.Name = test.Name;
            Order = test.Order;
            TestGroup = test.Group;
            TestEffect = test.ScoringEffect;
            Weight = test.Weight;
            if (test.Parent != null)
                Parent = new AuthenticationTestResult(test.Parent);
        }

        public AuthenticationTestResult(Test test, AuthenticationTestSettings authenticationSettings,
           int? confidence) : this(test) {
            // The test Code is cast straight to AuthenticationTestType, so catalogue codes must
            // match that enum's values.
            Type = (AuthenticationTestType)test.Code;
            Confidence = confidence;
            Limits = authenticationSettings?.Confidences;
            // Only tests with the Default effect get a "Document" scoring entry. With a confidence
            // the effect comes from the settings' "Document" entry, falling back to Scan; with no
            // confidence it is NotEvaluated and the score is 0.
            if (TestEffect == TestEffect.Default) {
                ScoringEffect effect = confidence.HasValue
                    ? authenticationSettings?.ScoringValue?
                        .Where(y => y.FieldName == "Document")
                        .Select(y => y.Effect)
                        .FirstOrDefault() ?? ScoringEffect.Scan
                    : ScoringEffect.NotEvaluated;
                ScoringValues.Add(new ScoringValue {
                    Effect = effect,
                    FieldName = "Document",
                    Score = confidence.GetValueOrDefault()
                });
            }
        }
        public AuthenticationTestResult(Test test, AuthenticationTestSettings authenticationSettings, int? confidence,
            string templateName) : this(test, authenticationSettings, confidence) {
            // Unlike the other constructors, this one dereferences authenticationSettings, so the
            // settings must not be null here.
            TestStatus = authenticationSettings
                .GetStatus(confidence, templateName, ConfidenceType.Total);
            // For errors and warnings, the test's ErrorMessage is appended on a new line after any
            // existing Response.
            if (TestStatus == TestStatus.Error || TestStatus == TestStatus.Warning) {
                Response = !string.IsNullOrEmpty(Response) ? Response + Environment.NewLine + test.ErrorMessage : test.ErrorMessage;
            }

        }
        public int Code { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public TestGroup TestGroup { get; set; }

        public AuthenticationTestType Type { get; set; }
        public TestStatus TestStatus { get; set; }
        /// <summary>
        /// The raw string read from the document and the bytes read from rfid
        /// </summary>
        public string RawResponse { get; set; }
        /// <summary>
        /// The response after applying a correction algorithm. For example the rotation. Used for displaying comparison
        /// </summary>
        public string Response { get; set; }
        public int? Confidence { get; set; }
        /// <summary>
        /// The calculated effect based on The Scoring Effect of the test (that is required who to behave in a specific test), 
        /// default scenario, the base scenario
        /// </summary>
        public TestEffect TestEffect { get; set; }
        public int? Weight { get; set; }

        public short ErrorCode { get; set; }

        /// <summary>
        /// Optional parent test, to combine results of difference tests, e.g. Valid Aamva
        /// </summary>        
        public AuthenticationTestResult Parent { get; set; }

        /// <summary>
        /// List of data sources and values
        /// difference sources might have different values which is counted as problem
        /// </summary>
        public List<CrossMatch> CrossMatches { get; set; }

        public ImageAuthenticationData ImageData { get; set; }

        public Dictionary<ConfidenceType, int> Limits { get; set; }

        public override string ToString() => $"{Name} Status = {TestStatus} Confidence = {Confidence}";

        public List<ScoringValue> ScoringValues { get; set; } = new List<ScoringValue>();
    }

}
