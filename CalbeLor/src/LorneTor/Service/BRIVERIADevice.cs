/*
 * Detects whether ACPI devices with either of two hardware IDs are present and exposes the result
 * through one lazily created shared instance. GetdeviceType runs one Windows device-enumeration
 * query per hardware ID and raises a static counter for each query that finds at least one device.
 * DeviceExist and Device2018Exist then report whether the matching counter is above zero. Because
 * the counters and bGetDone are static, every caller sees the same result. GetdeviceType or
 * EnableDebugMode must run before either flag can read true.
 */
using System;
using Windows.Devices.Enumeration;
using System.Threading;
using System.Threading.Tasks;
using WpfApp1.CydaVia;

namespace LorneTor.Service
{
    public class BRIVERIADevice
    {
        /// <summary>
        /// Reset Event for Enumerate Device
        /// </summary>
        private static ManualResetEvent ResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Define const string name for log.
        /// </summary>
        private const string className = "BRIVERIADevice";
        /// <summary>
        /// Define const BRIVERIA Support Hardware Id AQS string 
        /// </summary>
        private const string BRIVERIA_SUPPORT_HARDWARE_ID_AQS = "System.Devices.HardwareIds:~~\"ACPI\\BRIVERIA1000\"";
        /// <summary>
        /// Define const BRIVERIA Support Hardware Id AQS string for device 2018
        /// </summary>
        private const string BRIVERIA_SUPPORT_HARDWARE_ID_2018_AQS = "System.Devices.HardwareIds:~~\"ACPI\\BRIVERIA2018\"";
        /// <summary>
        /// Define const string for Device Requested Properties
        /// </summary>
        private const string REQUESTED_PROPERTIES = "System.Devices.HardwareIds";
        /// <summary>
        /// Define static object for thread locker
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Define static ACPI/BRIVERIA Device count
        /// </summary>
        private static int deviceCount = 0;
        /// <summary>
        /// Define static ACPI/BRIVERIA2018 Device count
        /// </summary>
        private static int device2018Count = 0;

        /// <summary>
        /// Define BRIVERIADevice singleton.
        /// </summary>
        private static volatile BRIVERIADevice instance;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the object exists, and
        /// the inner test under syncRoot stops two racing threads from each creating an instance.
        /// The field is volatile so the published reference is seen by other threads.
        /// </summary>
        public static BRIVERIADevice Instance
        {
            get
            {
                if (instance == null)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Instance");
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new BRIVERIADevice();
                        }
                    }
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Instance");
                }
                return instance;
            }
        }
        /// <summary>
        /// Runs the two queries one after the other, so bGetDone turns true only after both have
        /// finished. A failing FindAllAsync throws out of the method and leaves bGetDone false.
        /// Each successful call that finds a device adds 1 to its counter, so three scans with the
        /// device present leave deviceCount at 3; only "above zero" matters to readers. The method
        /// returns true on every path that completes.
        /// </summary>
        public async Task<bool> GetdeviceType()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetdeviceType");
            bGetDone = false;
            string[] requestedProperties = new string[] { REQUESTED_PROPERTIES };
            // find device
            DeviceInformationCollection deviceInfoCollection = await DeviceInformation.FindAllAsync(BRIVERIA_SUPPORT_HARDWARE_ID_AQS,
                               requestedProperties,
                               DeviceInformationKind.Device);
            // A count of zero leaves the counter as it was, so an earlier positive result is not
            // cleared by a later empty scan.
            if (deviceInfoCollection.Count > 0)
            {
                deviceCount++;
            }
            MetroEventSource.Log.FunctionInner(className, "Check 1 done.", "GetdeviceType");

            deviceInfoCollection = await DeviceInformation.FindAllAsync(BRIVERIA_SUPPORT_HARDWARE_ID_2018_AQS,
                               requestedProperties,
                               DeviceInformationKind.Device);
            if (deviceInfoCollection.Count > 0)
            {
                device2018Count++;
            }
            MetroEventSource.Log.FunctionInner(className, "Check 2 done.", "GetdeviceType");

            bGetDone = true;

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetdeviceType");
            return true;
        }

        /// <summary>
        /// Reads false until GetdeviceType or EnableDebugMode has raised deviceCount.
        /// </summary>
        public bool DeviceExist
        {
            get
            {
                MetroEventSource.Log.FunctionInner(className, string.Format("BRIVERIA Device Count = {0}", deviceCount), "DeviceExist");

                if (deviceCount > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool Device2018Exist
        {
            get
            {
                MetroEventSource.Log.FunctionInner(className, string.Format("BRIVERIA Device2018 Count = {0}", device2018Count), "Device2018Exist");

                if (device2018Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Turns one flag on without hardware by setting its counter to 1. The default false
        /// targets deviceCount, and true targets device2018Count; the other counter is left
        /// unchanged.
        /// </summary>
        public void EnableDebugMode(Boolean isDevice2018 = false)
        {
            MetroEventSource.Log.FunctionInner(className, "EnableDebugMode", "EnableDebugMode");

            if (isDevice2018 == false)
            {
                deviceCount = 1;
            }
            else
            {
                device2018Count = 1;
            }
        }
        /// <summary>
        /// It will check the BRIVERIA hardware id is exist or not.
        /// </summary>
        public static Boolean bGetDone = false;

        /// <summary>
        /// Synchronous despite the suffix: these read the current counters through Instance,
        /// creating the singleton on first use, and start no scan.
        /// </summary>
        public static Boolean IsDevice2018ExistAsync()
        {
            return BRIVERIADevice.Instance.Device2018Exist;
        }
        public static Boolean IsDeviceExistAsync()
        {
            return BRIVERIADevice.Instance.DeviceExist;
        }

    }

}
