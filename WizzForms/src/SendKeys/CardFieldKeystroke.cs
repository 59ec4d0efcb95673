/*
 * Exposes scanned-card fields as keystrokes by matching each instance's code against a public
 * property name on Card through reflection. Each static instance pairs that code with a
 * human-readable label; the constructor is private, so only these instances and their clones
 * exist. ValueType and GetValue each repeat the property lookup by Code: when no property matches,
 * ValueType falls back to the base class, and GetValue returns null. GetValue also returns null
 * unless it receives CardFieldKeystrokeArgs holding a non-null Card. ToString renders the label,
 * not the code, as INPUT "label", with the expression ID appended when one is set.
 */
using System;
using System.Reflection;
using System.Text;
using SELVARIA.Shared;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Field
    /// </summary>
    internal sealed class CardFieldKeystroke : Keystroke
    {
        #region Constructor
        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="code">Field code</param>
        /// <param name="displayText">Display text of the object</param>
        private CardFieldKeystroke(String code, String displayText)
        {
            _code = code;
            // The label is used only for display; lookups always use the code.
            DisplayText = displayText;
        }
        #endregion

        #region Static Fields
        /// <summary>
        /// The code string must exactly match a Card property name, since GetProperty(string) is
        /// case-sensitive; the second argument is the label shown in ToString.
        /// </summary>
        public static readonly CardFieldKeystroke Number = new CardFieldKeystroke("Number", "ID Number/ CC Number");
		public static readonly CardFieldKeystroke NumberEU = new CardFieldKeystroke("NumberEU", "Number (EU)");
		public static readonly CardFieldKeystroke IIN = new CardFieldKeystroke("IIN", "IIN");
		public static readonly CardFieldKeystroke DocType = new CardFieldKeystroke("DocType", "Document Type");
		public static readonly CardFieldKeystroke DocTypeCode = new CardFieldKeystroke("DocTypeCode", "Document Type(Code)");
		public static readonly CardFieldKeystroke IssuedBy = new CardFieldKeystroke("IssuedBy", "Issued by(Code)");
		public static readonly CardFieldKeystroke IssuedByCountryName = new CardFieldKeystroke("IssuedByCountryName", "Issued by(Country Name)");
		public static readonly CardFieldKeystroke IssuedByDepartment = new CardFieldKeystroke("IssuedByDepartment", "Issued by Department");
		public static readonly CardFieldKeystroke IssuedByDepartmentCode = new CardFieldKeystroke("IssuedByDepartmentCode", "Issued by Department(Code)");
        public static readonly CardFieldKeystroke IssueDate = new CardFieldKeystroke("IssueDate", "Issue Date");
        public static readonly CardFieldKeystroke ExpirationDate = new CardFieldKeystroke("ExpirationDate", "Expiration Date");
		public static readonly CardFieldKeystroke LastName = new CardFieldKeystroke("LastName", "Last Name");
		public static readonly CardFieldKeystroke FirstName = new CardFieldKeystroke("FirstName", "First Name");
		public static readonly CardFieldKeystroke MiddleName = new CardFieldKeystroke("MiddleName", "Middle Name");
		public static readonly CardFieldKeystroke MiddleInitial = new CardFieldKeystroke("MiddleInitial", "Middle Initial");
		public static readonly CardFieldKeystroke FullName = new CardFieldKeystroke("FullName", "Full Name");
		public static readonly CardFieldKeystroke Birthdate = new CardFieldKeystroke("Birthdate", "Date of birth");
		public static readonly CardFieldKeystroke PlaceOfBirth = new CardFieldKeystroke("PlaceOfBirth", "Place of birth");
        public static readonly CardFieldKeystroke Gender = new CardFieldKeystroke("Gender", "Gender");
		public static readonly CardFieldKeystroke Address = new CardFieldKeystroke("Address", "Address");

        /// <summary>
        /// Two separate codes for the jurisdiction; each resolves only if Card has a property of
        /// exactly that name.
        /// </summary>
        public static readonly CardFieldKeystroke JurisdictionCodeAbbr = new CardFieldKeystroke("JurisdictionCodeAbbr", "Jurisdiction/State (2 char)");
        public static readonly CardFieldKeystroke JurisdictionCodeFull = new CardFieldKeystroke("JurisdictionCodeFull", "Jurisdiction/State (Full)");

		public static readonly CardFieldKeystroke City = new CardFieldKeystroke("City", "City");
		/// <summary>
		/// The label does not mirror the code: FormattedPostalCode displays as "Postal Code", while
		/// PostalCode displays as "Postal Code (Raw)".
		/// </summary>
		public static readonly CardFieldKeystroke FormattedPostalCode = new CardFieldKeystroke("FormattedPostalCode", "Postal Code");
		public static readonly CardFieldKeystroke PostalCode = new CardFieldKeystroke("PostalCode", "Postal Code (Raw)");
		/// <summary>
		/// Code "Created" is shown to users as "Scan Time".
		/// </summary>
		public static readonly CardFieldKeystroke Created = new CardFieldKeystroke("Created", "Scan Time");
		public static readonly CardFieldKeystroke Age = new CardFieldKeystroke("Age", "Age");
		public static readonly CardFieldKeystroke HairColor = new CardFieldKeystroke("HairColor", "Hair Color");
		public static readonly CardFieldKeystroke HairColorCode = new CardFieldKeystroke("HairColorCode", "HAIR color(Code)");
		public static readonly CardFieldKeystroke EyesColor = new CardFieldKeystroke("EyesColor", "Eyes Color");
		public static readonly CardFieldKeystroke EyeColorCode = new CardFieldKeystroke("EyeColorCode", "EYE color(Code)");
		public static readonly CardFieldKeystroke Height = new CardFieldKeystroke("Height", "Height");
		public static readonly CardFieldKeystroke HeightFt = new CardFieldKeystroke("HeightFt", "Height (ft)");
		public static readonly CardFieldKeystroke HeightIn = new CardFieldKeystroke("HeightIn", "Height (in)");
		public static readonly CardFieldKeystroke Weight = new CardFieldKeystroke("Weight", "Weight");
		/// <summary>
		/// These codes start with a lowercase "mrz", so the matching Card properties must use that
		/// same casing to be found.
		/// </summary>
		public static readonly CardFieldKeystroke mrzNationality = new CardFieldKeystroke("mrzNationality", "Nationality Code (MRZ)");
		public static readonly CardFieldKeystroke mrzNationalityCountry = new CardFieldKeystroke("mrzNationalityCountry", "Nationality Country (MRZ)");
		public static readonly CardFieldKeystroke mrzPersonalNumber = new CardFieldKeystroke("mrzPersonalNumber", "Personal Number");
		/// <summary>
		/// Unlike the codes above, this one starts with an uppercase "Mrz", and the lookup depends
		/// on that exact casing.
		/// </summary>
		public static readonly CardFieldKeystroke MrzOptionalNumber = new CardFieldKeystroke("MrzOptionalNumber", "Optional/B Number (MRZ)");
        public static readonly CardFieldKeystroke ClassOfDriversLicense = new CardFieldKeystroke("ClassOfDriversLicense", "Class Of Drivers License");
		public static readonly CardFieldKeystroke Endorsements = new CardFieldKeystroke("Endorsements", "Endorsements");
		public static readonly CardFieldKeystroke Restrictions = new CardFieldKeystroke("Restrictions", "Restrictions");
		public static readonly CardFieldKeystroke RaceEthnicity = new CardFieldKeystroke("RaceEthnicity", "Race Ethnicity");
        #endregion

        #region Properties
        /// <summary>
        /// Field code.
        /// </summary>
        private String _code;

        #region Keystroke Members

        /// <summary>
        /// Code for built-in fields are the text of the field.
        /// </summary>
        public override String Code
        {
            get
            {
                return _code;
            }
        }

        /// <summary>
        /// Keystroke type
        /// </summary>
        public override KeyStrokeType Type
        {
            get
            {
                return KeyStrokeType.CardField;
            }
        }

        /// <summary>
        /// Value type.
        /// </summary>
        public override Type ValueType
        {
            get
            {
                // Reflection runs on every read; no result is cached.
                PropertyInfo prop = typeof(Card).GetProperty(this.Code);

                if (prop != null)
                {
                    return prop.PropertyType;
                }
                else
                {
                    // An unmatched code, such as a misspelled or wrongly cased name, yields the
                    // base class's type instead of failing.
                    return base.ValueType;
                }
            }
        }

        #endregion

        /// <summary>
        /// Text for display
        /// </summary>
        public String DisplayText { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override Keystroke CreateClone(ExpressionInfo ExpressionInfo)
        {
            // The copy keeps code and label and takes the new ExpressionInfo; unlike
            // BuiltInFieldKeystroke there is no Parameter to carry over.
            return new CardFieldKeystroke(_code, DisplayText) { ExpressionInfo = ExpressionInfo };
        }

        /// <summary>
        /// Returns value of this field.
        /// </summary>
        /// <param name="args">Keystroke arguments</param>
        /// <returns></returns>
        protected override object GetValue(KeystrokeArgs args)
        {
            // Any args object that is not CardFieldKeystrokeArgs, including null, gives a null
            // value instead of an exception.
            if (args == null || ! (args is CardFieldKeystrokeArgs))
            {
                return null;
            }

            // A CardFieldKeystrokeArgs without a Card also gives null, so callers cannot tell a
            // missing card from a null property value.
            if (((CardFieldKeystrokeArgs)args).Card == null)
            {
                return null;
            }

            Card Card = ((CardFieldKeystrokeArgs) args).Card;
            // The same case-sensitive lookup as ValueType; a code with no matching property makes
            // the value null.
            PropertyInfo prop = typeof(Card).GetProperty(Code);

            if (prop == null)
            {
                return null;
            }
            else
            {
                // The second argument is null because card fields are read as plain properties
                // with no index; value-type results are returned boxed.
                return prop.GetValue(Card, null);
            }
        }

        /// <summary>
        /// String representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            // Example: LastName with expression ID "Upper" renders INPUT "Last Name" W/ EXPR
            // "Upper"; without an expression only the INPUT part appears.
            ret.Append("INPUT \"" + DisplayText + "\"");
            if (ExpressionInfo.IsNotNullOrEmpty())
            {
                ret.Append(" W/ EXPR \"" + ExpressionInfo.ID + "\"");
            }
            return ret.ToString();
        }
        #endregion
    }
}
