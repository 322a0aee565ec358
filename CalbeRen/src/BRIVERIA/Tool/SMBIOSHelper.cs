/*
 * Reads the raw SMBIOS data once through WMI and splits it into one byte array per structure,
 * exposed through a lazily created singleton. The constructor does all the work; GetSMBIOSTable
 * only hands out a read-only view, or null when the read failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management;

namespace BRIVERIA.Tool
{
    internal class SMBIOSHelper
    {
        public static SMBIOSHelper Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private SMBIOSHelper()
        {
            table = new List<byte[]>();
            try
            {
                var wmiScope = new ManagementScope(@"\\.\ROOT\WMI");
                var smBiosQuery = new ObjectQuery("SELECT * FROM MSSmBios_RawSMBiosTables Where InstanceName=\"SMBiosData\"");
                var ms = new ManagementObjectSearcher(wmiScope, smBiosQuery);
                var queryResult = ms.Get();
                byte[] rawSMBiosTable = null;
                foreach (ManagementObject info in queryResult)
                {
                    // If the query returns several objects, only the last one's data is kept.
                    rawSMBiosTable = (byte[])info["SMBiosData"];
                }
                if (rawSMBiosTable != null)
                {
                    int iter = 0;
                    int TabLength = 0;
                    do
                    {
                        if (rawSMBiosTable.Length > iter + 1)
                        {
                            // TabLength equals iter at this point, so adding the length byte at
                            // offset 1 of the structure header moves it to the end of the
                            // formatted area.
                            TabLength += rawSMBiosTable[iter + 1];
                            for (; TabLength < rawSMBiosTable.Length; TabLength++)
                            {
                                // The string set that follows ends with two zero bytes; for
                                // example, a structure starting at 0 with length 24 whose
                                // terminator sits at 40 and 41 ends at 42, giving a 42-byte array
                                // and a next start of 42.
                                if (rawSMBiosTable[TabLength] == 0 && TabLength + 1 < rawSMBiosTable.Length && rawSMBiosTable[TabLength + 1] == 0)
                                {
                                    TabLength = TabLength + 2;
                                    break;
                                }
                            }
                            byte[] TmpTable = new byte[TabLength - iter];
                            System.Array.Clear(TmpTable, 0, TmpTable.Length);
                            System.Array.Copy(rawSMBiosTable, iter, TmpTable, 0, TabLength - iter);
                            table.Add(TmpTable);
                            iter = TabLength;
                        }
                        else
                        {
                            break;
                        }
                    }
                    while (TabLength < rawSMBiosTable.Length);
                }
                // Reached only when no exception occurred, even if no data came back and the list
                // is empty; any exception leaves canRead false.
                canRead = true;
            }
            catch
            {

            }
        }

        public ReadOnlyCollection<byte[]> GetSMBIOSTable()
        {
            if (canRead)
            {
                return table.AsReadOnly();
            }

            return null;
        }

        private bool canRead;
        private List<byte[]> table;

        private static readonly string classname = "SMBIOSHelper";

        private static readonly Lazy<SMBIOSHelper> _instance = new Lazy<SMBIOSHelper>(() => new SMBIOSHelper());
    }
}
