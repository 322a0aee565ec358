/*
 * A selectable product line with an id, local and English names, a display name and a check flag
 * that starts false.
 */
using Windows.Data.Json;
namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{
    public class RepairCenterProductLineItem
    {
        public string id { get; set; }
        public string gname { get; set; }
        public string en_name { get; set; }

        public string DispName { get; set; }
        public bool CheckState { get; set; }

        public RepairCenterProductLineItem(JsonObject jObj)
        {
            // The one-argument GetNamedString throws when a key is missing, so Id, GName and EName
            // must all be present; an empty GName makes DispName fall back to EName.
            id = jObj.GetNamedString("Id");
            gname = jObj.GetNamedString("GName");
            en_name = jObj.GetNamedString("EName");
            DispName = string.IsNullOrEmpty(gname) ? en_name : gname;
            CheckState = false;
        }

         /// <summary>
         /// Uses one name for the local, English and display names.
         /// </summary>
         public RepairCenterProductLineItem(string Id, string Name)
        {
            id = Id;
            gname = Name;
            en_name = Name;
            DispName = Name;
            CheckState = false;
        }

        /// <summary>
        /// List controls without an item template show DispName through this.
        /// </summary>
        public override string ToString()
        {
            return DispName;
        }
    }
}
