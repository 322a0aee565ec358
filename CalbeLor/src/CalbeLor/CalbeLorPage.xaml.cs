/*
 * Reloads every user-visible string on a settings page from localized resources, so the page can
 * switch language while it stays in place. loadMultiLanguage logs its entry and the current
 * culture, fills the shared toggle and toast string fields, and returns early while the UI is not
 * loaded. It then rewrites captions, descriptions, combined back-button texts and UI Automation
 * names group by group. Device-flag overrides are applied after the base text so that they win.
 * Combo boxes are refilled with their handler detached and their selection kept, and several
 * sentences are cut around a link word to fill a text, hyperlink, text triple.
 */
using Windows.Media.Capture;
using System;
using System.Text;
using System.ComponentModel;
using System.IO.Compression;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp1.CydaVia;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Foundation.Collections;
using System.Windows.Threading;
using System.Net.Sockets;
using Windows.Media.Devices;
using System.Net.NetworkInformation;
using System.Windows.Automation;
using CalbeLor.Common;
using Microsoft.Win32;
using Brushes = System.Windows.Media.Brushes;

namespace CalbeLor
{
    /// <summary>
    /// Interaction logic for CalbeLorPage.xaml
    /// </summary>
    public partial class CalbeLorPage : UserControl
    {
        /// <summary>
        /// Re-reads every localized string the page shows and pushes it into the named controls. It
        /// is not tied to one language: each call takes whatever CultureResources and the resource
        /// properties return for the current culture. All writes run on the controls directly, so
        /// the method has to run on the thread that owns them. It returns nothing; its only effects
        /// are the string fields, the control texts, the combo box items and the automation names.
        /// </summary>
        private void loadMultiLanguage()
        {
            // Entry and exit are logged with the same class name and method name, so a log reader
            // can pair the In and Out lines. The early return below logs only the skip message and
            // no Out line.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "loadMultiLanguage");
            // The current culture goes into the log before any lookup, so a string shown in the
            // wrong language can be matched to the culture that was active when it was loaded.
            MetroEventSource.Log.FunctionInner(ClassName, "lang code is " + CultureResources.CurrentCulture, "loadMultiLanguage");

            // These five fields are filled before the bUILoaded check, so they hold
            // current-language text even when the controls are not ready yet. The toast and toggle
            // text used elsewhere in the class comes from these fields rather than from the
            // controls.
            strToggleOn = CultureResources.GetString("_convert", "SwitchOn");
            strToggleOff = CultureResources.GetString("_convert", "SwitchOff");
            strToastSetTo = CultureResources.GetString("_convert", "toast_GeneralMsg");
            strBATBL = CultureResources.GetString("_convert", "toast_BatteryBLMode");
            PluginTitle = CultureResources.GetString("_convert", "uid_HwAdjustPageTitle");

            // While bUILoaded is false no control below is touched, so none of the texts, items or
            // automation names are set by this call. Only the five string fields above are
            // refreshed.
            if (!bUILoaded)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "UI not loaded, skip set component.", "loadMultiLanguage");
                return;
            }

            //Language test
            LanguageTestTitle.Text = CalbeLor.Resources._convert.uid_NewWarningBar;

            // The battery option's caption is built from the stored strBATBL text plus a bracketed
            // tag. For example, if strBATBL is "X" and the tag is "Y", the Content becomes "X
            // [Y]".
            RB_BATHEALTH_BL.Content = strBATBL + " [" + CultureResources.GetString("_convert", "uid_Recommended") + "]";

            // This line reads RB_BATHEALTH_BL.Content, which the line above has just set, so the
            // two lines must stay in this order. Content is an object, and string concatenation
            // turns it into its string form.
            TB_BATHEALTH_BL_HIDE.Text = CalbeLor.Resources._convert.uid_BatteryHealthTitle + " " + RB_BATHEALTH_BL.Content;

            // The same three lookups as at the top of the method are repeated here, so the fields
            // hold identical values after either assignment.
            strToggleOn = CultureResources.GetString("_convert", "SwitchOn");
            strToggleOff = CultureResources.GetString("_convert", "SwitchOff");
            strToastSetTo = CultureResources.GetString("_convert", "toast_GeneralMsg");

            // Every toggle's caption starts as the Off string here. This method does not read any
            // switch state, so a caption that should show On has to be set somewhere outside it.
            TB_Toggle_True2Life.Text = strToggleOff;
            TB_Toggle_SmartAntenna.Text = strToggleOff;
            TB_Toggle_DesktopLED.Text = strToggleOff;
            TB_Toggle_SmartWifi.Text = strToggleOff;
            TB_Toggle_SarWifi.Text = strToggleOff;
            TB_Toggle_IntelSensorWAL.Text = strToggleOff;
            TB_Toggle_IntelSensorWOA.Text = strToggleOff;
            TB_Toggle_RTKSPK.Text = strToggleOff;
            TB_Toggle_IGOSPK.Text = strToggleOff;
            TB_Toggle_RTKMIC.Text = strToggleOff;
            TB_Toggle_IGOMIC.Text = strToggleOff;
            TB_Toggle_OLEDProtect.Text = strToggleOff;
            TB_Toggle_OLEDPixel.Text = strToggleOff;
            TB_Toggle_OLEDBar.Text = strToggleOff;
            TB_Toggle_OLEDTrans.Text = strToggleOff;
            TB_Toggle_TouchPadFloating.Text = strToggleOff;
            TB_Toggle_TouchPadVirtual.Text = strToggleOff;

            // The handler is removed before the items are replaced. Clearing the items changes the
            // selection, and that would fire ComboBox_SelectionChanged as if the user had picked
            // something. A new delegate still removes the earlier one because delegates compare
            // equal by target and method.
            CB_SplendidPanel.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            // The index is saved before Clear, because Clear drops the selection and resets
            // SelectedIndex to -1.
            int indexPanel = CB_SplendidPanel.SelectedIndex;
            // The items are rebuilt from scratch in the new language, in the same order, so a
            // saved index still points at the same choice.
            CB_SplendidPanel.Items.Clear();
            CB_SplendidPanel.Items.Add(CultureResources.GetString("_convert", "SplendidCBPanel1"));
            CB_SplendidPanel.Items.Add(CultureResources.GetString("_convert", "SplendidCBPanel2"));
            // Restoring the saved index selects the same option in its new-language text. For
            // example, a saved 1 selects the second panel entry again. A saved -1 leaves nothing
            // selected. Because the handler is still detached, this selection raises no change
            // event.
            CB_SplendidPanel.SelectedIndex = indexPanel;
            // The handler is attached again only after the selection is restored. From here on,
            // only real user changes reach ComboBox_SelectionChanged.
            CB_SplendidPanel.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            TB_SplendidColorSpaceTitle.Text = CalbeLor.Resources._convert.uid_SPLColorSpace;
            TB_SplendidColorSpaceDesc.Text = CalbeLor.Resources._convert.uid_SPLColorSpaceDesc;
            // The color space combo box is refilled by UpdateSplendidColorSpaceComboBox after its
            // title and description are set, rather than inline like the other combo boxes in this
            // method.
            UpdateSplendidColorSpaceComboBox();

            // The same detach, save, clear, refill, restore and reattach pattern is used for the
            // lock delay choices. indexPanel is reused, so it must be read again for each combo
            // box before its Clear.
            ComboBox_WALLock.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            indexPanel = ComboBox_WALLock.SelectedIndex;
            ComboBox_WALLock.Items.Clear();
            ComboBox_WALLock.Items.Add(CultureResources.GetString("_convert", "uid_1min"));
            ComboBox_WALLock.Items.Add(CalbeLor.Resources._convert.uid_2mins);
            ComboBox_WALLock.Items.Add(CalbeLor.Resources._convert.uid_3mins);
            // A saved index of 2 selects the third entry, the uid_3mins text. The order of the Add
            // calls above therefore fixes which stored index stands for which delay.
            ComboBox_WALLock.SelectedIndex = indexPanel;
            ComboBox_WALLock.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            // The dim speed combo box keeps three entries in the order general, fast, very fast.
            // The saved index is restored against that order.
            ComboBox_WALDim.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            indexPanel = ComboBox_WALDim.SelectedIndex;
            ComboBox_WALDim.Items.Clear();
            ComboBox_WALDim.Items.Add(CultureResources.GetString("_convert", "uid_IntelSensorWALDimGeneral"));
            ComboBox_WALDim.Items.Add(CultureResources.GetString("_convert", "uid_IntelSensorWALDimFast"));
            ComboBox_WALDim.Items.Add(CultureResources.GetString("_convert", "uid_IntelSensorWALDimVeryFast"));
            ComboBox_WALDim.SelectedIndex = indexPanel;
            ComboBox_WALDim.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            
            // This lock delay combo box has its own item list, which is separate from
            // ComboBox_WALLock's list. Index 0 here is the 10-second entry, not the one-minute
            // entry.
            ComboBox_EllipticWALLock.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            indexPanel = ComboBox_EllipticWALLock.SelectedIndex;
            ComboBox_EllipticWALLock.Items.Clear();
            // The seconds entries are built by prefixing a number to the localized unit word, so
            // only the unit is translated. The third entry is a ready-made two-minute string.
            ComboBox_EllipticWALLock.Items.Add("10 "+ CalbeLor.Resources._convert.uid_Seconds);
            ComboBox_EllipticWALLock.Items.Add("30 " + CalbeLor.Resources._convert.uid_Seconds);
            ComboBox_EllipticWALLock.Items.Add(CalbeLor.Resources._convert.uid_2mins);
            ComboBox_EllipticWALLock.SelectedIndex = indexPanel;
            ComboBox_EllipticWALLock.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            // The page title goes to three places: the left pattern's field title, the heading
            // text block and, through the warning bar, a service prompt.
            LeftPattern.IconFieldTitleName = CalbeLor.Resources._convert.uid_HwAdjustPageTitle;
            TB_HwAdjustTitle.Text = CalbeLor.Resources._convert.uid_HwAdjustPageTitle;
            HWAdjust_WarningBar.WarningBarString = CalbeLor.Resources._convert.uid_ServicePrompt;

            // The tips popup gets its button caption and description from resources each time the
            // language changes, like any other control.
            QT_Tips.AcceptBtnText = CalbeLor.Resources._convert.uid_Tips_Done;
            QT_Tips.Description = CalbeLor.Resources._convert.uid_Tips_Desc;

            //Battery Health
            TB_BatteryHealthTitle.Text = CalbeLor.Resources._convert.uid_BatteryHealthTitle;
            // The base battery description and option texts are set first, so that the gaming and
            // charging overrides below can replace them.
            TB_BatteryHealthDscrp.Text = CalbeLor.Resources._convert.uid_BatteryHealthDscrp;
            RB_BATHEALTH_FC.Content = CalbeLor.Resources._convert.toast_BatteryFCMode;
            TB_BATHEALTH_FC.Text = CalbeLor.Resources._convert.uid_BatteryFCModeDscrp;
            TB_BATHEALTH_BL.Text = CalbeLor.Resources._convert.uid_BatteryBLModeDscrp;
            RB_BATHEALTH_LL.Content = CalbeLor.Resources._convert.toast_BatteryLLMode;
            TB_BATHEALTH_LL.Text = CalbeLor.Resources._convert.uid_BatteryLLModeDscrp;
            TB_Col2BatteryHealthTitle.Text = CalbeLor.Resources._convert.uid_BatteryHealthTitle;

            // When g_bGaming is set, the gaming descriptions replace the base texts written just
            // above. The main description joins two paragraphs with a blank line between them.
            if (g_bGaming)
            {
                TB_BatteryHealthDscrp.Text = CalbeLor.Resources._convert.uid_GamingBatteryHealthDesc01 + "\n\n" + CalbeLor.Resources._convert.uid_GamingBatteryHealthDesc02;
                TB_BATHEALTH_FC.Text = CalbeLor.Resources._convert.uid_GamingBatteryHealthFCDesc;
                TB_BATHEALTH_BL.Text = CalbeLor.Resources._convert.uid_GamingBatteryHealthBLDesc;
                TB_BATHEALTH_LL.Text = CalbeLor.Resources._convert.uid_GamingBatteryHealthLLDesc;
            }

            // This block runs after the gaming block. When both conditions hold, its description
            // replaces the gaming one, because it is the later write. The title and the
            // second-column title also switch to the charging title, which the automation names
            // near the end of the method then pick up.
            if (g_bHWID2018&& g_bBATV3)
            {
                TB_BatteryHealthDscrp.Text = CalbeLor.Resources._convert.uid_BATV3_Desc;
                TB_BatteryHealthTitle.Text = CalbeLor.Resources._convert.uid_BATV3_ChargingTitle;
                TB_Col2BatteryHealthTitle.Text = CalbeLor.Resources._convert.uid_BATV3_ChargingTitle;
            }

            //Fan Quitly
            TB_QFTitle.Text = CalbeLor.Resources._convert.uid_QFTitle;
            // The fan captions and descriptions are written with their base keys first, so that
            // the g_bHWID2018 block below can override individual pieces.
            TB_QFDscrp.Text = CalbeLor.Resources._convert.uid_QFDscrp;
            TB_Col2QFTitle.Text = CalbeLor.Resources._convert.uid_QFTitle;
            RB_QF_TURBO.Content = CalbeLor.Resources._convert.uid_QFTurbo;
            TB_QF_TURBO.Text = CalbeLor.Resources._convert.uid_QFTurboModeDesc;
            TB_QF_TURBO_WARN.Text = CalbeLor.Resources._convert.uid_QFTurboWarn;
            RB_QF_OFF.Content = CalbeLor.Resources._convert.uid_QFOff;
            TB_QF_OFF.Text = CalbeLor.Resources._convert.uid_QFOffModeDscrp;
            RB_QF_ON.Content = CalbeLor.Resources._convert.uid_QFOn;
            TB_QF_ON.Text = CalbeLor.Resources._convert.uid_QFOnModeDscrp;
            TB_QFWarning.Text = CalbeLor.Resources._convert.uid_FanTablet;
            TB_QF_FnF_Desc.Text = CalbeLor.Resources._convert.uid_Fan_FnFNote;

            //Add HWID2018 item
            if (g_bHWID2018)
            {
                // On g_bMiniPC devices, only the On option's caption is replaced; its description
                // keeps the base text.
                if (g_bMiniPC)
                {
                    RB_QF_ON.Content = CalbeLor.Resources._convert.uid_FanQuiet;
                }

                // With g_bAIPT, the titles, descriptions and captions all switch to the
                // alternative key set. RB_QF_ON.Content keeps whichever text was set before this
                // block.
                if (g_bAIPT)
                {
                    TB_QF_TURBO.Text = CalbeLor.Resources._convert.QFTurboDesc_AIPT;
                    RB_QF_OFF.Content = CalbeLor.Resources._convert.QFOff_AIPT;
                    TB_QF_OFF.Text = CalbeLor.Resources._convert.QFOffDesc_AIPT;
                    TB_QF_ON.Text = CalbeLor.Resources._convert.QFOnDesc_AIPT;

                    TB_QFTitle.Text = CalbeLor.Resources._convert.QFTitle_AIPT;
                    TB_QFDscrp.Text = CalbeLor.Resources._convert.QFDesc_AIPT;
                    TB_Col2QFTitle.Text = CalbeLor.Resources._convert.QFTitle_AIPT;

                    // Each combined text is the alternative title, a space, and an option label.
                    TB_QF_TURBO_HIDE.Text = CalbeLor.Resources._convert.QFTitle_AIPT + " " + CalbeLor.Resources._convert.uid_QFTurbo;
                    TB_QF_OFF_HIDE.Text = CalbeLor.Resources._convert.QFTitle_AIPT + " " + CalbeLor.Resources._convert.QFOff_AIPT;
                    TB_QF_ON_HIDE.Text = CalbeLor.Resources._convert.QFTitle_AIPT + " " + CalbeLor.Resources._convert.uid_QFOn;
                }

                // g_bLastFanWarning holds a resource key, not display text. Looking it up again
                // here translates the last shown warning into the new language. An empty key
                // leaves the base uid_FanTablet text in place.
                if (g_bLastFanWarning != "")
                {
                    TB_QFWarning.Text = CultureResources.GetString("_convert", g_bLastFanWarning);
                }

                // The turbo warning follows the same rule: the stored key is looked up again, and
                // an empty string keeps the uid_QFTurboWarn text set above.
                if (g_bLastFanTurboWarning != "")
                {
                    TB_QF_TURBO_WARN.Text = CultureResources.GetString("_convert", g_bLastFanTurboWarning);
                }

                // When g_bLastFanTurbo is not empty, the stored key replaces the turbo radio
                // button's caption with its current-language text.
                if (g_bLastFanTurbo != "") 
                {
                    RB_QF_TURBO.Content = CultureResources.GetString("_convert", g_bLastFanTurbo);
                }
            }

            //Splendid
            TB_SplendidTitle.Text = CalbeLor.Resources._convert.Splendid;
            // The color mode group is filled the same way as the others: title, description,
            // second-column title, then a caption and description for each radio button.
            TB_SplendidDscrpa.Text = CalbeLor.Resources._convert.uid_SplendidDscrp;
            TB_Col2SplendidTitle.Text = CalbeLor.Resources._convert.Splendid;
            RB_SPLENDID_NORMAL.Content = CalbeLor.Resources._convert.SplendidNormal;
            TB_SPLENDID_NORMAL.Text = CalbeLor.Resources._convert.uid_SplendidNormalModeDscrpa;
            RB_SPLENDID_VIVID.Content = CalbeLor.Resources._convert.SplendidVivid;
            TB_SPLENDID_VIVID.Text = CalbeLor.Resources._convert.uid_SplendidVividModeDscrp;
            RB_SPLENDID_MANUAL.Content = CalbeLor.Resources._convert.SplendidManual;
            TB_SPLENDID_MANUAL.Text = CalbeLor.Resources._convert.uid_SplendidManualModeDesc;
            RB_SPLENDID_EYECARE.Content = CalbeLor.Resources._convert.SplendidEyecare;
            TB_SPLENDID_EYECARE.Text = CalbeLor.Resources._convert.uid_SplendidEyecareModeDesc;

            // The color warning keeps whatever text it had unless a key is stored in
            // g_bLastSplendidWarning. If one is stored, that key is looked up again in the current
            // language.
            if (g_bLastSplendidWarning != "")
            {
                TB_SplendidWarning.Text = CultureResources.GetString("_convert", g_bLastSplendidWarning);
            }

            //True2Life
            TB_Tru2LifeTitle.Text = CalbeLor.Resources._convert.Tru2LifeTitle;
            TB_Tru2LifeDscrp.Text = CalbeLor.Resources._convert.uid_Tru2LifeDscrp;
            TB_Col2Tru2LifeTitle.Text = CalbeLor.Resources._convert.Tru2LifeTitle;

            //Key - Media
            TB_ATKTitle.Text = CalbeLor.Resources._convert.uid_ATKTitle;
            TB_ATKDscrpa.Text = CalbeLor.Resources._convert.uid_ATKDscrp;
            TB_Col2ATKTitle.Text = CalbeLor.Resources._convert.uid_ATKTitle;
            RB_ATK_MEDIA.Content = CalbeLor.Resources._convert.uid_ATKMedia;
            TB_ATK_MEDIA.Text = CalbeLor.Resources._convert.uid_ATKMediaModeDscrp;
            RB_ATK_FN.Content = CalbeLor.Resources._convert.uid_ATKFN;
            TB_ATK_FN.Text = CalbeLor.Resources._convert.uid_ATKFNModeDscrp;

            //SmartAntenna
            TB_SmartAntennaTitle.Text = CalbeLor.Resources._convert.uid_SmartAntennaTitle;
            TB_SmartAntennaDscrp.Text = CalbeLor.Resources._convert.uid_SmartAntennaDesc;
            TB_Col2SmartAntennaTitle.Text = CalbeLor.Resources._convert.uid_SmartAntennaTitle;

            //DesktopLED
            TB_DesktopLEDTitle.Text = CalbeLor.Resources._convert.uid_DesktopLEDTitle;
            TB_DesktopLEDDscrp.Text = CalbeLor.Resources._convert.uid_DesktopLEDDesc;
            TB_Col2DesktopLEDTitle.Text = CalbeLor.Resources._convert.uid_DesktopLEDTitle;

            //SmartWifi
            TB_SmartWifiTitle.Text = CalbeLor.Resources._convert.uid_SmartWifiTitle;
            TB_SmartWifiDscrp.Text = CalbeLor.Resources._convert.uid_SmartWifiDesc;
            // This group sets a warning text block in addition to the usual title, description and
            // second-column title.
            TB_SmartWifiWarning.Text = CalbeLor.Resources._convert.uid_SmartWifiWarning;
            TB_Col2SmartWifiTitle.Text = CalbeLor.Resources._convert.uid_SmartWifiTitle;

            //SarWifi
            TB_SarWifiTitle.Text = CalbeLor.Resources._convert.uid_SarWifiTitle;
            TB_SarWifiDscrp.Text = CalbeLor.Resources._convert.uid_SarWifiDesc;
            TB_Col2SarWifiTitle.Text = CalbeLor.Resources._convert.uid_SarWifiTitle;

            //IntelSensor
            TB_IntelSensorTitle.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle;
            TB_IntelSensorDscrp.Text = CalbeLor.Resources._convert.uid_IntelSensorDesc;
            TB_Col2IntelSensorTitle.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle;
            TB_IntelSensorWAL.Text = CalbeLor.Resources._convert.uid_IntelSensorWAL;
            TB_IntelSensorWALDesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWALDesc;
            TB_IntelSensorWAL_Dim.Text = CalbeLor.Resources._convert.uid_IntelSensorWAL_Dim;
            TB_IntelSensorWAL_DimDesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWAL_DimDesc;
            TB_IntelSensorWAL_Lock.Text = CalbeLor.Resources._convert.uid_IntelSensorWAL_Lock;
            TB_IntelSensorWAL_LockDesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWAL_LockDesc;
            TB_IntelSensorWOA.Text = CalbeLor.Resources._convert.uid_IntelSensorWOA;
            TB_IntelSensorWOADesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWOADesc;

            //RTK Mic
            TB_RTKMICTitle.Text = CalbeLor.Resources._convert.uid_IGOMICTitle;
            TB_RTKMICDscrp.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Desc;
            TB_Col2RTKMICTitle.Text = CalbeLor.Resources._convert.uid_IGOMICTitle;
            RB_RTKMIC_OFF.Content = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_RTKMIC_OFF.Text = CalbeLor.Resources._convert.uid_RTKMIC_OFF_Dscrp;
            RB_RTKMIC_BRIVERIA.Content = CalbeLor.Resources._convert.uid_RTKMIC_BRIVERIA;
            TB_RTKMIC_BRIVERIA.Text = CalbeLor.Resources._convert.uid_RTKMIC_BRIVERIA_Dscrp;
            RB_RTKMIC_SINGLE.Content = CalbeLor.Resources._convert.uid_RTKMIC_SINGLE;
            TB_RTKMIC_SINGLE.Text = CalbeLor.Resources._convert.uid_RTKMIC_SINGLE_Dscrp;
            RB_RTKMIC_MULTI.Content = CalbeLor.Resources._convert.uid_RTKMIC_MULTI;
            TB_RTKMIC_MULTI.Text = CalbeLor.Resources._convert.uid_RTKMIC_MULTI_Dscrp;
            TB_RTKMIC_WARN1.Text = CalbeLor.Resources._convert.uid_RTKMIC_WARN1;
            TB_RTKMIC_WARN2.Text = CalbeLor.Resources._convert.uid_RTKMIC_WARN2;

            //RTK SPK
            TB_RTKSPKTitle.Text = CalbeLor.Resources._convert.uid_IGOSPKTitle;
            TB_RTKSPKDscrp.Text = CalbeLor.Resources._convert.uid_RTKSPKDesc;
            TB_Col2RTKSPKTitle.Text = CalbeLor.Resources._convert.uid_IGOSPKTitle;
            TB_RTKSPK_WARN1.Text = CalbeLor.Resources._convert.uid_RTKMIC_WARN1;

            //Focus Mode
            TB_FocusTitle.Text = CalbeLor.Resources._convert.uid_FocusTitle;
            TB_FocusDscrp.Text = CalbeLor.Resources._convert.uid_FocusDscrp;
            TB_Col2FocusTitle.Text = CalbeLor.Resources._convert.uid_FocusTitle;

            // The Off caption here reuses the uid_RTKMIC_OFF key, as the other groups' Off options
            // do. Changing that one resource string changes every one of them.
            RB_Focus_OFF.Content = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_Focus_OFF.Text = CalbeLor.Resources._convert.uid_FocusOFF_Desc;
            RB_Focus_Product.Content = CalbeLor.Resources._convert.uid_FocusProduct;
            TB_Focus_Product.Text = CalbeLor.Resources._convert.uid_FocusProduct_Desc;

            RB_Focus_Stream.Content = CalbeLor.Resources._convert.uid_FocusStream;
            TB_Focus_Stream.Text = CalbeLor.Resources._convert.uid_FocusStream_Desc;
            RB_Focus_Game.Content = CalbeLor.Resources._convert.uid_FocusGame;
            TB_Focus_Game.Text = CalbeLor.Resources._convert.uid_FocusGame_Desc;
            RB_Focus_Link.Content = CalbeLor.Resources._convert.uid_FocusLink;
            TB_Focus_Link.Text = CalbeLor.Resources._convert.uid_FocusLink_Desc;

            //Noise Cancellation
            TB_IGOMICTitle.Text = CalbeLor.Resources._convert.uid_IGOMICTitle;
            TB_IGOMICDscrp.Text = CalbeLor.Resources._convert.uid_IGOMICNewDesc;
            TB_IGOMIC_CB.Text = CalbeLor.Resources._convert.uid_IGOMIC_CB;
            TB_Col2IGOMICTitle.Text = CalbeLor.Resources._convert.uid_IGOMICTitle;
            RB_IGOMIC_OFF.Content = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_IGOMIC_OFF.Text = CalbeLor.Resources._convert.uid_IGOMICNew_OffDesc;
            RB_IGOMIC_SINGLE.Content = CalbeLor.Resources._convert.uid_IGOMICNew_AC_Title;
            TB_IGOMIC_SINGLE.Text = CalbeLor.Resources._convert.uid_IGOMICNew_AC_Desc;
            RB_IGOMIC_MULTI.Content = CalbeLor.Resources._convert.uid_IGOMICNew_ABCD_Title;
            TB_IGOMIC_MULTI.Text = CalbeLor.Resources._convert.uid_IGOMICNew_ABCD_Desc;

            // The second set of noise options has seven radio buttons. Its Off, AC and ABCD
            // entries share keys with the first set, while the other entries have keys of their
            // own.
            RB_IGOMIC3_OFF.Content = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_IGOMIC3_OFF.Text = CalbeLor.Resources._convert.uid_IGOMICNew_OffDesc;
            RB_IGOMIC3_A.Content = CalbeLor.Resources._convert.uid_IGOMICNew_A_Title;
            TB_IGOMIC3_A.Text = CalbeLor.Resources._convert.uid_IGOMICNew_A_Desc;
            RB_IGOMIC3_ANarrow.Content = CalbeLor.Resources._convert.uid_IGOMICNew_ANarrow_Title;
            TB_IGOMIC3_ANarrow.Text = CalbeLor.Resources._convert.uid_IGOMICNew_ANarrow_Desc;
            RB_IGOMIC3_AC.Content = CalbeLor.Resources._convert.uid_IGOMICNew_AC_Title;
            TB_IGOMIC3_AC.Text = CalbeLor.Resources._convert.uid_IGOMICNew_AC_Desc;
            RB_IGOMIC3_ABCD.Content = CalbeLor.Resources._convert.uid_IGOMICNew_ABCD_Title;
            TB_IGOMIC3_ABCD.Text = CalbeLor.Resources._convert.uid_IGOMICNew_ABCD_Desc;
            RB_IGOMIC3_AB.Content = CalbeLor.Resources._convert.uid_IGOMICNew_AB_Title;
            TB_IGOMIC3_AB.Text = CalbeLor.Resources._convert.uid_IGOMICNew_AB_Desc;
            RB_IGOMIC3_AD.Content = CalbeLor.Resources._convert.uid_IGOMICNew_AD_Title;
            TB_IGOMIC3_AD.Text = CalbeLor.Resources._convert.uid_IGOMICNew_AD_Desc;
            TB_IGOMICWarning.Text = CalbeLor.Resources._convert.uid_IGOMICNew_Warn;

            // Each radio button gets an automation name made of the group title, a space and its
            // caption. A screen reader then announces the group along with the option. These lines
            // read TB_IGOMICTitle.Text, so they must stay after the line that sets it.
            AutomationProperties.SetName(RB_IGOMIC3_OFF, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_OFF.Content);
            AutomationProperties.SetName(RB_IGOMIC3_A, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_A.Content);
            AutomationProperties.SetName(RB_IGOMIC3_ANarrow, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_ANarrow.Content);
            AutomationProperties.SetName(RB_IGOMIC3_AC, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_AC.Content);
            AutomationProperties.SetName(RB_IGOMIC3_ABCD, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_ABCD.Content);
            AutomationProperties.SetName(RB_IGOMIC3_AB, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_AB.Content);
            AutomationProperties.SetName(RB_IGOMIC3_AD, TB_IGOMICTitle.Text + " " + RB_IGOMIC3_AD.Content);

            //IGOSPK
            TB_IGOSPKTitle.Text = CalbeLor.Resources._convert.uid_IGOSPKNewTitle;
            TB_IGOSPKDscrp.Text = CalbeLor.Resources._convert.uid_IGOSPKNewDesc;
            TB_IGOSPK_CB.Text = CalbeLor.Resources._convert.uid_IGOSPK_CB;
            TB_Col2IGOSPKTitle.Text = CalbeLor.Resources._convert.uid_IGOSPKNewTitle;
            // These two labels belong to another group's sections, but they take the same keys as
            // the labels set just above.
            TB_RTKMIC_CB.Text = CalbeLor.Resources._convert.uid_IGOMIC_CB;
            TB_RTKSPK_CB.Text = CalbeLor.Resources._convert.uid_IGOSPK_CB;

            //OLEDProtect (OLEDCare)
            TB_OLEDProtectTitle.Text = CalbeLor.Resources._convert.uid_OLEDProtectTitle;
            TB_OLEDProtectDesc.Text = CalbeLor.Resources._convert.uid_OLEDProtectDesc;
            TB_Col2OLEDProtectTitle.Text = CalbeLor.Resources._convert.uid_OLEDProtectTitle;
            TB_OLEDProtectWarning.Text = CalbeLor.Resources._convert.uid_OLEDProtectWarning;
            TB_OLEDProtectWarning1.Text = CalbeLor.Resources._convert.uid_OLEDProtectWarning;
            TB_OLEDScr.Text = CalbeLor.Resources._convert.uid_OLEDScr;
            TB_OLEDScrDesc.Text = CalbeLor.Resources._convert.uid_OLEDScrDesc;
            TB_OLEDScrWarning.Text = CalbeLor.Resources._convert.uid_OLEDScrWarn;
            TB_OLEDPixel.Text = CalbeLor.Resources._convert.uid_OLEDShifter;
            TB_OLEDPixelDesc.Text = CalbeLor.Resources._convert.uid_OLEDShifterNewDesc;
            TB_OLEDBar.Text = CalbeLor.Resources._convert.uid_OLEDBar;
            TB_OLEDBarDesc.Text = CalbeLor.Resources._convert.uid_OLEDBarDesc;
            TB_OLEDTrans.Text = CalbeLor.Resources._convert.uid_OLEDTrans;
            TB_OLEDTransDesc.Text = CalbeLor.Resources._convert.uid_OLEDTransDesc;
            TB_OLEDPixelWarn.Text = CalbeLor.Resources._convert.uid_OLEDShifterWarn;

            //TouchPad
            TB_TouchPadTitle.Text = CalbeLor.Resources._convert.uid_TouchPadTitle;
            TB_TouchPadDesc.Text = CalbeLor.Resources._convert.uid_TouchPadDesc;
            TB_Col2TouchPadTitle.Text = CalbeLor.Resources._convert.uid_TouchPadTitle;
            TB_TouchPadFloatingTitle.Text = CalbeLor.Resources._convert.uid_TouchPadFloatingTitle;
            TB_TouchPadFloatingDesc.Text = CalbeLor.Resources._convert.uid_TouchPadFloatingDesc;
            TB_TouchPadVirtualTitle.Text = CalbeLor.Resources._convert.uid_TouchPadVirtualTitle;
            TB_TouchPadVirtualDesc.Text = CalbeLor.Resources._convert.uid_TouchPadVirtualDesc;

            //For back button - col 2
            TB_BATHEALTH_FC_HIDE.Text = CalbeLor.Resources._convert.uid_BatteryHealthTitle + " " + CalbeLor.Resources._convert.toast_BatteryFCMode;
            // Each combined text is a group title, a space and an option label. For example, title
            // "T" and option "O" give "T O". They are built from the resource properties directly,
            // not from the controls' current text.
            TB_BATHEALTH_LL_HIDE.Text = CalbeLor.Resources._convert.uid_BatteryHealthTitle + " " + CalbeLor.Resources._convert.toast_BatteryLLMode;
            TB_QF_TURBO_HIDE.Text = CalbeLor.Resources._convert.uid_QFTitle + " " + CalbeLor.Resources._convert.uid_QFTurbo;
            TB_QF_OFF_HIDE.Text = CalbeLor.Resources._convert.uid_QFTitle + " " + CalbeLor.Resources._convert.uid_QFOff;
            TB_QF_ON_HIDE.Text = CalbeLor.Resources._convert.uid_QFTitle + " " + CalbeLor.Resources._convert.uid_QFOn;
            TB_RTKMIC_OFF_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_RTKMIC_BRIVERIA_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_BRIVERIA;
            TB_RTKMIC_SINGLE_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_SINGLE;
            TB_RTKMIC_MULTI_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_MULTI;
            TB_IGOMIC_OFF_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_IGOMIC_SINGLE_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_SINGLE;
            TB_IGOMIC_MULTI_HIDE.Text = CalbeLor.Resources._convert.uid_IGOMICTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_MULTI;

            // The four color mode entries all start with the shared Splendid title, so only the
            // option word changes between them.
            TB_SPLENDID_NORMAL_HIDE.Text = CalbeLor.Resources._convert.Splendid + " " + CalbeLor.Resources._convert.SplendidNormal;
            TB_SPLENDID_VIVID_HIDE.Text = CalbeLor.Resources._convert.Splendid + " " + CalbeLor.Resources._convert.SplendidVivid;
            TB_SPLENDID_MANUAL_HIDE.Text = CalbeLor.Resources._convert.Splendid + " " + CalbeLor.Resources._convert.SplendidManual;
            TB_SPLENDID_EYECARE_HIDE.Text = CalbeLor.Resources._convert.Splendid + " " + CalbeLor.Resources._convert.SplendidEyecare;

            // The Off entry for this group reuses the same Off key as the microphone groups.
            TB_Focus_OFF_HIDE.Text = CalbeLor.Resources._convert.uid_FocusTitle + " " + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_Focus_Product_HIDE.Text = CalbeLor.Resources._convert.uid_FocusTitle + " " + CalbeLor.Resources._convert.uid_FocusProduct;
            TB_Focus_Stream_HIDE.Text = CalbeLor.Resources._convert.uid_FocusTitle + " " + CalbeLor.Resources._convert.uid_FocusStream;
            TB_Focus_Game_HIDE.Text = CalbeLor.Resources._convert.uid_FocusTitle + " " + CalbeLor.Resources._convert.uid_FocusGame;
            TB_Focus_Link_HIDE.Text = CalbeLor.Resources._convert.uid_FocusTitle + " " + CalbeLor.Resources._convert.uid_FocusLink;

            TB_ATK_MEDIA_HIDE.Text = CalbeLor.Resources._convert.uid_ATKTitle + " " + CalbeLor.Resources._convert.uid_ATKMedia;
            TB_ATK_FN_HIDE.Text = CalbeLor.Resources._convert.uid_ATKTitle + " " + CalbeLor.Resources._convert.uid_ATKFN;

            TB_IntelSensorWAL_HIDE.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle + " " + CalbeLor.Resources._convert.uid_IntelSensorWAL;
            // These entries join three parts, for example "Title WAL Dim", so the dim and lock
            // settings name both their parent feature and themselves.
            TB_IntelSensorWAL_Dim_HIDE.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle + " " + CalbeLor.Resources._convert.uid_IntelSensorWAL + " " + CalbeLor.Resources._convert.uid_IntelSensorWAL_Dim;
            TB_IntelSensorWAL_Lock_HIDE.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle + " " + CalbeLor.Resources._convert.uid_IntelSensorWAL + " " + CalbeLor.Resources._convert.uid_IntelSensorWAL_Lock;
            TB_IntelSensorWOA_HIDE.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle + " " + CalbeLor.Resources._convert.uid_IntelSensorWOA;

            // Each OLED care entry is the care title followed by the name of one sub-feature.
            TB_OLEDScr_HIDE.Text = CalbeLor.Resources._convert.uid_OLEDProtectTitle + " " + CalbeLor.Resources._convert.uid_OLEDScr;
            TB_OLEDPixel_HIDE.Text = CalbeLor.Resources._convert.uid_OLEDProtectTitle + " " + CalbeLor.Resources._convert.uid_OLEDShifter;
            TB_OLEDBar_HIDE.Text = CalbeLor.Resources._convert.uid_OLEDProtectTitle + " " + CalbeLor.Resources._convert.uid_OLEDBar;
            TB_OLEDTrans_HIDE.Text = CalbeLor.Resources._convert.uid_OLEDProtectTitle + " " + CalbeLor.Resources._convert.uid_OLEDTrans;

            //Left panel button content
            BtnArmouryCrate.Content = CalbeLor.Resources._convert.uid_ArmouryCrate;
            // The left-panel buttons and the section headers in the content area read the same six
            // group keys, so a button and its section always show the same name.
            BtnPowerGroup.Content = CalbeLor.Resources._convert.uid_groupPower;
            BtnAudioGroup.Content = CalbeLor.Resources._convert.uid_groupAudio;
            BtnConnectGroup.Content = CalbeLor.Resources._convert.uid_groupConnect;
            BtnInputGroup.Content = CalbeLor.Resources._convert.uid_groupInput;
            BtnPrivacyGroup.Content = CalbeLor.Resources._convert.uid_groupPrivacy;
            BtnIndicatorGroup.Content = CalbeLor.Resources._convert.uid_groupIndicator;
            TB_PowerAndPreformance.Text = CalbeLor.Resources._convert.uid_groupPower;
            TB_AudioAndVisual.Text = CalbeLor.Resources._convert.uid_groupAudio;
            TB_Connectivity.Text = CalbeLor.Resources._convert.uid_groupConnect;
            TB_Input.Text = CalbeLor.Resources._convert.uid_groupInput;
            TB_PrivacyAndSecurity.Text = CalbeLor.Resources._convert.uid_groupPrivacy;
            TB_Indicator.Text = CalbeLor.Resources._convert.uid_groupIndicator;

            //DTQF
            TB_DTQFTitle.Text = CalbeLor.Resources._convert.uid_QFTitle;
            // The desktop fan group reuses the laptop fan's title, description and turbo and off
            // texts. Only the full-speed option has keys of its own.
            TB_DTQFDscrp.Text = CalbeLor.Resources._convert.uid_QFDscrp;
            TB_Col2DTQFTitle.Text = CalbeLor.Resources._convert.uid_QFTitle;
            RB_DTQF_TURBO.Content = CalbeLor.Resources._convert.uid_QFTurbo;
            TB_DTQF_TURBO.Text = CalbeLor.Resources._convert.uid_QFTurboModeDesc;
            RB_DTQF_OFF.Content = CalbeLor.Resources._convert.uid_QFOff;
            TB_DTQF_OFF.Text = CalbeLor.Resources._convert.uid_QFOffModeDscrp;
            RB_DTQF_FULL.Content = CalbeLor.Resources._convert.uid_DTQFFull;
            TB_DTQF_FULL.Text = CalbeLor.Resources._convert.uid_DTQFFullModeDesc;

            //For back button - col 2
            TB_DTQF_TURBO_HIDE.Text = CalbeLor.Resources._convert.uid_QFTitle + " " + CalbeLor.Resources._convert.uid_QFTurbo;
            TB_DTQF_OFF_HIDE.Text = CalbeLor.Resources._convert.uid_QFTitle + " " + CalbeLor.Resources._convert.uid_QFOff;
            TB_DTQF_FULL_HIDE.Text = CalbeLor.Resources._convert.uid_QFTitle + " " + CalbeLor.Resources._convert.uid_DTQFFull;


            // Both general tab headers use the same key as the general dim speed entry in the
            // combo box above.
            TabExclusive.Header = CalbeLor.Resources._convert.uid_Exclusive;
            TabGeneral.Header = CalbeLor.Resources._convert.uid_IntelSensorWALDimGeneral;
            TabGeneralOne.Header = CalbeLor.Resources._convert.uid_IntelSensorWALDimGeneral;

            //Game Reflex title
            TB_RATETitle.Text = CalbeLor.Resources._convert.uid_RateTitle;
            // This group follows the usual pattern, and it has an extra warning text block that is
            // set at the end.
            TB_RATEDesc.Text = CalbeLor.Resources._convert.uid_RateDesc;
            TB_Col2RATETitle.Text = CalbeLor.Resources._convert.uid_RateTitle;
            RB_RATE_FIX.Content = CalbeLor.Resources._convert.uid_RateFix;
            TB_RATE_FIX.Text = CalbeLor.Resources._convert.uid_RateFixDesc;
            RB_RATE_AUTO.Content = CalbeLor.Resources._convert.uid_RateAuto;
            TB_RATE_AUTO.Text = CalbeLor.Resources._convert.uid_RateAutoDesc;
            // The combined texts for the two rate options join the rate title and the option
            // caption with a space.
            TB_RATE_FIX_HIDE.Text = CalbeLor.Resources._convert.uid_RateTitle + " " + CalbeLor.Resources._convert.uid_RateFix;
            TB_RATE_AUTO_HIDE.Text = CalbeLor.Resources._convert.uid_RateTitle + " " + CalbeLor.Resources._convert.uid_RateAuto;
            TB_RATE_WARN.Text = CalbeLor.Resources._convert.uid_RateWarn;

            //CamExt
            TB_CamExtTitle.Text = CalbeLor.Resources._convert.uid_CamExtTitle;
            // The camera group's description, warning and Off description reuse shared keys. Its
            // five effect options each have their own caption and description.
            TB_CamExtDesc.Text = CalbeLor.Resources._convert.uid_CamExtDesc;
            TB_CamExt_WARN.Text = CalbeLor.Resources._convert.uid_CamExtWarn;
            TB_Col2CamExtTitle.Text = CalbeLor.Resources._convert.uid_CamExtTitle;
            RB_CamExt_Off.Content = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
            TB_CamExt_Off.Text = CalbeLor.Resources._convert.uid_RTKMIC_OFF_Dscrp;
            RB_CamExt_Blur.Content = CalbeLor.Resources._convert.uid_CamExtBlur;
            TB_CamExt_Blur.Text = CalbeLor.Resources._convert.uid_CamExtBlurDesc;
            RB_CamExt_Light.Content = CalbeLor.Resources._convert.uid_CamExtLight;
            TB_CamExt_Light.Text = CalbeLor.Resources._convert.uid_CamExtLightDesc;
            RB_CamExt_Eye.Content = CalbeLor.Resources._convert.uid_CamExtEye;
            TB_CamExt_Eye.Text = CalbeLor.Resources._convert.uid_CamExtEyeDesc;
            RB_CamExt_Motion.Content = CalbeLor.Resources._convert.uid_CamExtMotion;
            TB_CamExt_Motion.Text = CalbeLor.Resources._convert.uid_CamExtMotionDesc;
            RB_CamExt_Beauty.Content = CalbeLor.Resources._convert.uid_CamExtBeauty;
            TB_CamExt_Beauty.Text = CalbeLor.Resources._convert.uid_CamExtBeautyDesc;

            // Automation names prefix the camera title to each caption. They use the resource
            // property rather than TB_CamExtTitle.Text, which gives the same string here.
            AutomationProperties.SetName(RB_CamExt_Off, CalbeLor.Resources._convert.uid_CamExtTitle + " " + RB_CamExt_Off.Content);
            AutomationProperties.SetName(RB_CamExt_Blur, CalbeLor.Resources._convert.uid_CamExtTitle + " " + RB_CamExt_Blur.Content);
            AutomationProperties.SetName(RB_CamExt_Light, CalbeLor.Resources._convert.uid_CamExtTitle + " " + RB_CamExt_Light.Content);
            AutomationProperties.SetName(RB_CamExt_Eye, CalbeLor.Resources._convert.uid_CamExtTitle + " " + RB_CamExt_Eye.Content);
            AutomationProperties.SetName(RB_CamExt_Motion, CalbeLor.Resources._convert.uid_CamExtTitle + " " + RB_CamExt_Motion.Content);
            AutomationProperties.SetName(RB_CamExt_Beauty, CalbeLor.Resources._convert.uid_CamExtTitle + " " + RB_CamExt_Beauty.Content);

            // The privacy sentence is cut at the link word with StringSplitOptions.None. For
            // example, "Read the X first" split on "X" gives "Read the " and " first". Empty
            // pieces are kept, so a link word at either end still gives two pieces.
            string[] WarningText = CalbeLor.Resources._convert.uid_CamExt_Privacy.Split(new string[] { CalbeLor.Resources._convert.uid_CamExt_PrivacyTaldeNo }, StringSplitOptions.None);
            // Exactly two pieces means the link word appears once. If it is missing (one piece) or
            // appears more than once (three or more pieces), all three links below keep their
            // previous text.
            if (WarningText.Length == 2)
            {
                // The text before the link goes in the first block, the link word itself becomes
                // the hyperlink's content, and the text after it goes in the last block.
                TB_CamExt_WarnLink_Inner1.Text = WarningText[0];
                HLB_CamExt_WarnLink_Inner2.Content = CalbeLor.Resources._convert.uid_CamExt_PrivacyTaldeNo;
                TB_CamExt_WarnLink_Inner3.Text = WarningText[1];

                // The automation name joins the three parts with no separator, so it reads as the
                // whole original sentence, not as three fragments.
                AutomationProperties.SetName(TB_CamExt_WarnLink, TB_CamExt_WarnLink_Inner1.Text + HLB_CamExt_WarnLink_Inner2.Content + TB_CamExt_WarnLink_Inner3.Text);

                // The same split pieces are reused for the audio feature's privacy link, so both
                // links always show identical wording.
                TB_DOLBYSPK_AIAUDIO_WarnLink_Inner1.Text = WarningText[0];
                HLB_DOLBYSPK_AIAUDIO_WarnLink_Inner2.Content = CalbeLor.Resources._convert.uid_CamExt_PrivacyTaldeNo;
                TB_DOLBYSPK_AIAUDIO_WarnLink_Inner3.Text = WarningText[1];

                AutomationProperties.SetName(TB_DOLBYSPK_AIAUDIO_WarnLink, TB_DOLBYSPK_AIAUDIO_WarnLink_Inner1.Text + HLB_DOLBYSPK_AIAUDIO_WarnLink_Inner2.Content + TB_DOLBYSPK_AIAUDIO_WarnLink_Inner3.Text);

                // The presence dim warning gets the third copy of the same link sentence, with its
                // own automation name built the same way.
                TB_PresenceDetectionDim_WarnLink_Inner1.Text = WarningText[0];
                HLB_PresenceDetectionDim_WarnLink_Inner2.Content = CalbeLor.Resources._convert.uid_CamExt_PrivacyTaldeNo;
                TB_PresenceDetectionDim_WarnLink_Inner3.Text = WarningText[1];

                AutomationProperties.SetName(TB_PresenceDetectionDim_WarnLink, TB_PresenceDetectionDim_WarnLink_Inner1.Text + HLB_PresenceDetectionDim_WarnLink_Inner2.Content + TB_PresenceDetectionDim_WarnLink_Inner3.Text);
            }
            //Numpad
            TB_NumPadTitle.Text = CalbeLor.Resources._convert.uid_NumPadTitle;
            // The numeric pad toggle caption uses the uid_NumPadLock text, not strToggleOff,
            // unlike most toggles on the page.
            TB_NumPadDesc.Text = CalbeLor.Resources._convert.uid_NumPadDesc;
            TB_Col2NumPadTitle.Text = CalbeLor.Resources._convert.uid_NumPadTitle;
            TB_Toggle_NumPad.Text = CalbeLor.Resources._convert.uid_NumPadLock;

            //Target
            TB_TargetTitle.Text = CalbeLor.Resources._convert.uid_TargetTitle;
            TB_TargetDesc.Text = CalbeLor.Resources._convert.uid_TargetDesc;
            TB_Col2TargetTitle.Text = CalbeLor.Resources._convert.uid_TargetTitle;
            // The target toggle goes back to the shared Off string.
            TB_Toggle_Target.Text = strToggleOff;

            // The three sensor toggles of this group start with the Off caption. Their titles and
            // descriptions below mix presence keys with the other sensor group's keys.
            TB_Toggle_IntelCVFSensorWAL.Text = strToggleOff;
            TB_Toggle_IntelCVFSensorWOA.Text = strToggleOff;
            TB_Toggle_IntelCVFSensorLooker.Text = strToggleOff;

            // The title and description come from the presence keys, while the sub-entries reuse
            // the older sensor group's descriptions.
            TB_IntelCVFSensorTitle.Text = CalbeLor.Resources._convert.uid_PresenceTitle;
            TB_IntelCVFSensorDscrp.Text = CalbeLor.Resources._convert.uid_PresenceDesc_CVF;
            TB_Col2IntelCVFSensorTitle.Text = CalbeLor.Resources._convert.uid_PresenceTitle;
            TB_IntelCVFSensorWAL.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle;
            TB_IntelCVFSensorWALDesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWALDesc;
            TB_IntelCVFSensorWOA.Text = CalbeLor.Resources._convert.uid_PresenceWake;
            TB_IntelCVFSensorWOADesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWOADesc;
            TB_IntelCVFSensorLooker.Text = CalbeLor.Resources._convert.uid_PresenceDim;
            TB_IntelCVFSensorLookerDesc.Text = CalbeLor.Resources._convert.uid_PresenceDimDesc;
            TB_CVFWarning.Text = CalbeLor.Resources._convert.uid_IntelCVFWarning;


            // Each toggle switch is named after the group title plus its own label. These lines
            // read the text blocks set just above, so they must stay after them.
            AutomationProperties.SetName(TS_IntelCVFSensorWAL, TB_IntelCVFSensorTitle.Text + " " + TB_IntelCVFSensorWAL.Text);
            AutomationProperties.SetName(TS_IntelCVFSensorWOA, TB_IntelCVFSensorTitle.Text + " " + TB_IntelCVFSensorWOA.Text);
            AutomationProperties.SetName(TS_IntelCVFSensorLooker, TB_IntelCVFSensorTitle.Text + " " + TB_IntelCVFSensorLooker.Text);

            //AKS
            TB_Toggle_AKSBrighten.Text = strToggleOff;
            // Both brightness toggles start as Off before their labels are filled in.
            TB_Toggle_AKSDim.Text = strToggleOff;

            // This group is filled from the uid_ALS keys, although its controls carry the AKS
            // prefix.
            TB_AKSTitle.Text = CalbeLor.Resources._convert.uid_ALSTitle;
            TB_AKSDesc.Text = CalbeLor.Resources._convert.uid_ALSDesc;
            TB_Col2AKSTitle.Text = CalbeLor.Resources._convert.uid_ALSTitle;
            TB_AKSBrighten.Text = CalbeLor.Resources._convert.uid_ALSBrighten;
            TB_AKSBrightenDesc.Text = CalbeLor.Resources._convert.uid_ALSBrightenDesc;
            TB_AKSDim.Text = CalbeLor.Resources._convert.uid_ALSDim;
            TB_AKSDimDesc.Text = CalbeLor.Resources._convert.uid_ALSDimDesc;
            TB_AKSWarning.Text = CalbeLor.Resources._convert.uid_ALSWarning;

            // The brighten and dim switches are named with the group title first. The color space
            // combo box is also named here, from the color title and its color space title set
            // earlier in the method.
            AutomationProperties.SetName(TS_AKSBrighten, TB_AKSTitle.Text + " " + TB_AKSBrighten.Text);
            AutomationProperties.SetName(TS_AKSDim, TB_AKSTitle.Text + " " + TB_AKSDim.Text);
            AutomationProperties.SetName(CB_SplendidColorSpace, TB_SplendidTitle.Text + " " + TB_SplendidColorSpaceTitle.Text);

            //lutscale
            TB_LutScaleTitle.Text = CalbeLor.Resources._convert.uid_OLEDDimTitle;
            TB_LutScaleDesc.Text = CalbeLor.Resources._convert.uid_OLEDDimDesc;
            TB_Col2LutScaleTitle.Text = CalbeLor.Resources._convert.uid_OLEDDimTitle;
            TB_LutScaleSlider.Text = CalbeLor.Resources._convert.uid_OLEDDimSlider;

            TB_LutScaleWarnTitle.Text = CalbeLor.Resources._convert.uid_Notice;
            TB_LutScaleWarnDesc1.Text = CalbeLor.Resources._convert.uid_OLEDDimWarnDesc1;
            TB_LutScaleWarnDesc2.Text = CalbeLor.Resources._convert.uid_OLEDDimWarnDesc2_New;
            TB_LutScaleWarnDesc4.Text = CalbeLor.Resources._convert.uid_OLEDDimWarnDesc4;

            //Mux
            TB_MUXTitle.Text = CalbeLor.Resources._convert.uid_MuxTitle;
            // The two graphics mode options get automation names of the form group title, a space,
            // and caption.
            TB_MUXDesc.Text = CalbeLor.Resources._convert.uid_MuxDesc;
            TB_Col2MUXTitle.Text = CalbeLor.Resources._convert.uid_MuxTitle;
            RB_MUX_HYBRID.Content = CalbeLor.Resources._convert.uid_MuxHybrid;
            TB_MUX_HYBRID.Text = CalbeLor.Resources._convert.uid_MuxHybridDesc;
            RB_MUX_DGPU.Content = CalbeLor.Resources._convert.uid_MuxDGPU;
            TB_MUX_DGPU.Text = CalbeLor.Resources._convert.uid_MuxDGPUDesc;
            AutomationProperties.SetName(RB_MUX_HYBRID, TB_MUXTitle.Text + " " + RB_MUX_HYBRID.Content);
            AutomationProperties.SetName(RB_MUX_DGPU, TB_MUXTitle.Text + " " + RB_MUX_DGPU.Content);

            //Bat V3
            TB_Toggle_BatV3Charging.Text = strToggleOff;
            // Both charging toggles start with the Off caption.
            TB_Toggle_BatV3Postponed.Text = strToggleOff;

            // These titles are set before the automation names below, which combine them with the
            // battery title.
            TB_BatV3ChargingTitle.Text = CalbeLor.Resources._convert.uid_BATV3_ChargingTitle;
            TB_BatV3ChargingDesc.Text = CalbeLor.Resources._convert.uid_BATV3_ChargingDesc;
            TB_BatV3PostponedTitle.Text = CalbeLor.Resources._convert.uid_BATV3_PostponeTitle;
            TB_BatV3PostponedDesc.Text = CalbeLor.Resources._convert.uid_BATV3_PostponeDesc;

            // TB_BatteryHealthTitle.Text is read here, so under the g_bHWID2018 and g_bBATV3
            // branch above it holds the charging title instead of the base battery title.
            AutomationProperties.SetName(TS_BatV3Charging, TB_BatteryHealthTitle.Text + " " + TB_BatV3ChargingTitle.Text);
            AutomationProperties.SetName(TS_BatV3Postponed, TB_BatteryHealthTitle.Text + " " + TB_BatV3PostponedTitle.Text);

            //DolbySPK
            TB_DolbySpkTitle.Text = CalbeLor.Resources._convert.uid_DolbySPKTitle;
            // The speaker preset group has eight options. The three custom presets share one
            // description key and differ only in their captions.
            TB_DolbySpkDesc.Text = CalbeLor.Resources._convert.uid_DolbySPKDesc;
            TB_Col2DolbySpkTitle.Text = CalbeLor.Resources._convert.uid_DolbySPKTitle;
            RB_DolbySpk_Dynamic.Content = CalbeLor.Resources._convert.uid_DolbySPKDynamic;
            TB_DolbySpk_Dynamic.Text = CalbeLor.Resources._convert.uid_DolbySPKDynamicDesc;
            RB_DolbySpk_Game.Content = CalbeLor.Resources._convert.uid_DolbySPKGame;
            TB_DolbySpk_Game.Text = CalbeLor.Resources._convert.uid_DolbySPKGameDesc;
            RB_DolbySpk_Movie.Content = CalbeLor.Resources._convert.uid_DolbySPKMovie;
            TB_DolbySpk_Movie.Text = CalbeLor.Resources._convert.uid_DolbySPKMovieDesc;
            RB_DolbySpk_Music.Content = CalbeLor.Resources._convert.uid_DolbySPKMusic;
            TB_DolbySpk_Music.Text = CalbeLor.Resources._convert.uid_DolbySPKMusicDesc;
            RB_DolbySpk_Voice.Content = CalbeLor.Resources._convert.uid_DolbySPKVoice;
            TB_DolbySpk_Voice.Text = CalbeLor.Resources._convert.uid_DolbySPKVoiceDesc;
            RB_DolbySpk_Custom1.Content = CalbeLor.Resources._convert.uid_DolbySPKCustom1;
            TB_DolbySpk_Custom1.Text = CalbeLor.Resources._convert.uid_DolbySPKCustomDesc;
            RB_DolbySpk_Custom2.Content = CalbeLor.Resources._convert.uid_DolbySPKCustom2;
            TB_DolbySpk_Custom2.Text = CalbeLor.Resources._convert.uid_DolbySPKCustomDesc;
            RB_DolbySpk_Custom3.Content = CalbeLor.Resources._convert.uid_DolbySPKCustom3;
            TB_DolbySpk_Custom3.Text = CalbeLor.Resources._convert.uid_DolbySPKCustomDesc;

            // The warning is cut on both brace characters. For example, "See {the app} now" gives
            // "See ", "the app" and " now". A braced word at the start or end still gives three
            // pieces, because empty pieces are kept.
            string[] DolbySpk_WarningText = CalbeLor.Resources._convert.uid_DolbySPKWarn2.Split(new char[] { '{', '}' });
            // Exactly one brace pair gives three pieces. Without braces, with a missing brace, or
            // with extra pairs, the link controls keep their previous text.
            if (DolbySpk_WarningText.Length == 3)
            {
                // The middle piece, the text inside the braces, becomes the hyperlink content. The
                // braces themselves are dropped.
                TB_DolbySpk_WarnLink_Inner1.Text = DolbySpk_WarningText[0];
                HLB_DolbySpk_WarnLink_Inner2.Content = DolbySpk_WarningText[1];
                TB_DolbySpk_WarnLink_Inner3.Text = DolbySpk_WarningText[2];

                AutomationProperties.SetName(TB_DolbySpk_WarnLink, TB_DolbySpk_WarnLink_Inner1.Text + HLB_DolbySpk_WarnLink_Inner2.Content + TB_DolbySpk_WarnLink_Inner3.Text);
            }

            // Every preset's automation name starts with the group title text, so these lines must
            // come after that title is set.
            AutomationProperties.SetName(RB_DolbySpk_Dynamic, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Dynamic.Content);
            AutomationProperties.SetName(RB_DolbySpk_Game, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Game.Content);
            AutomationProperties.SetName(RB_DolbySpk_Movie, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Movie.Content);
            AutomationProperties.SetName(RB_DolbySpk_Music, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Music.Content);
            AutomationProperties.SetName(RB_DolbySpk_Voice, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Voice.Content);
            AutomationProperties.SetName(RB_DolbySpk_Custom1, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Custom1.Content);
            AutomationProperties.SetName(RB_DolbySpk_Custom2, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Custom2.Content);
            AutomationProperties.SetName(RB_DolbySpk_Custom3, TB_DolbySpkTitle.Text + " " + RB_DolbySpk_Custom3.Content);


            // The link sentence marks its link word with asterisks instead of braces. For example,
            // "Get *help* here" gives three pieces, with "help" in the middle.
            string[] DolbySpk_LinkText = CalbeLor.Resources._convert.uid_DolbySPKLink.Split(new char[] { '*' });
            if (DolbySpk_LinkText.Length == 3)
            {
                TB_DolbySpk_Link_Inner1.Text = DolbySpk_LinkText[0];
                HLB_DolbySpk_Link_Inner2.Content = DolbySpk_LinkText[1];
                TB_DolbySpk_Link_Inner3.Text = DolbySpk_LinkText[2];

                // The automation name is built from the split pieces, so it reads as the sentence
                // without the asterisks.
                AutomationProperties.SetName(TB_DolbySpk_Link, DolbySpk_LinkText[0] + DolbySpk_LinkText[1] + DolbySpk_LinkText[2]);
            }

            //DolbyBoost
            TB_DolbyBoostTitle.Text = CalbeLor.Resources._convert.uid_DolbyBoostTitle;
            TB_DolbyBoostDesc.Text = CalbeLor.Resources._convert.uid_DolbyBoostDesc;
            TB_Col2DolbyBoostTitle.Text = CalbeLor.Resources._convert.uid_DolbyBoostTitle;
            // The boost toggle starts with the Off caption.
            TB_Toggle_DolbyBoost.Text = strToggleOff;

            // The boost warning reuses the split speaker warning. It is filled only under the same
            // three-piece condition, so the two warnings stay identical.
            if (DolbySpk_WarningText.Length == 3)
            {

                TB_DolbyBoost_WarnLink_Inner1.Text = DolbySpk_WarningText[0];
                HLB_DolbyBoost_WarnLink_Inner2.Content = DolbySpk_WarningText[1];
                TB_DolbyBoost_WarnLink_Inner3.Text = DolbySpk_WarningText[2];

                // The name joins the three pieces without the braces, giving the readable form of
                // the warning.
                AutomationProperties.SetName(TB_DolbyBoost_WarnLink, DolbySpk_WarningText[0] + DolbySpk_WarningText[1] + DolbySpk_WarningText[2]);
            }

            //StylusLock
            TB_StylusLockTitle.Text = CalbeLor.Resources._convert.uid_StylusLockTitle;
            TB_StylusLockDesc.Text = CalbeLor.Resources._convert.uid_StylusLockDesc;
            TB_Col2StylusLockTitle.Text = CalbeLor.Resources._convert.uid_StylusLockTitle;
            // Like the numeric pad, the stylus toggle caption uses the uid_NumPadLock text.
            TB_Toggle_StylusLock.Text = CalbeLor.Resources._convert.uid_NumPadLock;

            //TouchPadLock
            TB_TouchPadLockTitle.Text = CalbeLor.Resources._convert.uid_TouchpadLockTitle;
            // The touchpad lock group also sets a toggle description in the second column, and its
            // toggle caption uses the uid_NumPadLock text.
            TB_TouchPadLockDesc.Text = CalbeLor.Resources._convert.uid_TouchpadLockDesc;
            TB_Col2TouchPadLockTitle.Text = CalbeLor.Resources._convert.uid_TouchpadLockTitle;
            TB_Col2TouchPadLockToggleDesc.Text = CalbeLor.Resources._convert.uid_TouchpadLockToggle;
            TB_Toggle_TouchPadLock.Text = CalbeLor.Resources._convert.uid_NumPadLock;

            //DiracSPK
            TB_DiracSpkTitle.Text = CalbeLor.Resources._convert.uid_DolbySPKTitle;
            // The second speaker group reuses the first group's title, description and preset
            // keys. Only its dynamic description has a key of its own.
            TB_DiracSpkDesc.Text = CalbeLor.Resources._convert.uid_DolbySPKDesc;
            TB_Col2DiracSpkTitle.Text = CalbeLor.Resources._convert.uid_DolbySPKTitle;
            RB_DiracSpk_Music.Content = CalbeLor.Resources._convert.uid_DolbySPKMusic;
            TB_DiracSpk_Music.Text = CalbeLor.Resources._convert.uid_DolbySPKMusicDesc;
            RB_DiracSpk_Game.Content = CalbeLor.Resources._convert.uid_DolbySPKGame;
            TB_DiracSpk_Game.Text = CalbeLor.Resources._convert.uid_DolbySPKGameDesc;
            RB_DiracSpk_Movie.Content = CalbeLor.Resources._convert.uid_DolbySPKMovie;
            TB_DiracSpk_Movie.Text = CalbeLor.Resources._convert.uid_DolbySPKMovieDesc;
            RB_DiracSpk_Voice.Content = CalbeLor.Resources._convert.uid_DolbySPKVoice;
            TB_DiracSpk_Voice.Text = CalbeLor.Resources._convert.uid_DolbySPKVoiceDesc;
            RB_DiracSpk_Dynamic.Content = CalbeLor.Resources._convert.uid_DolbySPKDynamic;
            TB_DiracSpk_Dynamic.Text = CalbeLor.Resources._convert.uid_DiracSPKDynamicDesc;

            // The second speaker warning is cut on braces the same way, and it fills its own link
            // triple when it yields exactly three pieces.
            string[] DiracSpk_WarningText = CalbeLor.Resources._convert.uid_DiracSPKWarn.Split(new char[] { '{', '}' });
            if (DiracSpk_WarningText.Length == 3)
            {
                TB_DiracSpk_WarnLink_Inner1.Text = DiracSpk_WarningText[0];
                HLB_DiracSpk_WarnLink_Inner2.Content = DiracSpk_WarningText[1];
                TB_DiracSpk_WarnLink_Inner3.Text = DiracSpk_WarningText[2];

                AutomationProperties.SetName(TB_DiracSpk_WarnLink, TB_DiracSpk_WarnLink_Inner1.Text + HLB_DiracSpk_WarnLink_Inner2.Content + TB_DiracSpk_WarnLink_Inner3.Text);
            }

            // The boost link reuses the same pieces under the same length check, so the two
            // warnings stay identical.
            if (DiracSpk_WarningText.Length == 3)
            {
                TB_DiracBoost_WarnLink_Inner1.Text = DiracSpk_WarningText[0];
                HLB_DiracBoost_WarnLink_Inner2.Content = DiracSpk_WarningText[1];
                TB_DiracBoost_WarnLink_Inner3.Text = DiracSpk_WarningText[2];

                AutomationProperties.SetName(TB_DiracBoost_WarnLink, DiracSpk_WarningText[0] + DiracSpk_WarningText[1] + DiracSpk_WarningText[2]);
            }

            // These five automation names are built from the title and the captions set just
            // above.
            AutomationProperties.SetName(RB_DiracSpk_Music, TB_DiracSpkTitle.Text + " " + RB_DiracSpk_Music.Content);
            AutomationProperties.SetName(RB_DiracSpk_Game, TB_DiracSpkTitle.Text + " " + RB_DiracSpk_Game.Content);
            AutomationProperties.SetName(RB_DiracSpk_Movie, TB_DiracSpkTitle.Text + " " + RB_DiracSpk_Movie.Content);
            AutomationProperties.SetName(RB_DiracSpk_Voice, TB_DiracSpkTitle.Text + " " + RB_DiracSpk_Voice.Content);
            AutomationProperties.SetName(RB_DiracSpk_Dynamic, TB_DiracSpkTitle.Text + " " + RB_DiracSpk_Dynamic.Content);

            //DiracBoost
            TB_DiracBoostTitle.Text = CalbeLor.Resources._convert.uid_DolbyBoostTitle;
            // The second boost feature reuses the first boost feature's title and description
            // keys, and its toggle starts as Off.
            TB_DiracBoostDesc.Text = CalbeLor.Resources._convert.uid_DolbyBoostDesc;
            TB_Col2DiracBoostTitle.Text = CalbeLor.Resources._convert.uid_DolbyBoostTitle;
            TB_Toggle_DiracBoost.Text = strToggleOff;

            // The newer microphone options fill the remaining captions and descriptions of the
            // microphone group.
            TB_RTKMIC_Gen5_High.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_High;
            TB_RTKMIC_Gen5_Call.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Call;
            RB_RTKMIC_Gen5_OFF.Content = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_OFF;
            TB_RTKMIC_Gen5_OFF.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_OFF_Desc;
            RB_RTKMIC_Gen5_Uni.Content = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Uni;
            TB_RTKMIC_Gen5_Uni.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Uni_Desc;
            RB_RTKMIC_Gen5_Omni.Content = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_OmniAndDefault;
            TB_RTKMIC_Gen5_Omni.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Omni_Desc;
            RB_RTKMIC_Gen5_Single.Content = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_SINGLE;
            TB_RTKMIC_Gen5_Single.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_SINGLE_Desc;
            RB_RTKMIC_Gen5_Multi.Content = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_MULTI;
            TB_RTKMIC_Gen5_Multi.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Multi_Desc;

            // The target speaker switch gets a label, a description and an Off caption. Its
            // automation name is set a few lines below.
            TB_RTKMIC_Gen5_TargetSPK.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_TargetSPK;
            TB_RTKMIC_Gen5_TargetSPK_Desc.Text = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_TargetSPK_Desc;
            TB_Toggle_RTKMIC_GEN5_TARGETSPK.Text = strToggleOff;

            // The hotkey title is the last text of the newer microphone options.
            TB_RTKMIC_Gen5_Hotkey_Title.Text = CalbeLor.Resources._convert.uid_RTKMIC_Hotkey;

            // These automation names use TB_RTKMICTitle.Text, which was set much earlier from the
            // uid_IGOMICTitle key.
            AutomationProperties.SetName(RB_RTKMIC_Gen5_OFF, TB_RTKMICTitle.Text + " " + RB_RTKMIC_Gen5_OFF.Content);
            AutomationProperties.SetName(RB_RTKMIC_Gen5_Uni, TB_RTKMICTitle.Text + " " + RB_RTKMIC_Gen5_Uni.Content);
            AutomationProperties.SetName(RB_RTKMIC_Gen5_Omni, TB_RTKMICTitle.Text + " " + RB_RTKMIC_Gen5_Omni.Content);
            AutomationProperties.SetName(RB_RTKMIC_Gen5_Single, TB_RTKMICTitle.Text + " " + RB_RTKMIC_Gen5_Single.Content);
            AutomationProperties.SetName(RB_RTKMIC_Gen5_Multi, TB_RTKMICTitle.Text + " " + RB_RTKMIC_Gen5_Multi.Content);
            AutomationProperties.SetName(TS_RTKMIC_GEN5_TARGETSPK, TB_RTKMICTitle.Text + " " + TB_RTKMIC_Gen5_TargetSPK.Text);

            // The console link sentence is cut at the console name, using the same two-piece rule
            // as the privacy link.
            string[] Warn = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_ConsoleLink.Split(new string[] { CalbeLor.Resources._convert.uid_RTKMIC_Gen5_ConsoleName }, StringSplitOptions.None);
            // With exactly one occurrence of the name, the sentence fills the link triple. Any
            // other count leaves the link unchanged.
            if (Warn.Length == 2)
            {
                TB_RTKMIC_GEN5_WarnLink_Inner1.Text = Warn[0];
                // The hyperlink shows the console name itself, taken from the resource instead of
                // the split result.
                HLB_RTKMIC_GEN5_WarnLink_Inner2.Content = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_ConsoleName;
                TB_RTKMIC_GEN5_WarnLink_Inner3.Text = Warn[1];

                AutomationProperties.SetName(TB_RTKMIC_GEN5_WarnLink, TB_RTKMIC_GEN5_WarnLink_Inner1.Text + HLB_RTKMIC_GEN5_WarnLink_Inner2.Content + TB_RTKMIC_GEN5_WarnLink_Inner3.Text);
            }

            //Presence Detection
            TB_PresenceDetectionTitle.Text = CalbeLor.Resources._convert.uid_PresenceTitle;
            // The presence detection texts come from presence keys, and the dim description adds a
            // reboot notice on a new line.
            TB_PresenceDetectionDesc.Text = CalbeLor.Resources._convert.uid_PresenceDesc;
            TB_Col2PresenceDetectionTitle.Text = CalbeLor.Resources._convert.uid_PresenceTitle;
            TB_PresenceDetectionDim.Text = CalbeLor.Resources._convert.uid_PresenceDim;
            // Adding the '\n' character to the string puts the reboot notice on its own line
            // inside the same text block.
            TB_PresenceDetectionDimDesc.Text = CalbeLor.Resources._convert.uid_PresenceDimDesc + '\n' + CalbeLor.Resources._convert.uid_PresenceDim_Warn_Reboot;
            TB_Toggle_PresenceDetectionDim.Text = strToggleOff;
            // Two newlines between the three warnings leave a blank line after each one, so they
            // display as separate paragraphs.
            TB_PresenceDetection_WARN.Text = CalbeLor.Resources._convert.uid_PresenceDim_Warn_Battery+'\n'+'\n'+ CalbeLor.Resources._convert.uid_PresenceDim_Warn_Camera + '\n' + '\n' + CalbeLor.Resources._convert.uid_CamExtWarn;

            AutomationProperties.SetName(TS_PresenceDetectionDim, TB_PresenceDetectionTitle.Text + " " + TB_PresenceDetectionDim.Text);


            //DolbySpk AI Audio
            TB_DOLBYSPK_AIAUDIO.Text = CalbeLor.Resources._convert.uid_AIAudio;
            // The audio feature's description gets a second line, and its warning is built from
            // three paragraphs separated by blank lines, like the presence warning.
            TB_DOLBYSPK_AIAUDIO_Desc.Text = CalbeLor.Resources._convert.uid_AIAudioDesc + '\n' + CalbeLor.Resources._convert.uid_AIAudioDolby;
            TB_DOLBYSPK_AIAUDIO_WARN.Text = CalbeLor.Resources._convert.uid_AIAudioBattery + '\n' + '\n' + CalbeLor.Resources._convert.uid_AIAudioCamera + '\n' + '\n' + CalbeLor.Resources._convert.uid_CamExtWarn;
            TB_Toggle_DOLBYSPK_AIAUDIO.Text = strToggleOff;
            // The switch name uses the speaker group title that was set earlier, followed by this
            // feature's label.
            AutomationProperties.SetName(TS_DOLBYSPK_AIAUDIO, TB_DolbySpkTitle.Text + " " + TB_DOLBYSPK_AIAUDIO.Text);
            TB_DOLBYSPK_AIAUDIO_WARN_Virtualizer.Text = CalbeLor.Resources._convert.uid_AIAudioDolbyMode;

            // The toggle descriptions in the second column are filled here, partly from fixed keys
            // and partly from the shared format below.
            TB_Col2NumPadToggleDesc.Text = CalbeLor.Resources._convert.uid_NumPadToggleDesc;
            TB_Col2StylusLockToggleDesc.Text = CalbeLor.Resources._convert.uid_StylusToggleDesc;
            // tempstr is a composite format string; each String.Format call below puts one group
            // title into its {0} placeholder. If the resource has no placeholder, the title is
            // simply left out. A placeholder above {0} makes String.Format throw a
            // FormatException.
            var tempstr = CalbeLor.Resources._convert.uid_GeneralToggleDesc;
            // Each description is built from the title text block's current value. For example,
            // with format "Turn {0} on" and title "T", the text is "Turn T on". These lines must
            // therefore run after every title they read.
            TB_Col2RTKSPKToggleDesc.Text = String.Format(tempstr, TB_RTKSPKTitle.Text);
            TB_Col2IGOSPKToggleDesc.Text = String.Format(tempstr, TB_IGOSPKTitle.Text);
            TB_Col2DolbyBoostToggleDesc.Text = String.Format(tempstr, TB_DolbyBoostTitle.Text);
            TB_Col2DiracBoostToggleDesc.Text = String.Format(tempstr, TB_DiracBoostTitle.Text);
            TB_Col2Tru2LifeToggleDesc.Text = String.Format(tempstr, TB_Tru2LifeTitle.Text);
            TB_Col2TargetToggleDesc.Text = String.Format(tempstr, TB_TargetTitle.Text);
            TB_Col2SmartWifiToggleDesc.Text = String.Format(tempstr, TB_SmartWifiTitle.Text);
            TB_Col2SarWifiToggleDesc.Text = String.Format(tempstr, TB_SarWifiTitle.Text);
            TB_RTKMICToggleDesc.Text = String.Format(tempstr, TB_RTKMICTitle.Text);
            TB_IGOMICToggleDesc.Text = String.Format(tempstr, TB_IGOMICTitle.Text);
            TB_Col2DesktopLEDToggleDesc.Text = String.Format(tempstr, TB_DesktopLEDTitle.Text);

            //Hibernate
            TB_HibernateTitle.Text = CalbeLor.Resources._convert.uid_HibernateTitle;
            TB_HibernateDesc.Text = CalbeLor.Resources._convert.uid_HibernateDesc;
            TB_Col2HibernateTitle.Text = CalbeLor.Resources._convert.uid_HibernateTitle;
            // The hibernate toggle description uses the same format string as the toggles above,
            // and its caption starts as Off.
            TB_Col2HibernateToggleDesc.Text = String.Format(tempstr, TB_HibernateTitle.Text);
            TB_Toggle_Hibernate.Text = strToggleOff;

            //EllipticSensor
            TB_Toggle_EllipticSensorWAL.Text = strToggleOff;
            // Both switches of this sensor group start with the Off caption.
            TB_Toggle_EllipticSensorWOA.Text = strToggleOff;

            // This sensor group reuses the presence and older sensor keys for most texts. The lock
            // description and the warning have keys of their own.
            TB_EllipticSensorTitle.Text = CalbeLor.Resources._convert.uid_PresenceTitle;
            TB_EllipticSensorDesc.Text = CalbeLor.Resources._convert.uid_PresenceDesc_CVF;
            TB_Col2EllipticSensorTitle.Text = CalbeLor.Resources._convert.uid_PresenceTitle;
            TB_EllipticSensorWAL.Text = CalbeLor.Resources._convert.uid_IntelSensorTitle;
            TB_EllipticSensorWALDesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWALDesc;
            TB_EllipticSensorWOA.Text = CalbeLor.Resources._convert.uid_PresenceWake;
            TB_EllipticSensorWOADesc.Text = CalbeLor.Resources._convert.uid_IntelSensorWOADesc;
            TB_EllipticSensorWAL_Lock.Text = CalbeLor.Resources._convert.uid_IntelSensorWAL_Lock;
            // The lock description comes from a key of its own rather than from the older lock
            // description.
            TB_EllipticSensorWAL_LockDesc.Text = CalbeLor.Resources._convert.uid_UltraSound_LockTimeDesc;
            TB_EllipticSensorWarning.Text = CalbeLor.Resources._convert.uid_UltraSound_Warn;

            AutomationProperties.SetName(TS_EllipticSensorWAL, TB_EllipticSensorTitle.Text + " " + TB_EllipticSensorWAL.Text);
            AutomationProperties.SetName(TS_EllipticSensorWOA, TB_EllipticSensorTitle.Text + " " + TB_EllipticSensorWOA.Text);
            // The lock combo box is named from three parts: the group title, the away-lock label
            // and the lock label, separated by spaces.
            AutomationProperties.SetName(ComboBox_EllipticWALLock, TB_EllipticSensorTitle.Text + " " + TB_EllipticSensorWAL.Text + " " + TB_EllipticSensorWAL_Lock.Text);

            // The exit line is logged only on the full path. A call that returned early at the
            // bUILoaded check leaves an In line with no matching Out.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "loadMultiLanguage");
        }
    }

}
