/*
 * Flow document whose own enabled check returns true, skipping the base check.
 */
namespace BaseUI.Utils
{
    using System.Windows.Documents;

    public class EnabledFlowDocument : FlowDocument
    {
        protected override bool IsEnabledCore => true;
    }
}
