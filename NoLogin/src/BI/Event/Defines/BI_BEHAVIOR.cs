/*
 * Names tracked behavior kinds, each pinned to an explicit number from 0 to 27.
 */
namespace BI.Event.Defines
{
	public enum BI_BEHAVIOR
	{
		/// <summary>
		/// An uninitialized value of this enum defaults to zero, which reads as Unknown.
		/// </summary>
		Unknown = 0,
		View = 1,
		Hover = 2,
		Click = 3,
		Download = 4,
		Launch = 5,
		Login = 6,
		Logout = 7,
		FirstLaunch = 8,
		Relaunch = 9,
		Suspending = 10,
		InstallSuccess = 11,
		Timing = 12,
		Exit = 13,
		UninstallUAP = 14,
		EnterPage = 15,
		ExitPage = 16,
		EnterFunc = 17,
		ExitFunc = 18,
		ErrorLog = 19,
		InfoLog = 20,
		Uninstall = 21,
		Active = 22,
		Set = 23,
		Debug_Log = 24,
		Input = 25,
		APISuccess = 26,
		APIFail = 27
	}
}
