/*
 * Shows a page that lists FAQ categories and sends the user to another page or to an outside
 * channel, depending on which entry they pick. The constructor chooses a region-specific title
 * first, then builds the list from it. Key presses, mouse-ups and selection changes all go through
 * one selection handler, which acts on each entry's Id. Resizing switches between a narrow and a
 * normal layout, and MenuType records the current mode so the layout work runs only when the mode
 * actually changes.
 */
using VelraLio.CustomControls.BackgroundPattern;
using CustomerSupport;
using CustomerSupport.Resources.Strings;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CustomerSupport.Faq
{
    public partial class FAQWelcomePage : Page
    {
        /// <summary>
        /// Set from CustomerSupportRoot.Instance(); supplies the region, device status, navigation
        /// paths and event reporting used below.
        /// </summary>
        private CustomerSupportRoot RootPlugin;
        /// <summary>
        /// Must be assigned before InitFAQList runs, because the second list entry copies this
        /// value at construction.
        /// </summary>
        private string MyASUSFAQTitle;
        /// <summary>
        /// Starts as "None", which matches neither mode, so the first SizeChanged always applies
        /// one full layout.
        /// </summary>
        private string MenuType = "None";
        public FAQWelcomePage()
        {
            InitializeComponent();
            RootPlugin = CustomerSupportRoot.Instance();
            this.FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            // The CN API region gets its own title. Regions starting with "ar" wrap the inserted
            // name in Unicode left-to-right and right-to-left marks so the name keeps its
            // direction inside right-to-left text. All other regions use a plain replacement.
            if (RootPlugin.WebApiRegion == "CN")
            {
                MyASUSFAQTitle = Strings.CustomerSupport_RelativeFaq_CNTitle;
            }
            else if (RootPlugin.CurrentRegion.StartsWith("ar"))
            {
                MyASUSFAQTitle = Strings.CustomerSupport_RelativeFaq_Title.Replace("<%TaldeNo%>", "\u200e" + Strings.LorneTorName + "\u200f");
            }
            else
            {
                MyASUSFAQTitle = Strings.CustomerSupport_RelativeFaq_Title.Replace("<%TaldeNo%>", Strings.LorneTorName);
            }
            FAQKindListLB.ItemsSource = InitFAQList();
            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        /// <summary>
        /// Each Id is the key the selection handler acts on. The current-device entry is added only
        /// when the device status is not NonBRIVERIA, and it is inserted at index 0 so it shows
        /// first: the list reads Ids 0, 1, 2 in that case, and 1, 2 otherwise.
        /// </summary>
        private List<FAQTypeItem> InitFAQList()
        {
            List<FAQTypeItem> FAQList = new List<FAQTypeItem>()
            {
                new FAQTypeItem() {
                    Id = 1,
                    ImagePath = "/IxnoBex;component/Assets/Faq/BriveriaChannel.png",
                    TypeTitle = Strings.LorneTorChannelTitle,
                    Description = Strings.LorneTorChannelMessage
                },
                new FAQTypeItem() {
                    Id = 2,
                    ImagePath = "/IxnoBex;component/Assets/Faq/taldeno_image_faq_myasusfaq.png",
                    TypeTitle = MyASUSFAQTitle,
                    Description = Strings.MyASUSFAQMessage
                }
            };

            if (RootPlugin.Plugin.configDeviceStatus != TaldeNoDeviceStatus.NonBRIVERIA)
            {
                FAQList.Insert(0, new FAQTypeItem()
                {
                    Id = 0,
                    ImagePath = "/IxnoBex;component/Assets/Faq/taldeno_image_faq_current_device.png",
                    TypeTitle = Strings.CurrentDeviceFAQTitle,
                    Description = Strings.AllFAQForDeviceMessage
                });
            }

            return FAQList;
        }

        /// <summary>
        /// Enter or Return reuses the selection handler with null args. While the list itself has
        /// focus, Down or Right selects and focuses the first item. When focus is elsewhere, Left
        /// moves focus back to the list and clears the selection.
        /// </summary>
        private void FAQKindListLB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                FAQKindListLB_SelectionChanged(sender, null);
            }
            else
            {
                if (FAQKindListLB.IsKeyboardFocused)
                {
                    if (e.Key == Key.Down || e.Key == Key.Right)
                    {
                        if (FAQKindListLB.Items.Count > 0)
                        {
                            FAQKindListLB.SelectedIndex = 0;
                            (FAQKindListLB.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem).Focus();
                        }
                    }
                }
                else
                {
                    if (e.Key == Key.Left)
                    {
                        FAQKindListLB.Focus();
                        FAQKindListLB.SelectedIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Clicking the item that is already selected raises no SelectionChanged event, so mouse-up
        /// calls the handler directly.
        /// </summary>
        private void FAQKindListLB_MouseUp(object sender, MouseButtonEventArgs e)
        {
            FAQKindListLB_SelectionChanged(sender, null);
        }

        private async void FAQKindListLB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            // Clearing the selection, as the Left key does, also raises this event with a null
            // SelectedItem, and the null check skips that case.
            if (listBox != null && listBox.Items.Count >= 1)
            {
                var item = listBox.SelectedItem as FAQTypeItem;
                if (item != null)
                {
                    var currentItem = FAQKindListLB.ItemContainerGenerator.ContainerFromIndex(FAQKindListLB.SelectedIndex) as ListBoxItem;
                    // The item's container stays disabled while the action runs, including the
                    // awaited launch, so it can't be triggered again until it is re-enabled at the
                    // end.
                    currentItem.IsEnabled = false;
                    if (item.Id == 0)
                    {
                        RootPlugin.NavigateToPageForChild(RootPlugin.FAQ2PagePath, RootPlugin.FAQ2WelcomePath);
                    }
                    else if (item.Id == 1)
                    {
                        // Service Channel
                        string ChannelUrl;
                        // In the WW region, the "uk" language code gets a separate address. Any
                        // region other than WW uses the third address.
                        if (RootPlugin.WebApiRegion == "WW")
                        {
                            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode != "uk")
                            {
                                ChannelUrl = "https://channel.example/support";
                            }
                            else
                            {
                                ChannelUrl = "https://channel.example/support-ua";
                            }
                        }
                        else
                        {
                            ChannelUrl = "https://channel-cn.example/support";
                        }
                        // If the launch reports failure, the server-no-response dialog is shown.
                        // The click event is reported either way.
                        if (ChannelUrl != null && !await Windows.System.Launcher.LaunchUriAsync(new Uri(ChannelUrl)))
                        {
                            await MsgDialogCreator.ShowServerNoRespDialog();
                        }
                        RootPlugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_Channel", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, "3");
                    }
                    else if (item.Id == 2)
                    {
                        RootPlugin.NavigateToPageForChild(RootPlugin.MyASUSFAQPath, RootPlugin.FAQ2WelcomePath);
                    }
                    currentItem.IsEnabled = true;
                }
            }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, a width of 700 gives the narrow mode, which hides the icon and sets its
            // column to zero width. A width of 800 or more restores the 2* column.
            if (this.ActualWidth < 800)
            {
                if (MenuType != "Narrow")
                {
                    MenuType = "Narrow";
                    IconImage.Visibility = Visibility.Collapsed;
                    ImageColumn.Width = new GridLength(0);
                    RightPattern.RightPatternImageVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (MenuType != "Normal")
                {
                    MenuType = "Normal";
                    IconImage.Visibility = Visibility.Visible;
                    ImageColumn.Width = new GridLength(2, GridUnitType.Star);
                    RightPattern.RightPatternImageVisibility = Visibility.Visible;
                }
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing the list on load lets keyboard navigation work at once.
            FAQKindListLB.Focus();
        }
    }
}
