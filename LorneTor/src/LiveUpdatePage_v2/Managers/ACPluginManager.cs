/*
 * Reports the machine's AC and battery state and passes on Windows power-mode changes. A lazily
 * created shared instance subscribes to SystemEvents.PowerModeChanged in its constructor. It
 * forwards only StatusChange notifications to whatever handler is set in powerStatusChanged. The
 * query methods read SystemInformation.PowerStatus fresh on each call and log the value.
 * isLowBattery combines them and treats a connected adapter as never low.
 */
using LorneTor.Service;
using System;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using PowerStatus = System.Windows.Forms.PowerStatus;

namespace LorneTor.LiveUpdatePage_v2.Managers
{
    public class ACPluginManager
    {
        /// <summary>
        /// Lazy&lt;T&gt; without a factory uses the public parameterless constructor on first
        /// access to Instance, so the event hook is installed at that point.
        /// </summary>
        private static Lazy<ACPluginManager> layzInstance = new Lazy<ACPluginManager>();
        public static ACPluginManager Instance => layzInstance.Value;
        private const float lowBatteryThreshold = 20f;

        /// <summary>
        /// A public delegate field rather than an event, so callers assign or combine handlers
        /// directly; it is invoked with a null sender.
        /// </summary>
        public EventHandler<PowerModeChangedEventArgs> powerStatusChanged;

        public ACPluginManager()
        {
            hookPowerStatusChange();
        }


        public void hookPowerStatusChange()
        {
            // Removing before adding keeps this instance subscribed only once even if
            // hookPowerStatusChange is called again.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            
            var modeName = e.Mode;
            Console.WriteLine(modeName);
            // Other modes such as Suspend and Resume are only printed; only StatusChange reaches
            // listeners.
            if (modeName == PowerModes.StatusChange)
            {
                powerStatusChanged?.Invoke(null, e);
            }
        }

        public PowerStatus getPowerStatus()
        {
            try
            {
                PowerStatus powerStatus = System.Windows.Forms.SystemInformation.PowerStatus;
                LiveUpdateLogPrinter.Instance.functionInner(nameof(ACPluginManager), $"powerStatus: {powerStatus.PowerLineStatus.ToString()}", nameof(getPowerStatus));
                return powerStatus;
            }
            catch (Exception ex)
            {
                LiveUpdateLogPrinter.Instance.functionException(nameof(ACPluginManager), ex.Message, nameof(getPowerStatus), ex.StackTrace);
            }
            return null;
        }

        public float getBatteryLifePercent()
        {
            try
            {
                // BatteryLifePercent is a fraction from 0 to 1, so a reading of 0.15 becomes 15.
                float batteryLifePercent = System.Windows.Forms.SystemInformation.PowerStatus.BatteryLifePercent * 100;
                LiveUpdateLogPrinter.Instance.functionInner(nameof(ACPluginManager), $"getBatteryLifePercent: {batteryLifePercent.ToString()}", nameof(getBatteryLifePercent));
                return batteryLifePercent;
            }
            catch (Exception ex)
            {
                LiveUpdateLogPrinter.Instance.functionException(nameof(ACPluginManager), ex.Message, nameof(getBatteryLifePercent), ex.StackTrace);
            }
            // On failure a full battery is reported, so isLowBattery will not flag low charge.
            return 100;
        }

        public bool isLowBattery()
        {
            if (isConnectAdapter())
                return false;

            // Example: on battery at 0.15 charge, 15 < 20 gives true; at exactly 20 it gives
            // false.
            return getBatteryLifePercent() < lowBatteryThreshold ? true : false;
        }

        public bool isConnectAdapter()
        {
            return getPowerStatus().PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online ? true : false;
        }
    }
}
