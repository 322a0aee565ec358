/*
 * Holds one content service entry, built from a dynamic source object, from a name and
 * description, or left empty. Only the dynamic constructor trims Name and Description at both
 * ends; the other fields are copied as they are.
 */
namespace CustomerSupport.NewServiceFlow.Api
{
    public class ContentServiceItem
    {
        /// <summary>
        /// Characters removed from both ends of Name and Description, so "  Battery\r\n" becomes
        /// "Battery".
        /// </summary>
        public static char[] charsToTrim = new char[] { '\r', ' ', '\n' };

        public string Url { get; set; }

        public string Name { get; set; }

        public string GlobalName { get; set; }

        public string Description { get; set; }

        public bool Status { get; set; }

        public bool Disable { get; set; }

        public string Warranty_Description { get; set; }

        public ContentServiceItem(dynamic jobject)
        {
            Name = (string)jobject.Name;
            // Trim is skipped for null or empty text, so a missing Name stays null instead of
            // throwing.
            if (!string.IsNullOrEmpty(Name))
            {
                Name = Name.Trim(charsToTrim);
            }
            Url = (string)jobject.Url;
            GlobalName = (string)jobject.GlobalName;
            Description = (string)jobject.Description;
            if (!string.IsNullOrEmpty(Description))
            {
                Description = Description.Trim(charsToTrim);
            }
            Status = (bool)jobject.Status;
            Disable = (bool)jobject.Disable;
            Warranty_Description = (string)jobject.Warranty_Description;
        }

        /// <summary>
        /// Text is stored untrimmed, and the remaining fields keep their defaults: null strings and
        /// false flags.
        /// </summary>
        public ContentServiceItem(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public ContentServiceItem()
        {
        }
    }
}
