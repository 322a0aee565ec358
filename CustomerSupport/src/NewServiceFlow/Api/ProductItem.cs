/*
 * Carries a product's id, hashed id and name, set through the properties or copied from a dynamic
 * object.
 */
namespace CustomerSupport.NewServiceFlow.Api
{
    public class ProductItem
    {
        public string PDId { get; set; }
        public string PDHashedId { get; set; }
        public string PDName { get; set; }

        public ProductItem() { }

        public ProductItem(dynamic jobject)
        {
            PDId = (string)jobject.PDId;
            PDHashedId = (string)jobject.PDHashedId;
            PDName = (string)jobject.PDName;
        }

        public override string ToString()
        {
            // Yields null when PDName was never set.
            return PDName;
        }
    }
}
