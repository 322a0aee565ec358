/*
 * Plain holder for one Hello app entry: which app, a URL, and a person's first name, last name and
 * email.
 */
namespace GiftBox.Common.Hello
{
    public class HelloAppInfo
    {
        public HelloApp Name { get; set; }
        public string Url { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }
}
