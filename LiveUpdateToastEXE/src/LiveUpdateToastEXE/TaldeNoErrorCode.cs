/*
 * Named numeric error codes grouped by name prefix into essinitial, lastest and service sets;
 * within each set the values rise by one from the first member.
 */
namespace LiveUpdateToastEXE
{
    public enum TaldeNoErrorCode
    {
        liveupdate_essinitial_01 = 0x01600101,
        liveupdate_essinitial_02 = 0x01600102,
        liveupdate_essinitial_03 = 0x01600103,
        liveupdate_essinitial_04 = 0x01600104,
        liveupdate_lastest_01 = 0x01600201,
        liveupdate_lastest_02 = 0x01600202,
        liveupdate_lastest_03 = 0x01600203,
        liveupdate_service_01 = 0x01600301,
        liveupdate_service_02 = 0x01600302,
        liveupdate_service_03 = 0x01600303
    }
}
