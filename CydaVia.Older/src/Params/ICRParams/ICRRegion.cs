/*
 * ICR regions with implicit values from TWRegion 0 to GlobalRegion 6.
 */
namespace CydaVia.Params.ICRParams
{
    public enum ICRRegion
    {
        TWRegion,
        CNRegion,
        APACRegion,
        EMEARegion,
        NARegion,
        SARegion,
        GlobalRegion
    }
}
