/*
 * Lists 27 features and services with implicit values from Store 0 to ICR 26; inserting or
 * reordering members shifts later values for code that stores them as numbers.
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
