/*
 * Live chat has seven regions but six servers, so convert between them explicitly rather than by
 * casting.
 */
namespace CydaVia.Params.LiveChatParams
{
    public enum LiveChatRegion
    {
        TWRegion,
        CNRegion,
        APACRegion,
        EMEARegion,
        NARegion,
        SARegion,
        GlobalRegion
    }


    public enum LiveChatServer
    {
        NoService,
        TWServer,
        CNServer,
        APACServer,
        EMEAServer,
        AMServer,//Americas
    }
}
