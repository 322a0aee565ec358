/*
 * Builds a title and URL pair from the same-named members of a dynamic object.
 */
namespace CustomerSupport.NewServiceFlow.Api
{
    public class HighlightLinkItem
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public HighlightLinkItem(dynamic jobject)
        {
            // Member lookup and string casts bind at runtime, so any mismatch fails here.
            Title = (string)jobject.Title;
            Url = (string)jobject.Url;
        }
    }
}
