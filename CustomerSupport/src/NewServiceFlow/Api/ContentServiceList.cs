/*
 * Builds a service list from a dynamic object, copying its ShowSn and Default flags and wrapping
 * each element of Obj as a ContentServiceItem.
 */
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    class ContentServiceList
    {
        public bool ShowSn { get; set; }
        public bool Default { get; set; }

        public List<ContentServiceItem> Services = new List<ContentServiceItem>();
        public ContentServiceList(dynamic jobject)
        {
            ShowSn = jobject.ShowSn;
            Default = jobject.Default;

            // A null Obj leaves Services empty, with both flags already set.
            if (jobject.Obj == null) return;
            foreach (var item in jobject.Obj)
            {
                Services.Add(new ContentServiceItem(item));
            }
        }
    }
}
