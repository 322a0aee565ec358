/*
 * Holds one FAQ sub-entry copied from a dynamically typed object, with its Name used as its text
 * form.
 */
namespace CustomerSupport.NewServiceFlow.Api
{
    public class FaqSubItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string GlobalName { get; set; }
        public string Fid { get; set; }

        public FaqSubItem(dynamic jobject)
        {
            Id = jobject.Id;
            Name = jobject.Name;
            Url = jobject.Url;
            GlobalName = jobject.GlobalName;
            // Fid is read from a member spelled FId, not Fid.
            Fid = jobject.FId;

        }

        public override string ToString()
        {
            return this.Name;
        }

    }
}
