
/*
 * Describes one country entry used by the repair center requests, which read its CName, Website
 * and Bcp47Code. It can be built from a dynamic JSON object, a RepairCenterParameter or a
 * NoRepairCenterParameter, and each path fills a different subset of the fields. ToString shows
 * the country name.
 */
namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{
    public class RepairCenterInforParameter
    {
        public string RegionID { get; set; }

        public string RegionName { get; set; }

        public int CountryID { get; set; }

        public string CountryName { get; set; }

        public string EN_CountryName { get; set; }

        public string website { get; set; }

        public string URL { get; set; }

        public int Sort { get; set; }

        public string DisplayName
        {
            get
            {
                return CountryName;
            }
        }

        public string Website
        {
            get
            {
                return website;
            }
        }

        public string CName
        {
            get
            {
                return EN_CountryName;
            }
        }

        public string Bcp47Code { get; set; }

        /// <summary>
        /// The casts are bound at run time, so a missing or mismatched member fails here. Bcp47Code
        /// stays null on this path.
        /// </summary>
        public RepairCenterInforParameter(dynamic jobject)
        {
            RegionID = (string)jobject.RegionID;
            RegionName = (string)jobject.RegionName;
            CountryID = (int)jobject.CountryID;
            CountryName = (string)jobject.CountryName;
            EN_CountryName = (string)jobject.EN_CountryName;
            website = (string)jobject.website;
            URL = (string)jobject.URL;
            Sort = (int)jobject.Sort;
        }

        public RepairCenterInforParameter(RepairCenterParameter param)
        {
            CountryName = param.DisplayName;
            EN_CountryName = param.CName;
            website = param.Website;
            Bcp47Code = param.Bcp47Code;
        }

        /// <summary>
        /// CName serves as both the display name and the English name, and the URL doubles as the
        /// website, so Website returns that URL. Bcp47Code stays null here too.
        /// </summary>
        public RepairCenterInforParameter(NoRepairCenterParameter param)
        {
            CountryName = param.CName;
            EN_CountryName = param.CName;
            website = param.URL;
            URL = param.URL;
        }
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
