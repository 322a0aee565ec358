/*
 * Defines the data contracts that DataContractJsonSerializer reads and writes for driver and OS
 * lists. These cover request objects, file and type lists, result wrappers carrying Status and
 * Message, CPU names and installed device instances. The JsonSerializer helper turns these types
 * into JSON text and back; on errors it logs or swallows them, so callers get an empty string or
 * default(T) instead of an exception. Three comparers order version strings, dates and BIOS
 * entries for sorting. ResourceFileManager holds pack URIs for the tab icons in light and dark
 * themes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;

using System.Management;

using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;


using LorneTor;

using VelraLio;
using System.Windows.Controls;
using System.ComponentModel;

namespace LiveUpdate.LiveUpdatePage_v2.Managers
{
	/// <summary>
	/// Any sort using this comparer goes through the DriverToolManager singleton and follows
	/// whatever its CompareVersion returns.
	/// </summary>
	public class VersionComparer : IComparer<string>
	{
		public int Compare(string v1, string v2)
		{
			return DriverToolManager.Instance.CompareVersion(v1, v2);
		}
	}

    public class DateComparer : IComparer<DateTime>
    {
        public int Compare(DateTime v1, DateTime v2)
        {
            // Gives ascending order with the same sign as DateTime.CompareTo. Equality compares
            // ticks only, so a UTC value and a local value with equal ticks count as equal.
            if (v1 > v2)
                return 1;
            else if (v1 == v2)
                return 0;   
            else
                return -1;
        }
    }

    public class BIOSFileObjectDataComparer : IComparer<FileObjectData>
    {
        public int Compare(FileObjectData v1, FileObjectData v2)
        {
            // Versions are parsed as integers, so "9" and "12" compare numerically. A null, empty
            // or non-numeric Version throws, and List.Sort rethrows that as
            // InvalidOperationException.
            int _v1 = int.Parse(v1.Version);
            int _v2 = int.Parse(v2.Version);

            // The signs are reversed to sort the highest version first: for "12" and "9", _v1 >
            // _v2 returns -1, so 12 comes before 9.
            if (_v1 < _v2)
                return 1;
            else if (_v1 == _v2)
                return 0;
            else
                return -1;
        }
    }

    /// <summary>
    /// Inside this namespace the name JsonSerializer binds to this class rather than to
    /// Newtonsoft.Json's, because types in the enclosing namespace take precedence over using
    /// directives.
    /// </summary>
    public static class JsonSerializer
	{
        /// <summary>
        /// classname is the source name passed to InternalLog with each error.
        /// </summary>
        private static readonly string classname = "DriverToolManager.JsonSerializer";

		public static string ToJSON<T>(T obj)
		{
			string methodName = "ToJSON";
			try
			{
				// The serializer is built per call from the static type T, so a derived object
				// passed as its base type is rejected unless declared as a known type; that
				// exception lands in the catch below.
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
				using (MemoryStream ms = new MemoryStream())
				{
					serializer.WriteObject(ms, obj);
					// The stream holds UTF-8 bytes, so decoding them gives the JSON text;
					// ms.Length equals the array length here.
					return Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length);
				}
			}
			catch (Exception err)
			{
				// On any failure the error is logged and an empty string is returned, so callers
				// must test for string.Empty rather than catch.
				DriverToolManager.InternalLog(classname, err.Message, methodName, 1874);
			}
			return string.Empty;
		}

		public static T DeserializeJSon<T>(string jsonString)
        {
            T t = default(T);
            try
            {
                DataContractJsonSerializer sz = new DataContractJsonSerializer(typeof(T));

                // A null jsonString makes GetBytes throw, which is caught the same way as
                // malformed JSON.
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));

                t = (T)sz.ReadObject(stream);

                return t;
            }
            catch (Exception)
            {

            }
            
            // Every failure, including a type mismatch, returns default(T) with nothing logged, so
            // for a class type a null result is the only sign of an error.
            return t;
        }
    }

    [DataContract]
	public class OSListData
	{
		/// <summary>
		/// Order fixes member sequence when writing. EmitDefaultValue = false drops null, 0 and
		/// false members from the output, and this applies to every contract in this file.
		/// </summary>
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public string os_id;
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string os_name;
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string priority;
    }

	[DataContract]
	public class OSListInfo
	{
        /// <summary>
        /// DataContractJsonSerializer does not run constructors when reading, so these defaults
        /// apply only to objects built in code. A deserialized OSListInfo whose JSON lacks OSList
        /// has it null.
        /// </summary>
        public OSListInfo()
        {
            this.OSList = new List<OSListData>();
            this.ResultCode = 0;
        }
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public List<OSListData> OSList { get; set; }
		/// <summary>
		/// A ResultCode of 0 is left out of written JSON, and it reads back as 0 when absent.
		/// </summary>
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public int ResultCode { get; set; }
	}

    [DataContract]
    public class HardwareInfo
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string hardwareid { get; set; }
    }

    [DataContract]
    public class FileTypeData
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string t_id { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string t_name { get; set; }
        /// <summary>
        /// t_count is text, so it must be parsed before any arithmetic.
        /// </summary>
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string t_count { get; set; }
    }
	
    
	[DataContract]
	public class FileListData
	{
		public FileListData()
		{
			this.HardwareInfoList = new List<HardwareInfo>();
		}

		[DataMember(Order = 1, EmitDefaultValue = false)]
		public string t_id { get; set; }
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string version { get; set; }
		[DataMember(Order = 3, EmitDefaultValue = false)]
		public string title { get; set; }
		[DataMember(Order = 4, EmitDefaultValue = false)]
		public string description { get; set; }
		[DataMember(Order = 5, EmitDefaultValue = false)]
		public string f_size { get; set; }
		[DataMember(Order = 6, EmitDefaultValue = false)]
		public string f_size_ori { get; set; }
		[DataMember(Order = 7, EmitDefaultValue = false)]
		public string r_date { get; set; }
		[DataMember(Order = 8, EmitDefaultValue = false)]
		public string f_pos_cn { get; set; }
		[DataMember(Order = 9, EmitDefaultValue = false)]
		public string f_pos_gl { get; set; }
		[DataMember(Order = 10, EmitDefaultValue = false)]
		public List<HardwareInfo> HardwareInfoList { get; set; }
    }
    
	[DataContract]
	public class DriverDownloadList
	{
		public DriverDownloadList()
		{
			this.FileType = new List<FileTypeData>();
			this.FileList = new List<FileListData>();
            // DataAmount and ReturnCode start at 0, which EmitDefaultValue false leaves out when
            // the list is written.
            this.DataAmount = 0;
            this.ReturnCode = 0;
        }

		[DataMember(Order = 1, EmitDefaultValue = false)]
		public List<FileTypeData> FileType { get; set; }
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public List<FileListData> FileList { get; set; }
		[DataMember(Order = 3, EmitDefaultValue = false)]
		public int DataAmount { get; set; }
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public int ReturnCode { get; set; }
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public string ReturnMsg { get; set; }
    }

	[DataContract]
	public class GetDriverListRequest
	{
		/// <summary>
		/// When written, oid 0 and enable_update_fileter false are omitted from the JSON. ln and
		/// modelname go out as "en" and "default" unless changed.
		/// </summary>
		public GetDriverListRequest()
		{
			this.oid = 0;
			this.ln = "en";
			this.modelname = "default";
            this.enable_update_fileter = false;
        }
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public int oid;
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string ln;
		[DataMember(Order = 3, EmitDefaultValue = false)]
		public string modelname;
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public bool enable_update_fileter { get; set; }
    }

	[DataContract]
	public class GetOSListRequest
	{
		public GetOSListRequest()
		{
			// modelname defaults to "-" here, not "default" as in GetDriverListRequest.
			this.ln = "en";
			this.modelname = "-";
		}
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public string ln;
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string modelname;
	}

    [DataContract]
    public class DownloadUrl
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string Global { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string China { get; set; }
    }

	[DataContract]
	public class FileObjectData
	{
		/// <summary>
		/// These initial values, including the empty DownloadUrl and the "" strings, exist only for
		/// objects created in code. After deserialization, missing members are null.
		/// </summary>
		public FileObjectData()
		{
			this.DownloadUrl = new DownloadUrl();
			this.HardwareInfoList = new List<HardwareInfo>();
			this.TargetDeviceID = "";
			this.TargetDeviceDriverVersion = "";
			this.TargetCanUpdate = false;
			this.TargetIsRedPoint = false;
			this.UpdateDeviceDriverExtSWID = "";
		}

		~FileObjectData()
		{
			if (this.DownloadUrl != null) { this.DownloadUrl = null; }
			if (this.HardwareInfoList != null) { this.HardwareInfoList = null; }
		}

		[DataMember(Order = 1, EmitDefaultValue = false)]
		public string Id { get; set; }
		/// <summary>
		/// BIOSFileObjectDataComparer parses Version as an int, so entries sorted with it need
		/// whole-number text.
		/// </summary>
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public string Version { get; set; }
		[DataMember(Order = 3, EmitDefaultValue = false)]
		public string Title { get; set; }
		[DataMember(Order = 4, EmitDefaultValue = false)]
		public string Description { get; set; }
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public string FileSize { get; set; } 
		[DataMember(Order = 6, EmitDefaultValue = false)]
		public string ReleaseDate { get; set; }
        [DataMember(Order = 7, EmitDefaultValue = false)]
        public uint IsRelease { get; set; }
        [DataMember(Order = 8, EmitDefaultValue = false)]
		public string PosType { get; set; }	
		[DataMember(Order = 9, EmitDefaultValue = false)]
		public DownloadUrl DownloadUrl { get; set; }
		[DataMember(Order = 10, EmitDefaultValue = false)]
		public List<HardwareInfo> HardwareInfoList { get; set; }

		[DataMember(Order = 11, EmitDefaultValue = false)]
		public string INFDate { get; set; }
		[DataMember(Order = 12, EmitDefaultValue = false)]
		public string SWID { get; set; }

		/// <summary>
		/// The properties from here down carry no DataMember, so the serializer neither writes nor
		/// fills them. After deserialization the strings are null, the dates are DateTime.MinValue
		/// and the flags are false.
		/// </summary>
		public string TargetDeviceID { get; set; }
		public string TargetDeviceDriverVersion { get; set; }
        public DateTime TargetDeviceDriverDate { get; set; }
        public bool TargetCanUpdate { get; set; }
		public string UpdateDeviceDriverVersion { get; set; }
        public DateTime UpdateDeviceDriverDate { get; set; }
        public bool TargetIsRedPoint { get; set; }
		public string UpdateDeviceDriverExtSWID { get; set; }
	}

	[DataContract]
	public class FileObject
	{
		public FileObject()
		{
			this.Files = new List<FileObjectData>();
		}

		~FileObject()
		{
			if (this.Files != null) { this.Files = null; }
		}

		[DataMember(Order = 1, EmitDefaultValue = false)]
		public string Name { get; set; }
		/// <summary>
		/// Count is a separate member, and nothing here keeps it equal to Files.Count.
		/// </summary>
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public uint Count { get; set; }
		[DataMember(Order = 3, EmitDefaultValue = false)]
		public List<FileObjectData> Files { get; set; }
	}

	[DataContract]
	public class ResultData
	{
		public ResultData()
		{
			this.Obj = new List<FileObject>();
		}

		~ResultData()
		{
			if (this.Obj != null) { this.Obj = null; }
		}

		[DataMember(Order = 1, EmitDefaultValue = false)]
		public int Count { get; set; }
		[DataMember(Order = 2, EmitDefaultValue = false)]
		public List<FileObject> Obj { get; set; }
    }

    /// <summary>
    /// Result is null whenever the JSON has no such member, so it must be checked before reading
    /// Obj.
    /// </summary>
    [DataContract]
    public class DriverDownloadListV2
	{
		[DataMember(Order = 1, EmitDefaultValue = false)]
		public ResultData Result { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Status { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    [DataContract]
    public class CpuObjectData
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    [DataContract]
    public class CpuObject
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    [DataContract]
    public class ResultCpuData
    {
        public ResultCpuData()
        {
            this.Obj = new List<CpuObject>();
        }

        ~ResultCpuData()
        {
            if (this.Obj != null) { this.Obj = null; }
        }

        [DataMember(Order = 1, EmitDefaultValue = false)]
        public List<CpuObject> Obj { get; set; }

        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string FaqLink { get; set; }

    }

    /// <summary>
    /// For Get Cpu Info
    /// </summary>
    public class CpuNameV2
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public ResultCpuData Result { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Status { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    [DataContract]
    public class DeviceInstance
    {
        /// <summary>
        /// All three device fields are strings, and driver_date is not parsed into a DateTime here.
        /// </summary>
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string device_id { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string driver_version { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string driver_date { get; set; }
    }

	[DataContract]
	public class DeviceInstanceList
	{
        public DeviceInstanceList()
        {
            this.device_list = new List<DeviceInstance>();
        }

        ~DeviceInstanceList()
        {
            if (this.device_list != null) { this.device_list = null; }
        }

        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string get_list_status { get; set; }
        /// <summary>
        /// device_list is a public field rather than a property; the serializer treats both the
        /// same way.
        /// </summary>
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public List<DeviceInstance> device_list;
    }

    [DataContract]
    public class osData
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string Id { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    [DataContract]
    public class ResultPdoData
    {
        /// <summary>
        /// Obj is a field here, while ResultData and ResultCpuData expose Obj as a property.
        /// </summary>
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public List<osData> Obj;

        public ResultPdoData()
        {
            this.Obj = new List<osData>();
        }

        ~ResultPdoData()
        {
            if (this.Obj != null) { this.Obj = null; }
        }
    }

    [DataContract]
    public class PdosData
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public ResultPdoData Result { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Status { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    /// <summary>
    /// Pack URIs for the essentials and latest tab icons, each in normal, hover, press and selected
    /// states. There is a light set and a darktheme set whose file names end in _dk. The fields are
    /// static but not readonly, so an assignment anywhere changes the icon for every later reader.
    /// </summary>
    public static class ResourceFileManager
    {
        public static string UriStringEssentialsIconLightNormal = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_essentials_normal.png";
        public static string UriStringEssentialsIconLightHover = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_essentials_hover.png";
        public static string UriStringEssentialsIconLightPress = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_essentials_press.png";
        public static string UriStringEssentialsIconLightSelected = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_essentials_selected.png";

        public static string UriStringLatestIconLightNormal = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_latest_normal.png";
        public static string UriStringLatestIconLightHover = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_latest_hover.png";
        public static string UriStringLatestIconLightPress = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_latest_press.png";
        public static string UriStringLatestIconLightSelected = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/taldeno_liveupdate_latest_selected.png";

        public static string UriStringEssentialsIconDarkNormal = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_essentials_normal_dk.png";
        public static string UriStringEssentialsIconDarkHover = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_essentials_hover_dk.png";
        public static string UriStringEssentialsIconDarkPress = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_essentials_press_dk.png";
        public static string UriStringEssentialsIconDarkSelected = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_essentials_selected_dk.png";

        public static string UriStringLatestIconDarkNormal = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_latest_normal_dk.png";
        public static string UriStringLatestIconDarkHover = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_latest_hover_dk.png";
        public static string UriStringLatestIconDarkPress = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_latest_press_dk.png";
        public static string UriStringLatestIconDarkSelected = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/tab/darktheme/taldeno_liveupdate_latest_selected_dk.png";
    }
}
