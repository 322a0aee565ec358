/*
 * Wraps a UserConfiguration to expose its values with fallbacks and to write four of them as JSON
 * text. Construction captures the system product name from EasClientDeviceInformation and a
 * per-install identifier from GetBISoftWareUUID. Several properties use these or fixed defaults
 * when InitRpcService is false.
 */
using System;
using Windows.Storage;
using Windows.Security.ExchangeActiveSyncProvisioning;
namespace BusinessIntelligence.Collection
{
	/// <summary>Object instance that used in the transmit process.</summary>
	internal sealed class UserConfigurationDataContract : IDisposable
	{
		UserConfiguration _config;
		private readonly string BISoftWareUUID = string.Empty;
		private readonly string NA = @"n/a";
		/// <summary>
		/// Field initializers run before the constructor body, so ModelName is read once per
		/// instance.
		/// </summary>
		private readonly string ModelName = new EasClientDeviceInformation().SystemProductName;
		internal UserConfigurationDataContract(UserConfiguration config)
		{
			this._config = config;
			this.BISoftWareUUID = GetBISoftWareUUID();
		}
		internal string Serializer()
		{
			// Values are inserted between quotes as they are, and a null becomes an empty string.
			// Only Service_Version is replaced, by Unknown, when empty.
			string section1 = @"""UI_Language"": """ + this.UILanguage + @"""," +
							  @"""UAP_Version"": """ + this.CallerAppVersion + @"""," +
							  @"""Service_Version"": """ + this.CallerServiceVersion + @"""," +
							  @"""CallerOSVersion"": """ + this.CallerOSVersion + @"""";

			return @"{" + section1 + @"}";
		}
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
		#region Properties
		internal string UILanguage { get { return this._config.UILanguage; } }
		#region App Information
		internal string CallerAppVersion { get { return this._config.CallerAppVersion; } }
		internal string CallerServiceVersion { get { return string.IsNullOrEmpty(this._config.CallerServiceVersion) ? "Unknown" : this._config.CallerServiceVersion; } }
		internal string CallerOSVersion { get { return this._config.CallerOSVersion; } }
		#endregion
		#region Device Information
		internal string DeviceID { get { return string.IsNullOrEmpty(this._config.DeviceID) ? this.NA : this._config.DeviceID; } }
		internal int BIServer { get { return this._config.BIServer; } }
		internal string WWServerDomain { get { return this._config.WWServerDomain; } }
		internal string CNServerDomain { get { return this._config.CNServerDomain; } }
		#endregion
		#region TrackID Information
		internal string TrackID { get { return this._config.TrackID; } }
		internal string TrackProtocolVer { get { return this._config.TrackProtocolVer; } }
		/// <summary>
		/// When InitRpcService is false, RandomUUID, DeviceModel, DeviceProductType and
		/// ManufacturingDate come from local values instead: the stored identifier, the system
		/// product name, 0 and a fixed DateTime.
		/// </summary>
		internal string RandomUUID { get { return (this._config.InitRpcService) ? this._config.RandomUUID : this.BISoftWareUUID; } }
		#endregion
		#region FW information
		internal string DeviceModel { get { return (this._config.InitRpcService) ? this._config.DeviceModel : this.ModelName; } }
		internal int DeviceProductType { get { return (this._config.InitRpcService) ? this._config.DeviceProductType : 0; } }
		internal DateTime ManufacturingDate { get { return (this._config.InitRpcService) ? this._config.ManufacturingDate : new DateTime(1900, 1, 1); } }
		#endregion

		/// <summary>
		/// Reads the identifier stored under BISoftWareUUID in local settings. A missing, empty or
		/// non-string value is replaced by a new one from BIGUIDHelper and saved, so later
		/// instances reuse it.
		/// </summary>
		private string GetBISoftWareUUID()
		{
			string SoftwareUUID = "UnKnown";
			try
			{
				ApplicationDataContainer localSettings = ApplicationData.Current.LocalSettings;
				BIGUIDHelper m_uuidHelper = new BIGUIDHelper();
				if (localSettings.Values.ContainsKey("BISoftWareUUID"))
				{
					SoftwareUUID = localSettings.Values["BISoftWareUUID"] as string;

					if (string.IsNullOrEmpty(SoftwareUUID))
					{
						SoftwareUUID = m_uuidHelper.BIGuidGenerator();
						localSettings.Values["BISoftWareUUID"] = SoftwareUUID;
					}
				}
				else
				{
					SoftwareUUID = m_uuidHelper.BIGuidGenerator();
					localSettings.Values["BISoftWareUUID"] = SoftwareUUID;
				}
			}
			catch
			{
				// If local settings cannot be used, each call makes a fresh identifier suffixed
				// _WIN32 and does not store it.
				BIGUIDHelper m_uuidHelper = new BIGUIDHelper();
				SoftwareUUID = m_uuidHelper.BIGuidGenerator() + @"_WIN32";
			}

			return string.IsNullOrEmpty(SoftwareUUID) ? "Unknown" : SoftwareUUID;
		}
		#endregion
	}
}
