/*
 * Holds a document's fields as flat strings, from country codes and dates to name, address and
 * physical traits. CopyWithoutPersonalData builds a new instance that carries only the issuer and
 * document-type fields.
 */
namespace SolvaRio.Authentication {
    public class Document {
        public string Abbr3Country { get; set; }
        public string AbbrCountry { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Class { get; set; }
        public string Country { get; set; }
        public string Dob { get; set; }
        public string Expires { get; set; }
        public string Eyes { get; set; }
        public string FamilyName { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string Gender { get; set; }
        public string Hair { get; set; }
        public string Height { get; set; }
        public string ID { get; set; }
        public string IDType { get; set; }
        public string Issued { get; set; }
        public string MiddleName { get; set; }
        public string PostalBox { get; set; }
        public string PrivateName { get; set; }
        public string State { get; set; }
        public string Template { get; set; }
        public string Weight { get; set; }
        public string Zip { get; set; }

        /// <summary>
        /// Copies the country codes and country, class, ID type, issue and expiry dates, state and
        /// template. Every name field, birth date, address, city, zip, postal box, ID number,
        /// gender, eyes, hair, height and weight stay null.
        /// </summary>
        public Document CopyWithoutPersonalData() {
            return new Document {
                Abbr3Country = this.Abbr3Country,
                AbbrCountry = this.AbbrCountry,
                Class = this.Class,
                Country = this.Country,
                Expires = this.Expires,
                IDType = this.IDType,
                Issued = this.Issued,
                State = this.State,
                Template = this.Template,
            };
        }
    }
}
