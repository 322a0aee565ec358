/*
 * Holds one Number string; its text form is that Number.
 */
namespace CustomerSupport.ExpressCode
{
    public class AccessCodeItem
    {
        public string Number { get; set; }

        public override string ToString()
        {
            return this.Number;
        }
    }
}
