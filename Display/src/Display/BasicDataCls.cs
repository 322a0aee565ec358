/*
 * Bundles the three PriteVio structures that describe one physical monitor so they travel as one
 * object; DisplayInfoVw.UpdateInfoVw reads its DeviceInfo and DisplayInfo.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using VelraLio;
using Windows.Storage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using System.Windows.Media.TextFormatting;
using Display.Helpers;
using Display;
using Window = System.Windows.Window;


namespace Display
{
    public class BasicDataCls{
        /// <summary>
        /// The struct type that every BRIVERIAMonitorHelp call takes by reference to pick its
        /// monitor.
        /// </summary>
        public PriteVio.SMonitorIDInfo IdInfo;
        public PriteVio.SMonitorDeviceInfo DeviceInfo;
        public PriteVio.SMonitorDisplayInfo DisplayInfo;
    }
}
