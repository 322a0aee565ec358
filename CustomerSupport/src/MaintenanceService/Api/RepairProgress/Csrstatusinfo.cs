/*
 * Builds a repair status record from a dynamic object by copying the status, five progress-bar
 * strings and an interrupt memo as strings, then splitting the status on ';' into a numeric code
 * and a text part.
 */
using System;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
  public class Csrstatusinfo
  {
    public Csrstatusinfo(dynamic jobject)
    {
      this.csrStatus = (string) jobject.csrStatus;
      this.csrProgressBar1 = (string) jobject.csrProgressBar1;
      this.csrProgressBar2 = (string) jobject.csrProgressBar2;
      this.csrProgressBar3 = (string) jobject.csrProgressBar3;
      this.csrProgressBar4 = (string) jobject.csrProgressBar4;
      this.csrProgressBar5 = (string) jobject.csrProgressBar5;
      this.csrInterruptMemo = (string) jobject.csrInterruptMemo;
      // A null or empty status leaves csrStatusNumber at 0 and csrStatusStr null.
      if (string.IsNullOrEmpty(this.csrStatus))
        return;
      string[] strArray = this.csrStatus.Split(';');
      if (strArray.Length >= 1)
      {
        try
        {
          // For "3;Repairing" this gives 3, and the text becomes "Repairing"; a non-numeric first
          // part falls back to 0.
          this.csrStatusNumber = int.Parse(strArray[0]);
        }
        catch (Exception)
        {
          this.csrStatusNumber = 0;
        }
      }
      // With no ';' in the status, csrStatusStr stays null.
      if (strArray.Length < 2)
        return;
      this.csrStatusStr = strArray[1];
    }

    public int csrStatusNumber { get; set; }

    public string csrStatusStr { get; set; }

    public string csrStatus { get; set; }

    public string csrProgressBar1 { get; set; }

    public string csrProgressBar2 { get; set; }

    public string csrProgressBar3 { get; set; }

    public string csrProgressBar4 { get; set; }

    public string csrProgressBar5 { get; set; }

    public string csrInterruptMemo { get; set; }
  }
}
