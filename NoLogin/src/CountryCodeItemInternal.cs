/*
 * Holds one region entry for the region selector. It stores the region name, the two- and
 * three-letter codes and the display text. The copy constructor copies the four string references.
 * ToString returns LocalName, so a list control that shows items without a template displays that
 * text.
 */
using System;

namespace NoLogin
{
    /// <summary>
    /// Country item with the display text for the region selector
    /// </summary>
    public class CountryCodeItemInternal
    {
        public String Name              { get; set; }
        public String LangTwo           { get; set; }
        public String LangThree         { get; set; }
        public String LocalName         { get; set; }

        public CountryCodeItemInternal(String name, String langtwo, String langthree, String locallname)
        {
            Name = name;
            LangTwo = langtwo;
            LangThree = langthree;
            LocalName = locallname;
        }

        public CountryCodeItemInternal(CountryCodeItemInternal item)
        {
            Name = item.Name;
            LangTwo = item.LangTwo;
            LangThree = item.LangThree;
            LocalName = item.LocalName;
        }

        public override string ToString()
        {
            return LocalName;
        }
    }
}
