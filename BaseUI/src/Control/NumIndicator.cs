/*
 * A radio button that carries a GroupIndex position and takes its default style from its own type
 * key. It has the same shape as Indicator.
 */
using System.Windows;
using System.Windows.Controls;

namespace BaseUI.Control
{
    public class NumIndicator : RadioButton
    {
        public NumIndicator()
        {
            // Makes WPF look up the default style under the NumIndicator type key instead of
            // RadioButton's.
            DefaultStyleKey = typeof(NumIndicator);
        }

        public static readonly DependencyProperty GroupIndexProperty = DependencyProperty.Register("GroupIndex", typeof(int), typeof(NumIndicator), new PropertyMetadata(0));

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
