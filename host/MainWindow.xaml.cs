using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using VelraLio;

namespace PluginHost
{
    /// <summary>
    /// Does the shell's part: composes the plugins with MEF, gives each its ID and path, routes their
    /// requests by path, shows each top plugin's main UI in a tab and passes language and theme on.
    /// </summary>
    public partial class MainWindow : Window
    {
        // Top plugins (assembly file name, path of the parent they hang under, whether its main UI gets a tab);
        // children come from each plugin's GetChildPluginPath. WelmeTro goes first: it decides region and
        // language at start-up. NoLogin only answers the other plugins' login requests.
        static readonly (string File, string Parent, bool Tab)[] TopPlugins =
        {
            ("WelmeTro", "MainWindow", false), ("BriveriaNoLogin", "MainWindow", false), ("DallaBex", "MainWindow", true),
            ("BriveriaDisplay", "MainWindow", true), ("RalraLor", "MainWindow:Home", true),
            ("IxnoBex", "MainWindow", true), ("CalbeLor", "MainWindow", true), ("CyvaNex", "MainWindow", true),
        };

        // RalraLor addresses AppDeals as its sibling under Home (005 places it there); this host loads it under Promotion.
        static readonly Dictionary<string, string> Aliases = new Dictionary<string, string> { ["MainWindow:Home:AppDeals"] = "MainWindow:Promotion:AppDeals" };

        readonly Dictionary<string, IASUSPlugin> byPath = new Dictionary<string, IASUSPlugin>();
        readonly Dictionary<int, string> pathById = new Dictionary<int, string>();
        readonly Stack<string> backStack = new Stack<string>();
        string language; // the last SetLanguage, for plugins that come after it
        JObject webApiRegion; // the last SwitchWebApiRegion, for plugins that come after it
        LorneTor.ZalreRio.ProxyImpl.ServiceRpcImpl rpc;
        int nextId = 1;

        public MainWindow()
        {
            InitializeComponent();
            string[] args = Environment.GetCommandLineArgs();
            int i = Array.IndexOf(args, "--lang");
            language = i > 0 && i + 1 < args.Length ? args[i + 1] : CultureInfo.CurrentUICulture.Name;
            Loaded += (s, e) => LoadPlugins();
            // The shell's menu: entering a plugin's page is a hamburger-menu click, leaving it the un-click.
            Tabs.SelectionChanged += (s, e) =>
            {
                if (e.Source != Tabs) return;
                foreach (TabItem tab in e.RemovedItems.OfType<TabItem>()) Push((string)tab.Tag, "OnHamburgerButtonUnClick");
                foreach (TabItem tab in e.AddedItems.OfType<TabItem>()) Push((string)tab.Tag, "OnHamburgerButtonClick");
            };
            Closing += (s, e) => Broadcast("QueryStopPlugin", "StopPlugin");
        }

        void LoadPlugins()
        {
            foreach (var (file, parent, tab) in TopPlugins)
            {
                IASUSPlugin plugin = Compose(file + ".dll");
                if (plugin == null) continue;
                string path = parent + ":" + plugin.GetPluginName();
                Attach(plugin, path);
                if (!tab) continue;
                object ui = plugin.GetPluginUI(0, Command("GetMainUI"), (id, result) => Log(id, result));
                Show(path, plugin.GetPluginDisplayName(), ui);
            }
            Broadcast("BackgroundInitial");
            // A link the host was started with ("--uri briveria-support://CustomerSupport/..."), as Windows starts the shell:
            // every plugin gets it and acts only on its own links (HwAdjustPage, CustomerSupportPage name no plugin).
            string[] args = Environment.GetCommandLineArgs();
            int i = Array.IndexOf(args, "--uri");
            if (i > 0 && i + 1 < args.Length)
                Broadcast(Command("SwitchUIContentByURI", new JObject { ["URIString"] = args[i + 1] }));
        }

        static IASUSPlugin Compose(string file)
        {
            string full = Path.Combine(AppContext.BaseDirectory, Path.GetFileName(file.Replace('\\', '/')));
            if (!File.Exists(full)) return null;
            var container = new CompositionContainer(new AssemblyCatalog(Assembly.LoadFrom(full)));
            return container.GetExportedValues<IASUSPlugin>().FirstOrDefault();
        }

        void Attach(IASUSPlugin plugin, string path)
        {
            int id = nextId++;
            plugin.SetPluginID(id);
            plugin.SetPluginCOMMPath(path);
            byPath[path] = plugin;
            pathById[id] = path;
            plugin.EventReceivePluginData += Log;
            plugin.EventRequestPluginData += RequestData;
            plugin.EventReceivePluginUI += (uiId, ui) => Show(pathById[uiId], null, ui);
            plugin.EventRequestPluginUI += RequestUI;
            plugin.EventAppLoadingPageShow += (style, text) => Dispatcher.Invoke(() =>
            {
                LoadingText.Text = text;
                LoadingText.Visibility = style == 0 ? Visibility.Collapsed : Visibility.Visible;
            });
            plugin.Initial();
            if (webApiRegion != null) plugin.ReceivePluginDataCallback(0, webApiRegion);
            plugin.SetPluginData(0, Command("BriveriaDeviceStatus", new JObject { ["SMode"] = 0, ["Device"] = "BRIVERIA2018" }));

            var children = new List<IASUSPlugin>();
            foreach (JToken child in plugin.GetChildPluginPath()?["Parameters"] ?? new JArray())
            {
                IASUSPlugin c = Compose((string)child["PluginPath"]);
                if (c == null) continue; // a child absent from this build is skipped
                Attach(c, path + ":" + c.GetPluginName());
                children.Add(c);
            }
            plugin.SetChildPlugin(children);
            plugin.LanguageChangeCallback(this, Pair(language));
            plugin.UIThemeChangeCallback(0, 0);
        }

        void RequestData(int senderId, string receiverPath, JObject request, EventHandlerReceivePluginData reply)
        {
            if (Aliases.TryGetValue(receiverPath, out string real)) receiverPath = real;
            if (receiverPath == "MainWindow")
            {
                HostCommand(senderId, request);
            }
            else if (byPath.TryGetValue(receiverPath, out IASUSPlugin target))
            {
                JObject result = target.GetPluginData(senderId, request);
                reply?.Invoke(target.GetPluginID(), result);
            }
        }

        void RequestUI(int senderId, string receiverPath, JObject request, EventHandlerReceivePluginUI uiCallback,
            EventHandlerReceivePluginUIResult resultCallback)
        {
            if (!byPath.TryGetValue(receiverPath, out IASUSPlugin target)) return;
            object ui = target.GetPluginUI(senderId, request, resultCallback);
            uiCallback?.Invoke(target.GetPluginID(), ui);
        }

        /// <summary>
        /// The "MainWindow" commands the plugins of this build send. None gets a reply: the plugins hand their own
        /// receive event as the reply and would take it as a new request; objects go back through SetPluginData.
        /// </summary>
        void HostCommand(int senderId, JObject request)
        {
            string command = (string)request?["Command"];
            JToken parameters = request?["Parameters"]?.FirstOrDefault();
            switch (command)
            {
                case "SetLanguage":
                    language = (string)parameters?["LanguageCode"] ?? language;
                    foreach (IASUSPlugin p in byPath.Values) p.LanguageChangeCallback(this, Pair(language));
                    break;
                case "SwitchWebApiRegion":
                    // Its sender too: NoLogin's own region toggle waits for this echo.
                    webApiRegion = request;
                    Broadcast(request);
                    break;
                case "GetMainWindowObject":
                    // The service clients the shell owns; they arrive through SetPluginData, as the plugins expect.
                    if (!pathById.TryGetValue(senderId, out string sender)) break;
                    string name = (string)parameters?["ObjectName"];
                    if (name == "LoopbackManager")
                        byPath[sender].SetPluginData(0, Command(name), LoopbackLib.LoopbackManager.Instance);
                    else if (name == "RpcInstance")
                        HandRpcInstance(byPath[sender]);
                    break;
                case "SwitchMainUI":
                    Dispatcher.Invoke(() => Select(pathById.TryGetValue(senderId, out string path) ? path : null));
                    break;
                case "NavigationByPath":
                    backStack.Push((string)parameters?["BackwardCOMMPath"]);
                    ShowBack();
                    Navigate((string)parameters?["ForwardCOMMPath"]);
                    break;
                case "NavigationBack":
                    GoBack((int?)parameters?["BackCounts"] ?? 1);
                    break;
                case "ResetNavgation":
                    backStack.Clear();
                    ShowBack();
                    break;
                case "SetNavigationStatus":
                    Dispatcher.Invoke(() => BackButton.Visibility = (string)parameters?["Status"] == "Show" ? Visibility.Visible : Visibility.Collapsed);
                    break;
                case "SetPageStatus":
                    // "Hide", "Disable" or "Show" the sender's own tab (a child shown inside its parent has none).
                    string status = (string)parameters?["Status"];
                    Dispatcher.Invoke(() =>
                    {
                        TabItem tab = Tabs.Items.OfType<TabItem>().FirstOrDefault(t => pathById.TryGetValue(senderId, out string path) && (string)t.Tag == path);
                        if (tab == null) return;
                        tab.Visibility = status == "Hide" ? Visibility.Collapsed : Visibility.Visible;
                        tab.IsEnabled = status != "Disable";
                    });
                    break;
                case "SetHamburgerMenuStatus":
                    // "Freeze" (a self-update runs) keeps the user on the tab shown; "UnFreeze" lets the tabs switch again.
                    string menu = (string)parameters?["Status"];
                    if (menu == "Freeze" || menu == "UnFreeze")
                        Dispatcher.Invoke(() => { foreach (TabItem tab in Tabs.Items.OfType<TabItem>()) if (!tab.IsSelected) tab.IsEnabled = menu == "UnFreeze"; });
                    break;
                default:
                    Log(senderId, request);
                    break;
            }
        }

        async void HandRpcInstance(IASUSPlugin plugin)
        {
            if (rpc == null)
            {
                rpc = new LorneTor.ZalreRio.ProxyImpl.ServiceRpcImpl();
                // The service's app-status pushes (UTF-8 JSON of an AppItem) go to the plugins that track downloads.
                rpc.LoopbackManagerUpdateEvent += (s, e) =>
                {
                    if (e.type == "AppItem")
                        Dispatcher.Invoke(() => { foreach (IASUSPlugin p in byPath.Values) p.SetPluginData(0, Command("StatusEventUpdate"), e.ByteEventUpdate); });
                };
                try { await rpc.ServiceRpcInit(false); }
                catch (Exception ex) { Console.WriteLine(ex.Message); } // no service on this machine
            }
            plugin.SetPluginData(0, Command("RpcInstance"), rpc);
        }

        void Broadcast(params string[] commands)
        {
            foreach (string command in commands) Broadcast(Command(command));
        }

        void Broadcast(JObject request)
        {
            foreach (IASUSPlugin p in byPath.Values) p.ReceivePluginDataCallback(0, request);
        }

        void Show(string path, string title, object ui)
        {
            Dispatcher.Invoke(() =>
            {
                if (ui is Window window) { window.Owner = this; window.Show(); return; }
                if (ui == null) return;
                TabItem tab = Tabs.Items.OfType<TabItem>().FirstOrDefault(t => (string)t.Tag == path);
                if (tab == null) Tabs.Items.Add(tab = new TabItem { Tag = path, Header = title ?? path });
                tab.Content = ui is Page page ? new Frame { Content = page } : ui;
                tab.IsSelected = true;
            });
        }

        /// <summary>
        /// Shows a page by its path ("CustomerSupport/FAQ2Page", "MainWindow:Promotion:AppDeals:x",
        /// "MainWindow:HWSetting?fan"): the plugin with the longest registered path it starts with gets the full path.
        /// </summary>
        void Navigate(string pagePath)
        {
            if (string.IsNullOrEmpty(pagePath)) return;
            string full = pagePath.StartsWith("MainWindow", StringComparison.OrdinalIgnoreCase) ? pagePath : "MainWindow:" + pagePath;
            string path = byPath.Keys.Where(p => full.StartsWith(p, StringComparison.OrdinalIgnoreCase)).OrderByDescending(p => p.Length).FirstOrDefault();
            if (path == null) return;
            Dispatcher.Invoke(() => Select(path));
            byPath[path].ReceivePluginDataCallback(0, Command("SwitchUIContentByPath", new JObject { ["PluginPath"] = full }));
        }

        void GoBack(int count)
        {
            string back = null;
            for (; count > 0 && backStack.Count > 0; count--) back = backStack.Pop();
            ShowBack();
            Navigate(back);
        }

        /// <summary>Like a shell's title-bar Back, the control shows while the back stack holds an entry.</summary>
        void ShowBack() => Dispatcher.Invoke(() => BackButton.Visibility = backStack.Count > 0 ? Visibility.Visible : Visibility.Collapsed);

        /// <summary>The shell's Back: the plugin shown may keep the user where they are (a chat running).</summary>
        void Back_Click(object sender, RoutedEventArgs e)
        {
            string shown = (string)(Tabs.SelectedItem as TabItem)?.Tag;
            if (shown != null && byPath.TryGetValue(shown, out IASUSPlugin plugin)
                && (string)plugin.GetPluginData(0, Command("IgnoringBackButton"))?["Parameters"]?[0]?["IsIgnoreBackButton"] == "True") return;
            GoBack(1);
        }

        void Push(string path, string command)
        {
            if (byPath.TryGetValue(path, out IASUSPlugin plugin)) plugin.SetPluginData(0, Command(command));
        }

        void Select(string path)
        {
            foreach (TabItem tab in Tabs.Items.OfType<TabItem>())
                if (path != null && path.StartsWith((string)tab.Tag)) tab.IsSelected = true;
        }

        void Theme_Click(object sender, RoutedEventArgs e)
        {
            int theme = int.Parse((string)((MenuItem)sender).Tag);
            foreach (IASUSPlugin p in byPath.Values) p.UIThemeChangeCallback(0, theme);
        }

        static void Log(int fromId, JObject data) => Console.WriteLine(fromId + ": " + data?.ToString(Newtonsoft.Json.Formatting.None));

        /// <summary>The plugins read "data,UI" pairs; a code that is already a pair goes on as it is.</summary>
        static string Pair(string code) => code.Contains(',') ? code : code + "," + code;

        static JObject Command(string command, JObject parameters = null) =>
            new JObject { ["Command"] = command, ["Version"] = "1.0.0.0", ["Parameters"] = new JArray(parameters ?? new JObject()) };
    }
}
