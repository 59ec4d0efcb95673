/*
 * Holds a person's name both split into parts and as one full string.
 */
namespace SolvaRio.Authentication {
    public class Name {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string NameSuffix { get; set; }
        public string FullName { get; set; }
    }
}
