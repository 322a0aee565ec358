/*
 * Holds one measured color patch of a calibration report: its name, integer R, G and B values,
 * measured X, Y and Z, its deltaE 2000 difference and its color temperature.
 */
namespace EvvaBex.CalibrationReports
{
    /// <summary>
    /// One measured patch of a report file: name;R;G;B;X;Y;Z;deltaE2000;CCT.
    /// </summary>
    public class DeltaErrorData
    {
        public string ColorName { get; set; }
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double DeltaError2000 { get; set; }
        public int ColorTemperature { get; set; }
    }
}
