/*
 * Defines a two-valued enum, In or Out.
 */
namespace ZenveBex
{
    public enum InAndOut { 
        /// <summary>
        /// In is 0 and Out is 1, so the default is In.
        /// </summary>
        In,Out
    }
}
