using CustomerSupport.Map;
using Xunit;

namespace Tests.Part008.Map
{
    public class GPSCodeChangTests
    {
        [Fact]
        public void GCJ02_to_WGS84_OutsideChina_Unchanged()
        {
            GPSPoint p = GPSCodeChang.GCJ02_to_WGS84(2.3522, 48.8566);

            Assert.Equal(2.3522, p.GetLng());
            Assert.Equal(48.8566, p.GetLat());
        }

        [Fact]
        public void GCJ02_to_WGS84_Beijing_RemovesTheOffset()
        {
            // In Beijing GCJ-02 lies about 0.006 deg east and 0.001 deg north of WGS-84.
            GPSPoint p = GPSCodeChang.GCJ02_to_WGS84(116.404, 39.915);

            Assert.InRange(116.404 - p.GetLng(), 0.004, 0.008);
            Assert.InRange(39.915 - p.GetLat(), 0.0005, 0.003);
        }
    }
}
