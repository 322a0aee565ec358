/*
 * Holds two separate lists of product line items, each starting empty rather than null.
 */
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    class CPDLines
    {

        public  List<ProductLineItem> Products  = new List<ProductLineItem>();
        public  List<ProductLineItem> Commercial = new List<ProductLineItem>();
    }
}
