using System.Windows.Documents;

namespace CustomerSupport.Utils
{
    /// <summary>
    /// A flow document whose visibility is not affected 
    /// by the value of System.Windows.SystemParameters.WCAGKey.
    /// </summary>
    /// <remarks>
    /// <see href="http://support.microsoft.com/kb/954154/"/>
    /// </remarks>
    public class EnabledFlowDocument : FlowDocument
    {
        /// <summary>
        /// Always reports enabled, so the document is never shown as disabled, even when its parent
        /// is disabled.
        /// </summary>
        protected override bool IsEnabledCore
        {
            get { return true; }
        }
    }
}
