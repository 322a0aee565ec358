/*
 * Reads the device position through the Windows Geolocator and returns latitude and longitude as
 * strings. The first failed lookup per instance shows a two-button prompt. One button opens the
 * system location privacy settings; the other only records a cancel event. Later failures return
 * null without a prompt. GetLocationMap turns any failure, including a null position, into a null
 * map.
 */
using System.Threading.Tasks;
using System;
using Windows.Devices.Geolocation;
using System.Collections.Generic;
using System.Diagnostics;
using CydaVia;
using System.Windows;
using CustomerSupport.Resources.Strings;
using System.Windows.Automation;
using BaseUI.Dialog;
using System.Globalization;

namespace CustomerSupport.MaintenanceService.Models
{
    public class LocationManager
    {
        private const string ClassName = "LocationManager";
        /// <summary>
        /// Set on the first failed lookup and never cleared, so each LocationManager shows the
        /// prompt at most once.
        /// </summary>
        bool HasShowDialog = false;


        /// <summary>
        /// Returns null whenever the lookup throws, so callers must handle a null position.
        /// </summary>
        private async Task<Windows.Devices.Geolocation.Geoposition> GetGeoposition()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, nameof(GetGeoposition));
            try
            {
                Geolocator geolocator = new Geolocator();
                Geoposition position = await geolocator.GetGeopositionAsync();

                MetroEventSource.Log.FunctionReturn(ClassName, 0, nameof(GetGeoposition));
                return position;
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, nameof(GetGeoposition));
                //set flag controll DialogAndPageShow Once

                if (HasShowDialog)
                {
                    return null;
                }
                HasShowDialog = true;
                string title = Strings.SearchingRC;
                string subTitle = Strings.ServiseLocation_LocationPermissionMsg;
                string okBtn = Strings.SetupNow;
                string cancel = Strings.PopupUpBtn_Cancel;

                CustomizedAlertDialog400 dialog = MsgDialogCreator.Create2BtnDialog(subTitle, okBtn, cancel, title);
                dialog.ClickYesBtn += new CustomizedAlertDialog400.OnYesBtnClicked(GoToPositionSeting);
                dialog.ClickNoBtn += new CustomizedAlertDialog400.OnNoBtnClicked(CanCel_Click);

                // The loading page state is switched before the dialog is shown and reset once
                // ShowDialog returns.
                CustomerSupportPlugin.Instance().EventAppLoadingPageShowForChild(2, "");
                AutomationProperties.SetName(dialog, Strings.PopoutTitle);
                dialog.ShowDialog();
                CustomerSupportPlugin.Instance().EventAppLoadingPageShowForChild(0, "");
            }
            return null;
        }

        /// <summary>
        /// Opens the Windows location privacy settings page and then records the click as an
        /// analytics event.
        /// </summary>
        public async void GoToPositionSeting(object sender, RoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings:privacy-location"));

            CustomerSupportRoot.Instance().BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT,
                "Customer_repairservice_servicelocation_accurate_set",
                BI.Event.Defines.BI_BEHAVIOR.Click,
       BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3", String.Empty, 1);
        }

        public void CanCel_Click(object sender, RoutedEventArgs e)
        {
            CustomerSupportRoot.Instance().BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT,
                "Customer_repairservice_servicelocation_accurate_cancel",
                BI.Event.Defines.BI_BEHAVIOR.Click,
                BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3", String.Empty, 1);
        }

        public async Task<Dictionary<string, string>> GetLocationMap()
        {
            try
            {
                Dictionary<string, string> map = new Dictionary<string, string>();

                // A null result makes the next lines throw, and the catch below then returns null
                // for the whole map.
                Geoposition geopsition = await GetGeoposition();

                // Corrects the issue: when system is using the Arabic numeral, cannot search nearby RC.
                var cultureInfo = new CultureInfo("en-US");
                // Fixing the culture keeps the decimal separator a dot, so a latitude of 48.5 is
                // never written as "48,5" under a comma-decimal locale.
                map.Add("Lat", Convert.ToString(geopsition.Coordinate.Point.Position.Latitude, cultureInfo));
                map.Add("Lng", Convert.ToString(geopsition.Coordinate.Point.Position.Longitude, cultureInfo));
                return map;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
