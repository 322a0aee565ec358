/*
 * Loads the user's saved live-chat conversation history from a JSON file and shows it in a list,
 * or shows an empty-state view when the file holds no entries. The constructor sets the localized
 * text, then resolves the live-chat folder on a background task and hands parsing, item building
 * and control updates to the UI dispatcher. LivechatFolder, UserFolder and HasHistory are filled
 * in asynchronously, so they are still at their initial values right after construction. Load
 * errors are logged and leave the page as it was.
 */
using VelraLio.CustomControls.CustomScrollViewer;
using CydaVia;
using CydaVia.Utils;
using CustomerSupport.OnlineChat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static CustomerSupport.CustomerSupportRoot;

namespace CustomerSupport.NewServiceFlow
{
    /// <summary>
    /// ChatHistory.xaml 的互動邏輯
    /// </summary>
    public partial class ChatHistory : Page
    {
        /// <summary>
        /// Source tag passed to the exception logger in the load handler.
        /// </summary>
        private const string ClassName = "ChatHistoryPage";
        public string LivechatFolder = string.Empty;
        /// <summary>
        /// Parent directory of LivechatFolder, e.g. C:\a\b gives C:\a, and it is passed to each
        /// conversation item as it is built.
        /// </summary>
        public string UserFolder = string.Empty;
        /// <summary>
        /// Set as soon as the history file exists, even if the array turns out empty or parsing
        /// later fails.
        /// </summary>
        public bool HasHistory = false;
        private ObservableCollection<ContactConversationItem> ContactConversationList = new ObservableCollection<ContactConversationItem>();

        public ChatHistory()
        {
            InitializeComponent();
            ConsultTitle.Text = CustomerSupport.Resources.Strings.Strings.ConsultTitle;
            ConsultNotice.Text = CustomerSupport.Resources.Strings.Strings.ConsultNoticeText.Replace("<%TaldeNo%>", Instance().AppTitleName());
            SetLanguageDisplay(this);

            // The folder lookup runs off the UI thread, so the constructor returns before any
            // history is loaded.
            Task.Run(async () =>
            {
                LivechatFolder = (await LiveChatFolder.GetLiveChatFolder()).Path;
                UserFolder = Path.GetDirectoryName(LivechatFolder);

                // Controls and the bound collection may only be touched on the dispatcher thread,
                // hence the hand-off.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        ContactConversationList.Clear();

                        string strHistoryPath = Path.Combine(LivechatFolder, "LC_history.json");

                        if (File.Exists(strHistoryPath))
                        {
                            HasHistory = true;

                            // Each array element is passed dynamically to FromJObject, and items
                            // are awaited one at a time so the list keeps file order.
                            dynamic ChatHistoryList = JArray.Parse(File.ReadAllText(strHistoryPath));

                            foreach (dynamic item in ChatHistoryList)
                            {
                                ContactConversationItem ContactConversation = await ContactConversationItem.FromJObject(UserFolder, item);
                                ContactConversationList.Add(ContactConversation);
                            }

                            // An empty array "[]" lands in the else branch and shows the no-data
                            // view instead of the list.
                            if (ContactConversationList.Count > 0)
                            {
                                // Only the final entry has its shadow turned off; every earlier
                                // one keeps it.
                                ContactConversationList.Last().ShowShadow = false;
                                InquiryList.Visibility = Visibility.Visible;
                                NoContactDataView.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                InquiryList.Visibility = Visibility.Collapsed;
                                NoContactDataView.Visibility = Visibility.Visible;
                            }
                            
                            InquiryList.ItemsSource = ContactConversationList;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Invalid JSON, an unreadable file or a failing item conversion ends up
                        // here, and anything already added to the collection stays in place.
                        MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace);
                        FileLogger3.WriteLog(FileLogger3.Module_Account, string.Format("LoadContactHistory error: {0}, {1}", ex.Message, ex.StackTrace));
                    }
                });
            });
        }

        private void ConsultHistoryLv_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ListViewItem_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ConsultHistoryLv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ConsultHistoryLv_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
