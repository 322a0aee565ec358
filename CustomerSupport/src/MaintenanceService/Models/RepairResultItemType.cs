namespace CustomerSupport.MaintenanceService.Models
{
    // 列表中的項目
    public enum RepairResultItemType
    {
        /// <summary>
        /// The list kinds count from 0, so Header is the default value. Apply, Repair and Closed
        /// group the entries by repair stage between the Header and Footer rows.
        /// </summary>
        Header,     // 查詢須知 & 日期列表
        Apply,      // ＊ 申請中 ＊
        Repair,     // ＊ 維修中 ＊
        Closed,     // ＊ 已結案 ＊
        Footer,     // Taldeno-8-件
    }
}
