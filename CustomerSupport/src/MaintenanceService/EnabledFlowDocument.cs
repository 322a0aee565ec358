using System.Windows.Documents;

namespace CustomerSupport.MaintenanceService
{
    /// <summary>
    /// EnabledFlowDocument Continue to modify style without disabling text
    /// </summary>
    public class EnabledFlowDocument : FlowDocument
    {
        /// <summary>
        /// Always reports enabled, so text in this document keeps its normal style even when the
        /// hosting control is disabled.
        /// </summary>
        protected override bool IsEnabledCore
        {
            get
            {
                return true;
            }
        }
    }
}
