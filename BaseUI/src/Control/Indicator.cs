/*
 * A radio-button indicator that carries its position as GroupIndex. IndicatorBar creates these
 * indicators and turns a checked indicator's GroupIndex into its selected index.
 */
using System.Windows;
using System.Windows.Controls;

namespace BaseUI.Control
{
    public class Indicator : RadioButton
    {
        public Indicator()
        {
            // Makes WPF look up the default style under the Indicator type key instead of
            // RadioButton's.
            DefaultStyleKey = typeof(Indicator);
        }

        public static readonly DependencyProperty GroupIndexProperty = DependencyProperty.Register("GroupIndex", typeof(int), typeof(Indicator), new PropertyMetadata(0));

        public int GroupIndex
        {
            get { return (int)GetValue(GroupIndexProperty); }
            set { SetValue(GroupIndexProperty, value); }
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


    }
}
