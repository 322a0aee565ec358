/*
 * Wraps one native call, GetAcpiDsts from BriveriaSignCheck.dll, behind a lazily created shared
 * instance: GetNBDeviceStatus passes an ID in, gets a status word back through a ref argument, and
 * logs every attempt through Log.Write.
 */
using System;
using System.Runtime.InteropServices;
namespace BRIVERIA.Tool
{
    internal class AcpiWmiManager
    {
        public static AcpiWmiManager Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }
        [DllImport("BriveriaSignCheck.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool GetAcpiDsts(uint dwID, ref uint dwResult);
        public AcpiWmiManager()
        {

        }
        public bool GetNBDeviceStatus(uint arg, ref uint result)
        {
            bool returnValue = false;

            // Zeroed before the call, so a native call that throws leaves the caller holding 0
            // alongside a false return.
            result = 0;

            try
            {
                returnValue = GetAcpiDsts(arg, ref result);
                Log.Write(classname, "GetAcpiDsts: ret=" + returnValue.ToString() + ", arg= " + arg.ToString() + " result=" + result.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(classname, ex.Message);
            }

            return returnValue;
        }

        ~AcpiWmiManager()
        {
        }

        #region singleton
        /// <summary>
        /// Lazy defers construction to the first Instance read and is thread-safe by default.
        /// </summary>
        private static readonly Lazy<AcpiWmiManager> LazyInstance =
        new Lazy<AcpiWmiManager>(() => new AcpiWmiManager());
        private static readonly string classname = "AcpiWmiManager";
        #endregion
    }
}
