/*
 * Holds one country's name, local name and two codes as settable strings, which the constructor
 * copies from its arguments by position without checks.
 */
namespace CydaVia.Api.CountryCode
{
    public class CountryCodeItem
    {
        public string Name
        {
            get; set;
        }

        public string LangTwo
        {
            get; set;
        }

        public string LangThree
        {
            get; set;
        }

        public string LocalName
        {
            get; set;
        }
        public CountryCodeItem(string name, string langtwo, string langthree, string locallname)
        {

            Name = name;
            LangTwo = langtwo;
            LangThree = langthree;
            LocalName = locallname;
        }
    }
}
