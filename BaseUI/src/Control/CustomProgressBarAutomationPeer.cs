/*
 * Exposes a CustomProgressBar to UI Automation as a progress bar with a read-only Value pattern.
 * The value is the peer's name, which CustomProgressBar sets to its label plus percentage text. A
 * request for the Value pattern returns this peer itself, and any other pattern goes to the base
 * peer.
 */
using System;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace BaseUI.Control
{
    public class CustomProgressBarAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        public CustomProgressBarAutomationPeer(CustomProgressBar control)
            : base(control)
        {
        }

        protected override string GetClassNameCore()
        {
            return "CustomProgressBar";
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public string Value
        {
            get { return GetName(); }
        }

        public void SetValue(string value)
        {
            // Always throws, matching IsReadOnly returning true, so clients can only read the
            // value.
            throw new InvalidOperationException();
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.ProgressBar;
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Value)
                return this;
            else
                return base.GetPattern(patternInterface);
        }
    }
}
