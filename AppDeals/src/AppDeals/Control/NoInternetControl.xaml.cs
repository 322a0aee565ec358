/*
 * Shows a no-Internet message with a retry button. On load it sets the thread's UI culture from
 * Resource.Culture and fills in the title, message and button text. Clicking the button reruns the
 * main page's load handler, with entry and exit logged around the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AppDeals.EventLog;
using AppDeals.PageTemplate;
using AppDeals.Resources;
using System.Threading;
using System.Globalization;

namespace AppDeals.Control
{
    public sealed partial class NoInternetControl : UserControl
    {
        private const string className = nameof(NoInternetControl);

        public NoInternetControl()
        {
            InitializeComponent();
            this.Loaded += OnNoInternetControlLoad;
            this.Unloaded += OnNoInternetControlUnload;
            // Subscribed in the constructor rather than on load, so the handler is attached once
            // for the control's lifetime.
            TryAgainBtn.Click += OnTryAgainBtnClick;
        }

        private void OnNoInternetControlLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(Resource.Culture.ToString());

                titleText.Text = Resource.NoInternetTitle;
                MessageText.Text = Resource.uid_Wifi_online;
                TryAgainBtn.Content = Resource.TryAgainText;
            }
            catch (Exception) { }
        }

        private void OnNoInternetControlUnload(object sender, RoutedEventArgs e)
        { }

        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        private void OnTryAgainBtnClick(object sender, RoutedEventArgs e)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "OnTryAgainBtnClick");
            // The load handler is called directly here, not raised as an event, so null is passed
            // for both sender and arguments.
            StoreMainPage.Instance.OnStoreMainPageLoaded(null, null);
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "OnTryAgainBtnClick");
        }
    }
}
