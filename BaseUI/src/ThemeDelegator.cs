/*
 * Relays host theme and language notifications to a plugin's UI. UIThemeChangeCallback stores the
 * style and theme, raises UIThemeChanged, then calls the static DoUIThemeChange. DoUIThemeChange
 * maps the theme index to a file name and, on the application dispatcher, walks the root element's
 * merged resource dictionaries, reloading any whose Source names a theme file.
 * LanguageChangeCallback only stores the code and raises LanguageChanged. Each entry point logs
 * its entry and catches exceptions, logging them rather than rethrowing.
 */
using VelraLio;
using BaseUI.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BaseUI
{
    public class ThemeDelegator
    {
        /// <summary>
        /// Optional hook for DoUIThemeChange; it runs after the dictionaries are swapped and before
        /// the default style is reapplied.
        /// </summary>
        public delegate void UIThemeChangeDoOtherThingCallBack(int style, int theme);
        private static string ClassName = "ThemeControler";
        /// <summary>
        /// Theme indices map to these names by position (0 is Light, 1 is Dark). The same names are
        /// the tags searched for in dictionary sources.
        /// </summary>
        private static string[] themeslist = new string[] { "Light", "Dark" };
        public event VelraLio.EventHandlerUIThemeChange UIThemeChanged;

        public event EventHandler<string> LanguageChanged;

        public int Style { get; set; }

        public int Theme { get; set; }

        public string LanguageCode { get; set; }

        private FrameworkElement PluginRootUIElement;

        public ThemeDelegator(FrameworkElement pluginrootUIElement)
        {
            this.PluginRootUIElement = pluginrootUIElement;
        }


        /// <summary>
        /// Only theme picks the dictionaries; style is just stored and passed on. If an
        /// UIThemeChanged subscriber throws, the dictionary swap is skipped and the exception is
        /// logged.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "UIThemeChangeCallback");//生产
            MetroEventSource.Log.FunctionInner(ClassName, string.Format( "style: {0}, theme: {1}", style, theme),  "UIThemeChangeCallback");//生产
            try
            {
                this.Style = style;
                this.Theme = theme;
                UIThemeChanged?.Invoke(style, theme);
                
                ThemeDelegator.DoUIThemeChange(Style, Theme, this.PluginRootUIElement);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "UIThemeChangeCallback");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "UIThemeChangeCallback");//生产
        }

        /// <summary>
        /// Unlike the theme callback, this reloads no resources; subscribers react to the new
        /// language code themselves.
        /// </summary>
        public void LanguageChangeCallback(string languageCode)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LanguageChangeCallback");//生产
            try
            {
                this.LanguageCode = languageCode;

                this.LanguageChanged?.Invoke(this, this.LanguageCode);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "LanguageChangeCallback");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "LanguageChangeCallback");//生产
        }



        /// <summary>
        /// Rewrites a dictionary tree in place. For a dictionary whose Source contains a tag,
        /// "&lt;tag&gt;.xaml" is replaced by the new name. For example, "/Res/Dark.xaml" with
        /// "Light.xaml" becomes "/Res/Light.xaml", and the dictionary is swapped for a freshly
        /// loaded one.
        /// </summary>
        private static void ChangeMergedDictionariesTheme(Collection<ResourceDictionary> MergedDictionaries, string newThemeName, string[] sourcetags)
        {
            for (int iitem = 0; iitem < MergedDictionaries.Count; iitem++)
            {
                // Dictionaries without a Source are neither replaced nor searched for nested ones.
                if (MergedDictionaries[iitem].Source != null)
                {
                    string sourcetag = "";
                    for(int isourcetags = 0; isourcetags < sourcetags.Length; isourcetags++)
                    {
                        if (MergedDictionaries[iitem].Source.ToString().Contains(sourcetags[isourcetags]))
                        {
                            sourcetag = sourcetags[isourcetags];
                            string newSource = MergedDictionaries[iitem].Source.ToString().Replace(sourcetag + ".xaml", newThemeName);

                            Uri newSourceUri;
                            // Sources starting with "/" are treated as relative paths. Others may
                            // be absolute, such as full pack URIs.
                            if (newSource.StartsWith("/"))
                            {
                                newSourceUri = new Uri(newSource, UriKind.Relative);
                            }
                            else
                            {
                                newSourceUri = new Uri(newSource, UriKind.RelativeOrAbsolute);
                            }


                            // The dictionary already points at the requested theme, so nothing is
                            // loaded. This also covers a name that contains a tag without ending
                            // in "<tag>.xaml".
                            if (MergedDictionaries[iitem].Source.ToString() == newSourceUri.ToString())
                            {
                                break;
                            }
                            try
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "load " + newSource, "ChangeMergedDictionariesTheme");//生产



                                ResourceDictionary newDictionary = Application.LoadComponent(newSourceUri) as ResourceDictionary;
                                // Setting Source keeps the new path visible to the next theme
                                // change, which matches on Source.
                                newDictionary.Source = newSourceUri;

                                // The new dictionary goes in at the same index, so merge order,
                                // and with it which dictionary wins a key lookup, is unchanged.
                                MergedDictionaries.RemoveAt(iitem);
                                MergedDictionaries.Insert(iitem, newDictionary);


                                MetroEventSource.Log.FunctionInner(ClassName, "replace with " + newSource, "ChangeMergedDictionariesTheme");//生产
                            }
                            catch (Exception e)
                            {
                                // A failed load leaves the old dictionary in place.
                                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "ChangeMergedDictionariesTheme");
                            }
                            break;
                        }
                    }


                    // This reads the item at iitem after any replacement, so recursion descends
                    // into the newly loaded dictionary's own merged dictionaries.
                    if (MergedDictionaries[iitem].MergedDictionaries.Count > 0)
                    {
                        ChangeMergedDictionariesTheme(MergedDictionaries[iitem].MergedDictionaries, newThemeName, sourcetags);
                    }
                }
            }
        }

        /// <summary>
        /// Static, so any element can be rethemed directly. The theme index must be 0 or 1; any
        /// other value throws IndexOutOfRangeException, which the catch logs.
        /// </summary>
        public static void DoUIThemeChange(int style, int theme, FrameworkElement UIElement, UIThemeChangeDoOtherThingCallBack doOtherThingCallBack = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "DoUIThemeChange");

            try
            {
                // A null element does nothing; returning here also skips the exit log.
                if (UIElement == null)
                {
                    return;
                }

                string newThemeName = null;

                newThemeName = themeslist[theme] + ".xaml";

                if (newThemeName != null)
                {
                    // Dispatcher.Invoke runs the swap synchronously on the UI thread, which owns
                    // the element and its dictionaries. Exceptions thrown inside come back here
                    // and are logged.
                    Application.Current.Dispatcher.Invoke(() =>
                    {

                        MetroEventSource.Log.FunctionInner(ClassName, "Pasrse " + UIElement.ToString(), "DoUIThemeChange");//生产
                        ChangeMergedDictionariesTheme(UIElement.Resources.MergedDictionaries, newThemeName, themeslist);



                        if (doOtherThingCallBack != null)
                        {
                            doOtherThingCallBack(style, theme);
                        }

                        // Reapplies the default style so the element picks up the swapped
                        // resources.
                        UIElement.UpdateDefaultStyle();
                    });
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "DoUIThemeChange");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "DoUIThemeChange");
        }
    }
}
