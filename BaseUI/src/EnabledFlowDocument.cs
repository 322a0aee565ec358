/*
 * A FlowDocument whose IsEnabledCore is fixed to true, so it never disables itself.
 */
using System.Windows.Documents;

namespace BaseUI
{
    public class EnabledFlowDocument : FlowDocument
    {
        protected override bool IsEnabledCore
        {
            get
            {
                return true;
            }
        }
    }
}
