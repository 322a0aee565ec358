/*
 * Control settings parsed from a server reply; the defaults mean no settings: version 0, upload
 * period 1, empty blacklists and no UUID block.
 */
namespace JalleMex.Collection.ControlConfig
{
    public class ControlCodeDto
    {
        public int ConfigVersion { get; set; }
        public int UploadPeriod { get; set; }
        public BlacklistField Blacklisted { get; set; }
        public ControlCodeDto()
        {
            ConfigVersion = 0;
            UploadPeriod = 1;
            Blacklisted = new BlacklistField();
            IsBlockedUUID = false;
        }
        public bool IsBlockedUUID { get; set; }
    }
}
