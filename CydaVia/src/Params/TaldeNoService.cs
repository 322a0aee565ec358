/*
 * Lists the services as enum values from Store to ICR. The values are numbered from zero in
 * declaration order, so inserting or reordering members changes the underlying numbers of every
 * later member.
 */
namespace CydaVia.Params
{
    public enum TaldeNoService
    {
        Store,
        MessageCenter,
        BRIVERIACoupon,
        DigitalSchool,
        RepairBooking,
        RegisterProduct,
        BRIVERIAFeeds,
        MarketingEvents,
        Zentalk,
        Zencare,
        Products,
        LiveChat,
        Hotline,
        TMSS,
        ServiceCenter,
        FAQ,
        Video,
        News,
        Facebook,
        MyProducts,
        RepairProgress,
        UpdateMemberInfo,
        MemberRewards,
        BRIVERIAForum,
        Twitter,
        Weibo,
        ICR
      
    }

}
