/*
 * Holds three lists that start empty rather than null: two of PDLevelItem and one of ProductItem.
 */
using CustomerSupport.NewServiceFlow.Api;
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    class CPDLevel
    {
        public List<PDLevelItem> Products = new List<PDLevelItem>();
        public List<PDLevelItem> Commercial = new List<PDLevelItem>();
        public List<ProductItem> Product = new List<ProductItem>();
    }
}
