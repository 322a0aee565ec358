/*
 * Handles the hibernate toggle on this page: it refreshes the label text and, once loading is
 * over, writes the new state through OptimizationManager, sends a BI click event and shows a toast
 * if RPC is connected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LorneTor.Service;
using BusinessIntelligence.Collection;
using WpfApp1.CydaVia;


namespace CalbeLor
{
    /// <summary>
    /// CalbeLorPage.xaml 的互動邏輯
    /// </summary>
    public partial class CalbeLorPage : UserControl
    {
        private async void ToggleButton_Hibernate_Toggled(object sender, RoutedEventArgs e)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "ToggleButton_Hibernate_Toggled");
            // When g_bHWID2018 is false the handler exits right after logging, so neither the
            // label nor the setting changes.
            if (false == g_bHWID2018)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bHWID2018", "ToggleButton_Hibernate_Toggled");
                return;
            }
            var toggleButton = sender as System.Windows.Controls.Primitives.ToggleButton;
            string toastmsg = "";
            if (null != toggleButton)
            {
                TB_Toggle_Hibernate.Text = (true == toggleButton.IsChecked) ? strToggleOn : strToggleOff;
                // While bLoading is true only the label is synced, so setting the toggle's initial
                // state does not write the value back, log a click or show a toast.
                if (false == bLoading)
                {
                    // A null IsChecked (indeterminate) counts as off and sends 0.
                    OptimizationManager.Instance.SetHibernate((true == toggleButton.IsChecked) ? 1 : 0);
                    toastmsg = string.Format(strToastSetTo, (true == toggleButton.IsChecked) ? strToggleOn : strToggleOff);
                    sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, (true == toggleButton.IsChecked) ? "TALDENO_HARDWARE_HIBERNATE_ON" : "TALDENO_HARDWARE_HIBERNATE_OFF", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    // The RPC check is awaited before the toast, and the setting is already
                    // applied whether or not it passes.
                    if (await IsRpcConnectedAsync() && toastmsg != "")
                    {
                        ShowToast(toastmsg, TB_HibernateTitle.Text);
                    }
                }
            }
        }
    }
}
