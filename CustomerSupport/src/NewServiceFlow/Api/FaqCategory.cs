/*
 * Builds an FAQ category from a dynamically typed source object by copying its scalar fields and
 * wrapping each element of its SubItem collection in a FaqSubItem. When SubItem is null, it logs
 * the event and keeps the list empty.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class FaqCategory
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string GlobalName { get; set; }
        public string FId { get; set; }
        private string Id;

        public List<FaqSubItem> FaqItemList = new List<FaqSubItem>();
        public FaqCategory(dynamic jobject)
        {
            Id = jobject.Id;
            Name = jobject.Name;
            GlobalName = jobject.GlobalName;
            Url = jobject.Url;
            FId = jobject.FId;

            // Stops before the loop, because a foreach over a null SubItem would throw at runtime.
            if(jobject.SubItem == null)
            {
                CydaVia.MetroEventSource.Log.FunctionInner("FaqCategory", "a null sub item");
                return;
            }
            foreach (var item in jobject.SubItem)
            {
                FaqItemList.Add(new FaqSubItem(item));
            }
        }

        /// <summary>
        /// Returns Name, which is null if the source object gave none.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
