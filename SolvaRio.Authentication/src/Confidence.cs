/*
 * A mutable, serializable record of integer confidences, one property per named field. Each field
 * is read and written on its own, with no checks, so callers can store any int, including values
 * below -1.
 */
using System;

namespace SolvaRio.Authentication {
    /// <summary>
    /// Per-field confidences; -1 is the starting value for every field and marks one not yet
    /// scored.
    /// </summary>
    [Serializable]
    public class Confidence {
        /// <summary>
        /// Each initializer runs at construction, so a new instance has every field unscored until
        /// its setter is called.
        /// </summary>
        public int Document { get; set; } = -1;
        public int Abbr3Country { get; set; } = -1;
        public int AbbrCountry { get; set; } = -1;
        public int Address { get; set; } = -1;
        public int City { get; set; } = -1;
        public int Class { get; set; } = -1;
        public int Country { get; set; } = -1;
        public int Dob { get; set; } = -1;
        public int Expires { get; set; } = -1;
        public int Eyes { get; set; } = -1;
        public int FamilyName { get; set; } = -1;
        public int FirstName { get; set; } = -1;
        /// <summary>
        /// FullName is stored separately from FirstName, MiddleName and FamilyName. Setting one
        /// leaves the others unchanged.
        /// </summary>
        public int FullName { get; set; } = -1;
        public int Gender { get; set; } = -1;
        public int Hair { get; set; } = -1;
        public int Height { get; set; } = -1;
        public int ID { get; set; } = -1;
        public int IDType { get; set; } = -1;
        public int Issued { get; set; } = -1;
        public int MiddleName { get; set; } = -1;
        public int PostalBox { get; set; } = -1;
        public int PrivateName { get; set; } = -1;
        public int State { get; set; } = -1;
        public int Template { get; set; } = -1;
        public int Weight { get; set; } = -1;
        public int Zip { get; set; } = -1;
    }
}
