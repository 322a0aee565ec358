/*
 * Thin managed wrappers over three BriveriaSignCheck.dll exports that check an index file, check a
 * signature against a hash, and fetch a certificate string. The two verification wrappers turn any
 * exception, such as a missing DLL or entry point, into a logged message and a false result, so
 * callers see only pass or fail.
 */
using System;
using System.Runtime.InteropServices;

namespace BRIVERIA.Tool
{
    internal class AluIndexVerify
    {
        [DllImport("BriveriaSignCheck.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BRIVERIAIndexFileVerification", CharSet = CharSet.Unicode)]
        private static extern bool BRIVERIAIndexFileVerification([MarshalAs(UnmanagedType.LPWStr)] string index_file_path);

        [DllImport("BriveriaSignCheck.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BRIVERIASigVerification", CharSet = CharSet.Unicode)]
        private static extern bool BRIVERIASigVerification([In] byte[] sig, int sig_len, [In] byte[] hash, int hash_len, int mode);

        /// <summary>
        /// This export is public and unwrapped, so load or marshalling failures reach the caller;
        /// both the request and the result are passed as BSTR strings.
        /// </summary>
        [DllImport("BriveriaSignCheck.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetFileCertification", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern static string GetFileCertification([MarshalAs(UnmanagedType.BStr)] string requset);

        public static bool IndexFileVerification(string filepath)
        {
            bool ret = false;
            try
            {
                ret = BRIVERIAIndexFileVerification(filepath);
            }
            catch (Exception ex)
            {
                Log.Write(classname, ex.Message);
            }

            return ret;
        }

        public static bool SigVerification(byte[] sig, byte[] hash, int mode)
        {
            bool ret = false;
            try
            {
                // Lengths come from the arrays themselves; a null sig or hash throws here inside
                // the try, so the method returns false instead of propagating.
                ret = BRIVERIASigVerification(sig, sig.Length, hash, hash.Length, mode);
            }
            catch (Exception ex)
            {
                Log.Write(classname, ex.Message);
            }

            return ret;
        }
        private static readonly string classname = "AluIndexVerify";
    }
}
