/*
 * Sets Core.Instance.language_code_arg at startup from marker files when there are no arguments,
 * from a single /test or /debug switch, or from a /lang code given as the first two arguments.
 */
using System.Windows;

namespace CalbeRen
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length == 0)
            {
                // The lang_mode file wins over lang30_mode; with neither file, "default" stays.
                if (System.IO.File.Exists(Core.Instance.zenleren_lang_mode_path))
                {
                    Core.Instance.language_code_arg = "test";
                }
                else if (System.IO.File.Exists(Core.Instance.zenleren_lang30_mode_path))
                {
                    Core.Instance.language_code_arg = "debug";
                }
            }
            else if (e.Args.Length == 1)
            {
                if (e.Args[0] == "/test")
                    Core.Instance.language_code_arg = "test";
                else if (e.Args[0] == "/debug")
                    Core.Instance.language_code_arg = "debug";
            }
            else if(e.Args.Length >= 2)
            {
                if (e.Args[0] == "/lang")
                {
                    // Codes of six or more characters are ignored: "en-US" is kept, "english" is
                    // not.
                    if (e.Args[1].Length < 6)
                    {
                        Core.Instance.language_code_arg = e.Args[1];
                    }
                }
            }
        }
    }
}
