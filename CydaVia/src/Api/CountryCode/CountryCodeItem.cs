/*
 * Holds one country entry as four settable strings (Name, LangTwo, LangThree, LocalName), filled
 * either field by field or by copying another entry.
 */
namespace CydaVia.Api.CountryCode
{
    public class CountryCodeItem
    {
        public string Name { get; set; }
        public string LangTwo { get; set; }

        public string LangThree { get; set; }

        public string LocalName { get; set; }

        public CountryCodeItem(string name, string langtwo, string langthree, string locallname)
        {
            this.Name = name;
            this.LangTwo = langtwo;
            this.LangThree = langthree;
            this.LocalName = locallname;
        }

        /// <summary>
        /// Copies the four string references from item, so the two objects share no state
        /// afterward. A null item throws NullReferenceException.
        /// </summary>
        public CountryCodeItem(CountryCodeItem item)
        {
            this.Name = item.Name;
            this.LangTwo = item.LangTwo;
            this.LangThree = item.LangThree;
            this.LocalName = item.LocalName;
        }
    }
}
