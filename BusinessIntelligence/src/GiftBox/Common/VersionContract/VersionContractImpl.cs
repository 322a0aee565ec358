/*
 * Internal contract returning a result code and details for a version.
 */
namespace GiftBox.Common.VersionContract
{
    internal interface VersionContractImpl
    {
        System.Tuple<VersionContractResult, VersionContractInfo> CheckVersionContractResult(string needConfirmedVersion);
    }
}
