/*
 * Immutable pair of display text and a value, both fixed at construction.
 */
namespace CustomerSupport.Faq
{
    public class FaqSortItem
    {
        public FaqSortItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; }

        public string Value { get; }
    }
}
