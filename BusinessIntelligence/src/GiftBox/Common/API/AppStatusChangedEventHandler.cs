using GiftBox.Common.ProtoBufSerializer;

namespace GiftBox.Common.API
{
    /// <summary>
    /// Find/Download/updating state changed event handler
    /// </summary>
    /// <param name="e">Full Pkg name and when error occurs, the error code</param>
    public delegate void AppStatusChangedEventHandler(AppStatusChangedEventArgs e);
}
