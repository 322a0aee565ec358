using System;

namespace FensaBex
{
    /// <summary>
    /// Managed copy of a native software item (_SWITEM) in the live-update lists.
    /// A severity of 0 is a recommended update, any other value a critical one.
    /// </summary>
    public class SWITEM_RT
    {
        public string wszName;
        public string wszTitle;
        public string wszDescription;
        public string wszDestPath;
        public string wszVersion;
        public int nIndex;
        public bool bIsSpecial;
        public bool bIsSpecial2;
        public byte bSeverity;
        public byte bType;
        public uint dwReleaseTime;
        public uint dwSize;
    }

    /// <summary>
    /// Managed copy of a native history record (_LOGITEM). dwTime is in Unix seconds.
    /// </summary>
    public class LOGITEM_RT
    {
        public byte bType;
        public bool blSuccess;
        public string wszName;
        public string wszDescription;
        public string wszVersion;
        public byte bSeverify;
        public string wszRTime;
        public string wszDoc;
        public uint dwTime;
    }

    /// <summary>
    /// Managed copy of the item being updated (_CurrentItem). Only held by the client; no caller reads it.
    /// </summary>
    public class CurrentItem_RT
    {
    }

    /// <summary>
    /// Managed copy of an update result (_UpdateResultItem). Only held by the client; no caller reads it.
    /// </summary>
    public class UpdateResultItem_RT
    {
    }

    /// <summary>
    /// Level of a line sent to the service's trace log.
    /// </summary>
    public enum AluLogLevel
    {
        ALU_LOG_TRACE = 0
    }
}
