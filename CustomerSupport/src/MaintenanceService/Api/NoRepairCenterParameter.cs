/*
 * Supplies a fixed, in-memory table of country entries, each pairing a country name and code with
 * a message in that country's language and the web address its link should open. The table is
 * built once, when the type is first used, as a public static list that every caller shares.
 * Nothing in this type reads or changes the list after that. A consumer is expected to find each
 * entry's LinkString inside its Information, splitting the message into the text before the link,
 * the link text and the text after it. Several countries reuse the same English or French
 * sentence, and two entries share one country code.
 */
using System.Net.Http;
using HtmlAgilityPack;
using System.Collections.Generic;

namespace CustomerSupport.MaintenanceService.Api
{
    /// <summary>
    /// One row of the table. The properties are plain and settable with no validation, so a null or
    /// empty value, or a LinkString that does not occur in Information, is accepted here and only
    /// shows up when something tries to split the message.
    /// </summary>
    public class NoRepairCenterParameter
    {
        /// <summary>
        /// Human-readable country name. It is the only field that tells the two BE entries apart
        /// ("Belgium (Dutch)" and "Belgium (français)"). Every entry in the table has a different
        /// CName, so this is the field to match when exactly one entry is needed.
        /// </summary>
        public string CName { get; set; }
        /// <summary>
        /// Two-letter uppercase code in ISO 3166-1 alpha-2 form, e.g. GB for the United Kingdom. It
        /// is not unique, because both Belgian entries use BE. A first-match search for BE, such as
        /// LINQ First, returns the Dutch entry because it comes earlier in the list, and LINQ
        /// Single would throw on finding two.
        /// </summary>
        public string CountryAbbr { get; set; }
        /// <summary>
        /// Complete sentence shown to the user. The link text is located in it by exact substring
        /// match. For the Netherlands, "contact op te nemen met BRIVERIA" starts at index 13, after
        /// "Klik hier om ", runs for 32 characters and leaves "." after it. The link need not end
        /// at a word boundary: in the Hungarian sentence the text after the link is "-szal.". The
        /// English sentence has no closing full stop.
        /// </summary>
        public string Information { get; set; }
        /// <summary>
        /// Absolute https address that the link opens, stored exactly as written. Some values
        /// contain raw spaces or non-ASCII letters, as in the United Kingdom and French Belgium
        /// entries. The Dutch Belgium entry is already percent-encoded, with + for a space and %28
        /// and %29 for the parentheses, so the entries do not share one encoding form.
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// The part of Information that forms the clickable text. It must match a substring of
        /// Information exactly, including case and spacing. For example, the Danish entry uses
        /// "Kontakte BRIVERIA" inside "Klik venligst her for, at Kontakte BRIVERIA.". The German
        /// and Austrian entries use only "hier".
        /// </summary>
        public string LinkString { get; set; }

        /// <summary>
        /// Filled by a collection initializer during type initialization, so entries keep the order
        /// written here, and that order decides what a first-match lookup returns. The field is
        /// public, static and not readonly, and its elements have public setters. Any code can
        /// therefore add, remove or edit entries or replace the whole list, and the change is seen
        /// by the whole process. List&lt;T&gt; allows concurrent reads, but writes made while other
        /// threads read need external locking. Nine entries share "Please click here to contact
        /// BRIVERIA", and Germany and Austria share one sentence whose link is "hier".
        /// </summary>
        public static List<NoRepairCenterParameter> RepairInformationParameters = new List<NoRepairCenterParameter>()
        {
            new NoRepairCenterParameter()
            {
                // For Japan, the link text "BRIVERIA へのお問い合わせ" is the start of the message, not a
                // word inside a sentence.
                CName = "Japan",
                CountryAbbr = "JP",
                URL = "https://www.vendor.example/JP/support/Service-Center/japan",
                LinkString = "BRIVERIA へのお問い合わせ",
                Information = "BRIVERIA へのお問い合わせはこちらをクリックしてください。"
            },
            new NoRepairCenterParameter()
            {
                CName = "France",
                CountryAbbr = "FR",
                URL = "https://www.vendor.example/FR/support/Service-Center/France",
                LinkString = "contacter BRIVERIA",
                Information = "Veuillez cliquer ici pour contacter BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "United Kingdom",
                CountryAbbr = "GB",
                URL = "https://www.vendor.example/GB/support/Service-Center/United Kingdom",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Germany",
                CountryAbbr = "DE",
                URL = "https://www.vendor.example/DE/support/Service-Center/Germany",
                LinkString = "hier",
                Information = "Im ausgewählten Land bieten wir ausschließlich unseren 24/7 Online Reparaturanmeldeservice an. Weitere Informationen finden Sie hier."
            },
            new NoRepairCenterParameter()
            {
                CName = "Austria",
                CountryAbbr = "AT",
                URL = "https://www.vendor.example/DE/support/Service-Center/Germany",
                LinkString = "hier",
                Information = "Im ausgewählten Land bieten wir ausschließlich unseren 24/7 Online Reparaturanmeldeservice an. Weitere Informationen finden Sie hier."
            },
            new NoRepairCenterParameter()
            {
                CName = "Netherlands",
                CountryAbbr = "NL",
                URL = "https://www.vendor.example/NL/support/Service-Center/Netherlands",
                LinkString = "contact op te nemen met BRIVERIA",
                Information = "Klik hier om contact op te nemen met BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Italy",
                CountryAbbr = "IT",
                URL = "https://www.vendor.example/IT/support/Service-Center/Italy",
                LinkString = "contattare BRIVERIA",
                Information = "Fare clic qui per contattare BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Poland",
                CountryAbbr = "PL",
                URL = "https://www.vendor.example/PL/support/Service-Center/Poland",
                LinkString = "skontaktować się z firmą BRIVERIA",
                Information = "Kliknij tutaj, aby skontaktować się z firmą BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Czech",
                CountryAbbr = "CZ",
                URL = "https://www.vendor.example/CZ/support/Service-Center/Czech",
                LinkString = "kontaktujte společnost BRIVERIA",
                Information = "Kliknutím zde kontaktujte společnost BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Belgium (Dutch)",
                CountryAbbr = "BE",
                URL = "https://www.vendor.example/BE/support/Service-Center/Belgium+%28Dutch%29",
                LinkString = "contact op te nemen met BRIVERIA",
                Information = "Klik hier om contact op te nemen met BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Denmark",
                CountryAbbr = "DK",
                URL = "https://www.vendor.example/DK/support/Service-Center/Denmark",
                LinkString = "Kontakte BRIVERIA",
                Information = "Klik venligst her for, at Kontakte BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Finland",
                CountryAbbr = "FI",
                URL = "https://www.vendor.example/FI/support/Service-Center/Finland",
                LinkString = "yhteyttä BRIVERIA",
                Information = "Napsauta tässä ottaaksesi yhteyttä BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Hungary",
                CountryAbbr = "HU",
                URL = "https://www.vendor.example/HU/support/Service-Center/Hungary",
                LinkString = "kapcsolatfelvételhez az BRIVERIA",
                Information = "Kattintson ide a kapcsolatfelvételhez az BRIVERIA-szal."
            },
            new NoRepairCenterParameter()
            {
                CName = "Norway",
                CountryAbbr = "NO",
                URL = "https://www.vendor.example/NO/support/Service-Center/Norway",
                LinkString = "kontakte BRIVERIA",
                Information = "Klikk her for å kontakte BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Romania",
                CountryAbbr = "RO",
                URL = "https://www.vendor.example/RO/support/Service-Center/Romania",
                LinkString = "contacta BRIVERIA",
                Information = "Faceți clic aici pentru a contacta BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Slovakia",
                CountryAbbr = "SK",
                URL = "https://www.vendor.example/SK/support/Service-Center/Slovakia",
                LinkString = "kontaktovať spoločnosť BRIVERIA",
                Information = "Kliknite tu, ak chcete kontaktovať spoločnosť BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Belgium (français)",
                CountryAbbr = "BE",
                URL = "https://www.vendor.example/be-fr/support/Service-Center/Belgium (français)",
                LinkString = "contacter BRIVERIA",
                Information = "Veuillez cliquer ici pour contacter BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Ireland",
                CountryAbbr = "IE",
                URL = "https://www.vendor.example/IE/support/Service-Center/Ireland",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Greece",
                CountryAbbr = "GR",
                URL = "https://www.vendor.example/GR/support/Service-Center/Greece",
                LinkString = "επικοινωνήσετε με την BRIVERIA",
                Information = "Κάντε κλικ εδώ για να επικοινωνήσετε με την BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Croatia",
                CountryAbbr = "HR",
                URL = "https://www.vendor.example/HR/support/Service-Center/Croatia",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Serbia",
                CountryAbbr = "RS",
                URL = "https://www.vendor.example/RS/support/Service-Center/Serbia",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Bosnia and Herzegovina",
                CountryAbbr = "BA",
                URL = "https://www.vendor.example/BA/support/Service-Center/Bosnia and Herzegovina",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Sweden",
                CountryAbbr = "SE",
                URL = "https://www.vendor.example/SE/support/Service-Center/Sweden",
                LinkString = "kontakta BRIVERIA",
                Information = "Klicka här för att kontakta BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Ukraine",
                CountryAbbr = "UA",
                URL = "https://www.vendor.example/UA/support/Service-Center/Ukraine",
                LinkString = "Зв'язатися з BRIVERIA",
                Information = "Натисніть тут, щоб Зв'язатися з BRIVERIA."
            },
            new NoRepairCenterParameter()
            {
                CName = "Switzerland (English)",
                CountryAbbr = "CH",
                URL = "https://www.vendor.example/CH/support/Service-Center/Switzerland",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Tanzania",
                CountryAbbr = "TZ",
                URL = "https://www.vendor.example/TZ/support/Service-Center/Tanzania",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Uganda",
                CountryAbbr = "UG",
                URL = "https://www.vendor.example/UG/support/Service-Center/Uganda",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            },
            new NoRepairCenterParameter()
            {
                CName = "Algeria",
                CountryAbbr = "DZ",
                URL = "https://www.vendor.example/DZ/support/Service-Center/Algeria",
                LinkString = "contact BRIVERIA",
                Information = "Please click here to contact BRIVERIA"
            }
        };
    }
}
