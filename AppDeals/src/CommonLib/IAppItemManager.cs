/*
 * Declares an asynchronous update step and a call that returns category groups.
 */
using GiftBox.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CommonLib
{
    interface IAppItemManager
    {
        Task UpdateAsync();
        List<GiftboxCategoryGroup> GetCategoryList();
    }
}
