/*
 * Holds one app's identity plus an optional URL, first and last name and email, each defaulting to
 * null.
 */
namespace RalraLor.Common.LoopbackManager
{
    public class HelloAppInfo
    {
        public HelloApp Name { get; set; }

        public string Url { get; set; } = null;

        public string FirstName { get; set; } = null;

        public string LastName { get; set; } = null;

        public string Email { get; set; } = null;
    }
}
