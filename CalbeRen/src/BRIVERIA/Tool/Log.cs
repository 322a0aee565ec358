/*
 * Sends diagnostic text to a native tracing routine in BriveriaSignCheck.dll. The module overload
 * builds a tagged line, the plain overload serializes calls under a lock, and TraceOut converts
 * the text to UTF-16 bytes, pins them and hands the pointer and byte count to TraceOutputCritical.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BRIVERIA.Tool
{
    public static class Log
    {
        public static void TraceOut(string msg)
        {
            GCHandle gc;
            IntPtr ptr = IntPtr.Zero;
            try
            {
                //converting target string to byte array with unicode
                byte[] bstr = Encoding.Unicode.GetBytes(msg);
                // The limit is in bytes, so a message longer than 4456 UTF-16 characters is
                // dropped silently rather than truncated.
                if (bstr.Length > 8912)
                    return;
                // Pinning stops the garbage collector from moving the array while native code
                // reads through ptr.
                gc = GCHandle.Alloc(bstr, GCHandleType.Pinned);
                ptr = gc.AddrOfPinnedObject();
                TraceOutputCritical(bstr.Length, ptr);
                gc.Free();
            }
            catch (Exception)
            {
                //ignore
            }
        }
        [DllImport("BriveriaSignCheck.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TraceOutputCritical(int len, IntPtr ptr);
        private static object _lock = new object(); 
        public static void Write(string format, params object[] arg)
        {
            Write(String.Format(format, arg));
        }

        public static void Write(string message)
        {
            try
            {
                string msgTxt = "";
                msgTxt = String.Format("{0}", message);
  
                // The lock makes concurrent callers reach the native routine one at a time.
                lock (_lock)
                {
                    TraceOut(msgTxt);
                }
            }
            catch (Exception e2)
            {
                System.Diagnostics.Trace.WriteLine(e2.Message);
            }
        }

        /// <summary>
        /// Calls with two string arguments resolve here rather than to the params overload, because
        /// string matches the second parameter better than object.
        /// </summary>
        public static void Write(string module, string message, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            // The caller's line number is filled in by the compiler, giving output such as
            // "[CalbeRen:AluIndexVerify] message: 182".
            Write("[CalbeRen:" + module + "] " + message + ": " + lineNumber);
        }
    }
}
