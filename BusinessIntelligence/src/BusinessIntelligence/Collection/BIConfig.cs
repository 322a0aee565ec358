/*
 * Carries two server setting strings, ww_server and cn_server, as settable properties.
 */
namespace BusinessIntelligence.Collection
{
    public class BIConfig
    {
        public string ww_server { get; set; }
        public string cn_server { get; set; }
    }

}
