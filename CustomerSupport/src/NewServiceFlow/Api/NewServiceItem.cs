/*
 * Copies eight named values from a dynamically accessed JSON object into string properties and
 * keeps the source object as Origin. The copied properties can be reassigned later, but Origin is
 * fixed once the constructor runs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CustomerSupport.NewServiceFlow.Api
{
    internal class NewServiceItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string GlobalName { get; set; }
        public string Url { get; set; }
        public string ServiceIcon { get; set; }
        public string ParentId { get; set; }
        public string Priority { get; set; }
        public string HashedId { get; set; }
        public JObject Origin { get; }

        public NewServiceItem(dynamic jobject)
        {
            Id = (string)jobject.Id;
            Name = (string)jobject.Name;
            GlobalName = (string)jobject.GlobalName;
            Url = (string)jobject.Url;
            ServiceIcon = (string)jobject.ServiceIcon;
            ParentId = (string)jobject.ParentId;
            Priority = (string)jobject.Priority;
            HashedId = (string)jobject.HashedId;
            // This cast throws if the argument is not a JObject, even when the dynamic reads above
            // succeeded.
            Origin = (JObject)jobject;
        }

        public override string ToString()
        {
            // For Id "7" and Name "Mail", this gives "NewServiceItem:Id:7 Name:Mail". A null value
            // concatenates as empty text.
            return "NewServiceItem:" + "Id:" + Id + " Name:" + Name;
        }
    }
}
