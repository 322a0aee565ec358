/*
 * Carries two settable strings, an image address and a market name, both null until assigned.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    public class PDSupportTab
    {
        public string PDImgUrl { get; set; }
        public string PDMarketName { get; set; }

        public PDSupportTab()
        {

        }
    }
}
