/*
 * Callback contract that gives an implementer a repair-center list, a region and the current
 * location.
 */
using CustomerSupport.MaintenanceService.Api.RepairCenter;
using System.Collections.Generic;

namespace CustomerSupport.Map
{
    // 总控页面的事件接口
    public interface IRcInfoToShowOnMap
    {
        void RcInfoListChangedCallBack(List<RepairCenterItem> RcInfoList, string region, string curLocation);

    }
}
