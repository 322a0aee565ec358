using System;

namespace CustomerSupport.Map
{
    /// <summary>
    /// A longitude/latitude pair in degrees.
    /// </summary>
    public class GPSPoint
    {
        private double lng;
        private double lat;

        public GPSPoint(double lng, double lat)
        {
            this.lng = lng;
            this.lat = lat;
        }

        public double GetLng()
        {
            return lng;
        }

        public double GetLat()
        {
            return lat;
        }
    }

    /// <summary>
    /// Coordinate conversion for mainland China: service centres are stored in GCJ-02 (the offset
    /// system Chinese maps use); Google's map page expects WGS-84.
    /// </summary>
    public static class GPSCodeChang
    {
        // Krasovsky 1940 ellipsoid, as GCJ-02 uses.
        private const double A = 6378245.0;
        private const double EE = 0.00669342162296594323;

        /// <summary>
        /// GCJ-02 to WGS-84 by subtracting the GCJ-02 offset at the given point (error within a
        /// few metres). Points outside China carry no offset and are returned as they are.
        /// </summary>
        public static GPSPoint GCJ02_to_WGS84(double lng, double lat)
        {
            if (OutOfChina(lng, lat))
            {
                return new GPSPoint(lng, lat);
            }
            double dLat = TransformLat(lng - 105.0, lat - 35.0);
            double dLng = TransformLng(lng - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * Math.PI;
            double magic = Math.Sin(radLat);
            magic = 1 - EE * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180.0) / ((A * (1 - EE)) / (magic * sqrtMagic) * Math.PI);
            dLng = (dLng * 180.0) / (A / sqrtMagic * Math.Cos(radLat) * Math.PI);
            return new GPSPoint(lng - dLng, lat - dLat);
        }

        private static bool OutOfChina(double lng, double lat)
        {
            return lng < 72.004 || lng > 137.8347 || lat < 0.8293 || lat > 55.8271;
        }

        private static double TransformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320.0 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        private static double TransformLng(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            return ret;
        }
    }
}
