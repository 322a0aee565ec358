using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VelraLio
{
    /// <summary>
    /// Custom FlowDocument to let CommonTooltip always be enabled.
    /// </summary>
    public class EnabledFlowDocument : FlowDocument
    {
        /// <summary>
        /// Always reports enabled, so the document stays enabled even when its parent is disabled.
        /// </summary>
        protected override bool IsEnabledCore
        {
            get { return true; }
        }
    }
}
