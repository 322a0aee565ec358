/*
 * Holds one FAQ entry copied from a dynamically typed object, with its Name used as its text form.
 */
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class FAQItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }

        public string Count { get; set; }

        private List<FaqSubItem> SubItem = new List<FaqSubItem>();

        /// <summary>
        /// Members are bound at runtime, so each must exist on jobject under these exact names.
        /// </summary>
        public FAQItem(dynamic jobject)
        {
            Id = jobject.Id;
            Name = jobject.Name;
            Url = jobject.Url;
            Count = jobject.Count;
        
        }

        public override string ToString()
        {
            return this.Name;
        }


    }
}
