/*
 * Holds a policy detail's title, description and URL, copied from a dynamic object's same-named
 * members, and uses the title as its text.
 */
namespace CustomerSupport.NewServiceFlow.Api
{
    public class ServicePolicyDetailItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }

        public ServicePolicyDetailItem(dynamic jobject)
        {
            // Each cast is resolved at runtime, so each member must convert to string.
            Title = (string)(jobject.Title);
            Description = (string)(jobject.Description);
            Url = (string)(jobject.Url);
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
