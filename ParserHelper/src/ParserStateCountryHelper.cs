using System;
using System.Collections.Generic;
using System.Linq;

namespace ParserHelper
{
    /// <summary>
    /// Country and jurisdiction lookups: ICAO Doc 9303 three-letter codes (ISO 3166-1 alpha-3
    /// plus the ICAO codes such as "D", "GBN", "XXA" and the specimen state "UTO") and the
    /// two-letter codes of US and Canadian jurisdictions used by AAMVA.
    /// </summary>
    public static class ParserStateCountryHelper
    {
        private const string CountryTable =
            "AFG=Afghanistan;ALA=Aland Islands;ALB=Albania;DZA=Algeria;ASM=American Samoa;AND=Andorra;AGO=Angola;" +
            "AIA=Anguilla;ATA=Antarctica;ATG=Antigua and Barbuda;ARG=Argentina;ARM=Armenia;ABW=Aruba;" +
            "AUS=Australia;AUT=Austria;AZE=Azerbaijan;BHS=Bahamas;BHR=Bahrain;BGD=Bangladesh;BRB=Barbados;" +
            "BLR=Belarus;BEL=Belgium;BLZ=Belize;BEN=Benin;BMU=Bermuda;BTN=Bhutan;BOL=Bolivia;" +
            "BES=Bonaire, Sint Eustatius and Saba;BIH=Bosnia and Herzegovina;BWA=Botswana;BVT=Bouvet Island;" +
            "BRA=Brazil;IOT=British Indian Ocean Territory;BRN=Brunei Darussalam;BGR=Bulgaria;BFA=Burkina Faso;" +
            "BDI=Burundi;CPV=Cabo Verde;KHM=Cambodia;CMR=Cameroon;CAN=Canada;CYM=Cayman Islands;" +
            "CAF=Central African Republic;TCD=Chad;CHL=Chile;CHN=China;CXR=Christmas Island;" +
            "CCK=Cocos (Keeling) Islands;COL=Colombia;COM=Comoros;COG=Congo;" +
            "COD=Congo, Democratic Republic of the;COK=Cook Islands;CRI=Costa Rica;CIV=Cote d'Ivoire;HRV=Croatia;" +
            "CUB=Cuba;CUW=Curacao;CYP=Cyprus;CZE=Czechia;DNK=Denmark;DJI=Djibouti;DMA=Dominica;" +
            "DOM=Dominican Republic;ECU=Ecuador;EGY=Egypt;SLV=El Salvador;GNQ=Equatorial Guinea;ERI=Eritrea;" +
            "EST=Estonia;SWZ=Eswatini;ETH=Ethiopia;FLK=Falkland Islands;FRO=Faroe Islands;FJI=Fiji;FIN=Finland;" +
            "FRA=France;GUF=French Guiana;PYF=French Polynesia;ATF=French Southern Territories;GAB=Gabon;" +
            "GMB=Gambia;GEO=Georgia;D=Germany;DEU=Germany;GHA=Ghana;GIB=Gibraltar;GRC=Greece;GRL=Greenland;" +
            "GRD=Grenada;GLP=Guadeloupe;GUM=Guam;GTM=Guatemala;GGY=Guernsey;GIN=Guinea;GNB=Guinea-Bissau;" +
            "GUY=Guyana;HTI=Haiti;HMD=Heard Island and McDonald Islands;VAT=Holy See;HND=Honduras;HKG=Hong Kong;" +
            "HUN=Hungary;ISL=Iceland;IND=India;IDN=Indonesia;IRN=Iran;IRQ=Iraq;IRL=Ireland;IMN=Isle of Man;" +
            "ISR=Israel;ITA=Italy;JAM=Jamaica;JPN=Japan;JEY=Jersey;JOR=Jordan;KAZ=Kazakhstan;KEN=Kenya;" +
            "KIR=Kiribati;PRK=Korea, Democratic People's Republic of;KOR=Korea, Republic of;KWT=Kuwait;" +
            "KGZ=Kyrgyzstan;LAO=Lao People's Democratic Republic;LVA=Latvia;LBN=Lebanon;LSO=Lesotho;LBR=Liberia;" +
            "LBY=Libya;LIE=Liechtenstein;LTU=Lithuania;LUX=Luxembourg;MAC=Macao;MDG=Madagascar;MWI=Malawi;" +
            "MYS=Malaysia;MDV=Maldives;MLI=Mali;MLT=Malta;MHL=Marshall Islands;MTQ=Martinique;MRT=Mauritania;" +
            "MUS=Mauritius;MYT=Mayotte;MEX=Mexico;FSM=Micronesia;MDA=Moldova;MCO=Monaco;MNG=Mongolia;" +
            "MNE=Montenegro;MSR=Montserrat;MAR=Morocco;MOZ=Mozambique;MMR=Myanmar;NAM=Namibia;NRU=Nauru;" +
            "NPL=Nepal;NLD=Netherlands;NCL=New Caledonia;NZL=New Zealand;NIC=Nicaragua;NER=Niger;NGA=Nigeria;" +
            "NIU=Niue;NFK=Norfolk Island;MKD=North Macedonia;MNP=Northern Mariana Islands;NOR=Norway;OMN=Oman;" +
            "PAK=Pakistan;PLW=Palau;PSE=Palestine;PAN=Panama;PNG=Papua New Guinea;PRY=Paraguay;PER=Peru;" +
            "PHL=Philippines;PCN=Pitcairn;POL=Poland;PRT=Portugal;PRI=Puerto Rico;QAT=Qatar;REU=Reunion;" +
            "ROU=Romania;RUS=Russian Federation;RWA=Rwanda;BLM=Saint Barthelemy;SHN=Saint Helena;" +
            "KNA=Saint Kitts and Nevis;LCA=Saint Lucia;MAF=Saint Martin;SPM=Saint Pierre and Miquelon;" +
            "VCT=Saint Vincent and the Grenadines;WSM=Samoa;SMR=San Marino;STP=Sao Tome and Principe;" +
            "SAU=Saudi Arabia;SEN=Senegal;SRB=Serbia;SYC=Seychelles;SLE=Sierra Leone;SGP=Singapore;" +
            "SXM=Sint Maarten;SVK=Slovakia;SVN=Slovenia;SLB=Solomon Islands;SOM=Somalia;ZAF=South Africa;" +
            "SGS=South Georgia and the South Sandwich Islands;SSD=South Sudan;ESP=Spain;LKA=Sri Lanka;SDN=Sudan;" +
            "SUR=Suriname;SJM=Svalbard and Jan Mayen;SWE=Sweden;CHE=Switzerland;SYR=Syrian Arab Republic;" +
            "TWN=Taiwan;TJK=Tajikistan;TZA=Tanzania;THA=Thailand;TLS=Timor-Leste;TGO=Togo;TKL=Tokelau;TON=Tonga;" +
            "TTO=Trinidad and Tobago;TUN=Tunisia;TUR=Turkiye;TKM=Turkmenistan;TCA=Turks and Caicos Islands;" +
            "TUV=Tuvalu;UGA=Uganda;UKR=Ukraine;ARE=United Arab Emirates;GBR=United Kingdom;USA=United States;" +
            "UMI=United States Minor Outlying Islands;URY=Uruguay;UZB=Uzbekistan;VUT=Vanuatu;VEN=Venezuela;" +
            "VNM=Viet Nam;VGB=Virgin Islands (British);VIR=Virgin Islands (U.S.);WLF=Wallis and Futuna;" +
            "ESH=Western Sahara;YEM=Yemen;ZMB=Zambia;ZWE=Zimbabwe;GBD=British Overseas Territories Citizen;" +
            "GBN=British National (Overseas);GBO=British Overseas Citizen;GBP=British Protected Person;" +
            "GBS=British Subject;UNO=United Nations Organization;UNA=United Nations Specialized Agency;" +
            "UNK=Kosovo (United Nations);RKS=Kosovo;EUE=European Union;XOM=Sovereign Military Order of Malta;" +
            "XPO=Interpol;XXA=Stateless person;XXB=Refugee;XXC=Refugee (other);XXX=Unspecified nationality;" +
            "UTO=Utopia";

        private const string UsTable =
            "AL=Alabama;AK=Alaska;AZ=Arizona;AR=Arkansas;CA=California;CO=Colorado;CT=Connecticut;DE=Delaware;" +
            "DC=District of Columbia;FL=Florida;GA=Georgia;HI=Hawaii;ID=Idaho;IL=Illinois;IN=Indiana;IA=Iowa;" +
            "KS=Kansas;KY=Kentucky;LA=Louisiana;ME=Maine;MD=Maryland;MA=Massachusetts;MI=Michigan;MN=Minnesota;" +
            "MS=Mississippi;MO=Missouri;MT=Montana;NE=Nebraska;NV=Nevada;NH=New Hampshire;NJ=New Jersey;" +
            "NM=New Mexico;NY=New York;NC=North Carolina;ND=North Dakota;OH=Ohio;OK=Oklahoma;OR=Oregon;" +
            "PA=Pennsylvania;RI=Rhode Island;SC=South Carolina;SD=South Dakota;TN=Tennessee;TX=Texas;UT=Utah;" +
            "VT=Vermont;VA=Virginia;WA=Washington;WV=West Virginia;WI=Wisconsin;WY=Wyoming;AS=American Samoa;" +
            "GU=Guam;MP=Northern Mariana Islands;PR=Puerto Rico;VI=Virgin Islands";

        private const string CanadaTable =
            "AB=Alberta;BC=British Columbia;MB=Manitoba;NB=New Brunswick;NL=Newfoundland and Labrador;" +
            "NF=Newfoundland and Labrador;NS=Nova Scotia;NT=Northwest Territories;NU=Nunavut;ON=Ontario;" +
            "PE=Prince Edward Island;QC=Quebec;PQ=Quebec;SK=Saskatchewan;YT=Yukon";

        private static readonly Dictionary<string, string> Countries = ToDictionary(CountryTable);
        private static readonly Dictionary<string, string> UsJurisdictions = ToDictionary(UsTable);
        private static readonly Dictionary<string, string> CanadianJurisdictions = ToDictionary(CanadaTable);

        /// <summary>
        /// The jurisdiction of an MRZ document. For a US or Canadian document ("USA", "CAN")
        /// whose optional data holds a two-letter code of one of that country's states or
        /// provinces as a separate word (e.g. "WA" in "WA<1234"), that code; otherwise the issuing
        /// state without fillers ("D<<" gives "D"). Null input gives an empty string.
        /// </summary>
        public static string GetJurisdictionCode(string issuingState, string optionalData)
        {
            string state = Clean(issuingState);
            var jurisdictions = state == "USA" ? UsJurisdictions : state == "CAN" ? CanadianJurisdictions : null;
            if (jurisdictions != null && !string.IsNullOrEmpty(optionalData))
            {
                var words = new string(optionalData.ToUpperInvariant().Select(c => c >= 'A' && c <= 'Z' ? c : ' ').ToArray())
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string found = words.FirstOrDefault(w => w.Length == 2 && jurisdictions.ContainsKey(w));
                if (found != null)
                {
                    return found;
                }
            }
            return state;
        }

        /// <summary>
        /// The English name of a country from its ICAO three-letter code ("UTO" gives "Utopia",
        /// "D&lt;&lt;" gives "Germany"); for a US state or Canadian province code from
        /// GetJurisdictionCode, the name of its country ("VA" gives "United States"). Fillers and
        /// case are ignored; an unknown code comes back cleaned and unchanged, and null or blank
        /// input gives an empty string.
        /// </summary>
        public static string GetNameOfCountry(string code)
        {
            string clean = Clean(code);
            string name;
            return Countries.TryGetValue(GetCountryOfJurisdiction(clean) ?? clean, out name) ? name : clean;
        }

        /// <summary>
        /// "USA" or "CAN" for a US or Canadian jurisdiction code, else null.
        /// </summary>
        internal static string GetCountryOfJurisdiction(string jurisdiction)
        {
            string clean = Clean(jurisdiction);
            return UsJurisdictions.ContainsKey(clean) ? "USA" : CanadianJurisdictions.ContainsKey(clean) ? "CAN" : null;
        }

        /// <summary>
        /// The name of a US state or Canadian province ("VA" gives "Virginia"), else null.
        /// </summary>
        public static string GetJurisdictionName(string jurisdiction)
        {
            string clean = Clean(jurisdiction);
            string name;
            return UsJurisdictions.TryGetValue(clean, out name) || CanadianJurisdictions.TryGetValue(clean, out name) ? name : null;
        }

        private static string Clean(string code)
        {
            return (code ?? string.Empty).Replace('<', ' ').Trim().ToUpperInvariant();
        }

        private static Dictionary<string, string> ToDictionary(string table)
        {
            return table.Split(';').Select(x => x.Split('=')).ToDictionary(x => x[0], x => x[1]);
        }
    }
}
