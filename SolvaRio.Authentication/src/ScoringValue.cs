/*
 * Holds one field's score and scoring effect, with the effect's enum name as text.
 */
using System;
using SolvaRio.Authentication.Enums;

namespace SolvaRio.Authentication {
    [Serializable]
    public class ScoringValue {
        public int Score { get; set; }
        public ScoringEffect Effect { get; set; }
        public string EffectString => Effect.ToString();
        public string FieldName { get; set; }
    }
}
