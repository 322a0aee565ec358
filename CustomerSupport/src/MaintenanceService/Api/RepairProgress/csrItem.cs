/*
 * Builds a repair item by handing each sub-object of the dynamic input to its own constructor;
 * kboInfo and csrChargeInfo are never set here.
 */
using System.Collections.Generic;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
  public class csrItem
  {
    public csrItem(dynamic jobject)
    {
      this.csrStatusInfo = new Csrstatusinfo(jobject.csrStatusInfo);
      this.itemInfo = new Iteminfo(jobject.itemInfo);
      dynamic forwarderInfoList = jobject.forwarderInfoList;
      if (forwarderInfoList != null)
      {
        // Forwarders come from the nested ForwarderInfo member, and if either level is missing the
        // list stays empty.
        dynamic forwarderInfos = forwarderInfoList.ForwarderInfo;
        if (forwarderInfos != null)
        {
          foreach (dynamic forwarderInfo in forwarderInfos)
            this.forwarderInfoList.Add(new ForwarderInfo(forwarderInfo));
        }
      }
    }

    public Csrstatusinfo csrStatusInfo { get; set; }

    public Iteminfo itemInfo { get; set; }

    public Kboinfo kboInfo { get; set; }

    public Csrchargeinfo csrChargeInfo { get; set; }

    /// <summary>
    /// The list is created at declaration, so it already exists when the constructor adds to it.
    /// </summary>
    public List<ForwarderInfo> forwarderInfoList = new List<ForwarderInfo>();
  }
}
