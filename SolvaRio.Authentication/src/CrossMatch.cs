/*
 * Records one field compared between two sources, each value tagged with its source name, plus the
 * comparison's confidence and scoring effect; EffectString gives the effect's enum name.
 */
using SolvaRio.Authentication.Enums;
using System;

namespace SolvaRio.Authentication {
    [Serializable]
    public class CrossMatch {
        public int? Confidence { get; set; }

        public string FieldName { get; set; }

        public ScoringEffect Effect { get; set; }
        public string EffectString => Effect.ToString();

        public CrossMatchValue Item1 { get; set; }

        public CrossMatchValue Item2 { get; set; }
    }

    [Serializable]
    public class CrossMatchValue {
        public string DataSourceString { get; set; }
        public string Value { get; set; }
    }
}
