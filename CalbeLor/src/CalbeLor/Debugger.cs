/*
 * Holds one process-wide debug flag that other classes read.
 */
namespace CalbeLor
{
	public class Debugger
	{
        public static volatile bool IsDebug = false;
	}
}
