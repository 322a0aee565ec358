/*
 * Declares the enums the web API models use for product form factors, store pages, user actions
 * and event subjects. The three marked ProtoContract are written by protobuf-net as their integer
 * values, so serialized data depends on those numbers, not on the names.
 */
using ProtoBuf;

namespace GiftBox.WebAPI.Models
{
    /// <summary>
    /// Values are sparse: 3, 10, 13, then 30 to 32. A number in between, such as 11, matches no
    /// member.
    /// </summary>
    public enum GBProduct_Types
    {
        PRODUCT_TYPE_UNKNOWN = 0,

        //桌面型产品
        PRODUCT_TYPE_DESKTOP = 3,

        //笔记本
        PRODUCT_TYPE_NOTEBOOK = 10,

        //一体机
        PRODUCT_TYPE_ALL_IN_ONE = 13,

        //平板
        PRODUCT_TYPE_TABLET = 30,

        //二合一
        PRODUCT_TYPE_CONVERTIBLE = 31,

        //可拆卸
        PRODUCT_TYPE_DETACHABLE = 32,
    }




    /// <summary>
    /// Each ProtoEnum name equals its member name, and pages run from 0 to 10 without gaps.
    /// </summary>
    [ProtoContract]
    public enum GBApp_Pages : int
    {
        [ProtoEnum(Name = "PAGE_UNKNOWN")]
        PAGE_UNKNOWN = 0,
        [ProtoEnum(Name = "PAGE_OOBE_API")]
        PAGE_OOBE_API = 1, // 开机工具页
        [ProtoEnum(Name = "PAGE_STORE_HOMEPAGE")]
        PAGE_STORE_HOMEPAGE = 2, // 工具页
        [ProtoEnum(Name = "PAGE_CAROUSEL")]
        PAGE_CAROUSEL = 3,
        [ProtoEnum(Name = "PAGE_EXCLUSIVES")]
        PAGE_EXCLUSIVES = 4,
        [ProtoEnum(Name = "PAGE_APP_COLLECTIONS")]
        PAGE_APP_COLLECTIONS = 5,
        [ProtoEnum(Name = "PAGE_APP_SUBPAGE")]
        PAGE_APP_SUBPAGE = 6,
        [ProtoEnum(Name = "PAGE_SETTING_PAGE")]
        PAGE_SETTING_PAGE = 7, // 设置页
        [ProtoEnum(Name = "PAGE_SEARCH_PAGE")]
        PAGE_SEARCH_PAGE = 8, // 搜索页
        [ProtoEnum(Name = "PAGE_ACCOUNT")]
        PAGE_ACCOUNT = 9, // 账户页
        [ProtoEnum(Name = "PAGE_HISTORY")]
        PAGE_HISTORY = 10, // 安装记录页
    }

    /// <summary>
    /// Values run from 0 to 14 without gaps, so a new action would take 15.
    /// </summary>
    [ProtoContract]
    public enum GBApp_Actions : int
    {
        [ProtoEnum(Name = "ACTION_UNKNOWN")]
        ACTION_UNKNOWN = 0,
        [ProtoEnum(Name = "ACTION_VIEW")]
        ACTION_VIEW = 1,
        [ProtoEnum(Name = "ACTION_HOVER")]
        ACTION_HOVER = 2,// 鼠标移动到按钮上
        [ProtoEnum(Name = "ACTION_CLICK")]
        ACTION_CLICK = 3,// 点击app，跳转到详情页
        [ProtoEnum(Name = "ACTION_DOWNLOAD")]
        ACTION_DOWNLOAD = 4, // 点击下载app按钮
        [ProtoEnum(Name = "ACTION_LAUNCH")]
        ACTION_LAUNCH = 5, // 点击打开app按钮
        [ProtoEnum(Name = "ACTION_USER_LOGIN")]
        ACTION_USER_LOGIN = 6,
        [ProtoEnum(Name = "ACTION_USER_LOGOUT")]
        ACTION_USER_LOGOUT = 7,

        // 服务侧感兴趣的行为
        [ProtoEnum(Name = "ACTION_FIRSTLAUNCH")]
        ACTION_FIRSTLAUNCH = 8,
        [ProtoEnum(Name = "ACTION_RELAUNCH")]
        ACTION_RELAUNCH = 9,
        [ProtoEnum(Name = "ACTION_SUSPENDING")]
        ACTION_SUSPENDING = 10,
        [ProtoEnum(Name = "ACTION_INSTALLSUCCESS")]
        ACTION_INSTALLSUCCESS = 11, // 安装成功
        [ProtoEnum(Name = "ACTION_TIMING")]
        ACTION_TIMING = 12,
        [ProtoEnum(Name = "ACTION_EXIT")]
        ACTION_EXIT = 13,//退出app
        /// <summary>
        /// The schema name here is ACTION_UNINSTALL, shorter than the member name; the number
        /// written is 14 either way.
        /// </summary>
        [ProtoEnum(Name = "ACTION_UNINSTALL")]
        ACTION_UNINSTALL_GIFTBOX = 14,//卸载GiftBox
    }



    /// <summary>
    /// Subjects 0 to 4 have the same numbers as BI_SUBJECTS UNKNOWN through HELLO_API, so a cast
    /// between the two maps each to the member of matching name. No other subject code has a member
    /// here.
    /// </summary>
    [ProtoContract]
    public enum GBApp_Subjects : int
    {
        [ProtoEnum(Name = "SUBJECT_UNKNOWN")]
        SUBJECT_UNKNOWN = 0,

        [ProtoEnum(Name = "SUBJECT_GIFTBOX_UWP")]
        SUBJECT_GIFTBOX_UWP = 1,
        [ProtoEnum(Name = "SUBJECT_GIFTBOX_SERVICE")]
        SUBJECT_GIFTBOX_SERVICE = 2,
        [ProtoEnum(Name = "SUBJECT_GIFTBOX_STORE_APP")]
        SUBJECT_GIFTBOX_STORE_APP = 3,


        // api extension interface
        [ProtoEnum(Name = "SUBJECT_HELLO_API")]
        SUBJECT_HELLO_API = 4,
    }

}
