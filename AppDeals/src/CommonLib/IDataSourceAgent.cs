/*
 * Declares fetching an item list by hardware id, platform, model and region, downloading one item
 * to a storage file, and deleting all downloads.
 */
using GiftBox.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;

namespace CommonLib
{
    interface IDataSourceAgent
    {
        int RequestTimeout { get; set; }
        Task<List<AppItem>> RequestAppItemListAsync(string hwId, string platform, string model, string region);
        Task<IStorageFile> DownloadAsync(AppItem item);
        Task DeleteAllDownloadedFilesAsync();
    }
}
