/*
 * Holds csrItem entries in a list created empty, so callers can add immediately.
 */
using System.Collections.Generic;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    public class S27CrsInfor
    {
        public List<csrItem> csrItemList = new List<csrItem>();
        public S27CrsInfor()
        {
        }
    }
}
