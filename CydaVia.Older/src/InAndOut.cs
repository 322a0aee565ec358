/*
 * Direction flag for function entry and exit logging, as GetAkamaiApi passes In.
 */
namespace CydaVia
{
    public enum InAndOut
    {
            In = 0,
            Out = 1
    }
}
