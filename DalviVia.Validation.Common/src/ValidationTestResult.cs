/*
 * Data carried by validation test outcomes. A ValidationTestResult is a set of public fields that
 * callers fill in directly: name, group, result code, source engine, cropped and template images
 * with an optional region, and optional sequences of CrossMatchResult comparisons plus an
 * IdentiFraudResult. CrossMatchResult is fixed once constructed, except for its reference image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DalviVia.Readers.Core;

namespace DalviVia.Validation.Common
{
    public class CrossMatchResult
    {
        /// <summary>
        /// Only the field name, both source names and the first value are required, so a comparison
        /// with a single value leaves Value2, Confidence and CodeResult null.
        /// </summary>
        public CrossMatchResult(string fieldName, string src1, string src2, string val1, string val2 = null, float? conf = null, int? codeResult = null)
        {
            FieldName = fieldName;
            Source1 = src1;
            Source2 = src2;
            Value1 = val1;
            Value2 = val2;
            Confidence = conf;
            CodeResult = codeResult;
        }

        public string FieldName { get; }
        public string Source1 { get; }
        public string Source2 { get; }
        public string Value1 { get; }
        public string Value2 { get; }
        public float? Confidence { get; }
        /// <summary>
        /// This is the only settable member, so a reference image can be attached after
        /// construction.
        /// </summary>
        public byte[] ReferenceImage { get; set; }
        public int? CodeResult { get; }
    }

    public class IdentiFraudTest
    {
        public string Name { get; }
        public string Message { get; }
        public string Match { get; }

        public IdentiFraudTest(string name, string mes, string match)
        {
            Name = name;
            Message = mes;
            Match = match;
        }

    }

    /// <summary>
    /// Both lists have setters and no initialiser, so they stay null until a caller assigns them.
    /// </summary>
    public class IdentiFraudResult
    {
        public List<IdentiFraudScore> Scores { get; set; }
        public List<IdentiFraudTest> Matches { get; set; }

    }
    public class IdentiFraudScore
    {
        public string fieldName { get; set; }
        public int score { get; set; }
    }

    public class ValidationTestResult
    {
        public string Name;
        public string Description;
        public string ResultInfo;
        public string Type;
        public string Group;

        public ValidationTestResult Parent;

        /// <summary>
        /// Starts as Passed, so a result whose code is never set reads as a pass.
        /// </summary>
        public ValidationResultCode CodeResult = ValidationResultCode.Passed;
        public ValidationEngine ValidationSource;

        public Dictionary<string, object> AdditionalData;
        public byte[] EthalonImageCropped;
        public byte[] ScanImageCropped;
        public byte[] TemplateImage;
        public byte[] OriginalImage;
        public Rectangle? ImageRectangle;
        public ImagesType? ScanType;

        public int OrdinalNo;
        public IEnumerable<CrossMatchResult> CrossMatchResults;
        public IEnumerable<CrossMatchResult> DocumentModelResults;
        public IEnumerable<CrossMatchResult> TemplateMatchResults;
        public IdentiFraudResult IdentiFraudResults;
    }

    /// <summary>
    /// Being const, these values are compiled into each assembly that uses them, so changing one
    /// requires those callers to be rebuilt.
    /// </summary>
    public static class AdditionalInfoKeys
    {
        public const string ConfidenceKey = "Confidence";
        public const string OrientationKey = "Orientation";
        public const string EmptyReference = "IsReferenceEmpty";
        public const string VeridocsCrossMatch = "Veridocs_CrossMatch_AddInfo";
        public const string DocumentModel = "DocumentModel";
        public const string DocumentInfo = "DocumentInfo";
    }
}
