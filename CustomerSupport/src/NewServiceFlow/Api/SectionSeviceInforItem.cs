/*
 * Builds a service section from a dynamic JSON object by copying its four string fields and
 * wrapping each entry of its Items collection in a ServiceConnectionItem.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    class SectionSeviceInforItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// Initialized before the constructor body runs, so the loop below can append to it.
        /// </summary>
        public List<ServiceConnectionItem> Items = new List<ServiceConnectionItem>();

        public SectionSeviceInforItem(dynamic jobject)
        {
            Id = (string)jobject.Id;
            Name = (string)jobject.Name;
            Description = (string)jobject.Description;
            Icon = (string)jobject.Icon;
            // Items must be present and enumerable; entries keep their source order.
            foreach (var sitem in jobject.Items)
            {
                Items.Add(new ServiceConnectionItem(sitem));
            }
        }
    }
}
