/*
 * Builds encrypted text and event records from event arguments and user configuration.
 * EventDataBuilder and EventConfigBuilder each serialize a data contract to JSON text and pass it
 * to AesUwpEncryptDecrypt.Context.Encrypt. EventBuilder fills a BIEventData from the configuration
 * and the arguments, then stamps it with a Hash from EncryptHashData. Every method catches any
 * exception and reports failure only as an empty string or null.
 */
using JalleMex.Collection.Recorder;
using BusinessIntelligence.Collection;
using System;
using System.Text;
namespace BusinessIntelligence.Collection
{
	/// <summary>Builder class that provides the method to make sure the object instance is generating and configured in the correct way.</summary>
	internal sealed class BIEventDataBuilder
	{
		/// <summary>
		/// The enums are cast to int so the int constructor of EventDataContract is used; any
		/// failure in serializing or encrypting yields string.Empty.
		/// </summary>
		internal static string EventDataBuilder(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count)
		{
			try
			{
				using (EventDataContract data = new EventDataContract((int)subject, category, (int)action, (int)page, appId, label, count))
				{
					return AesUwpEncryptDecrypt.Context.Encrypt(data.Serializer());
				}
			}
			catch (Exception)
			{
			}
			
			return string.Empty;
		}
		internal static string EventConfigBuilder(UserConfiguration configuration)
		{
			try
			{
				using (UserConfigurationDataContract data = new UserConfigurationDataContract(configuration))
				{
					return AesUwpEncryptDecrypt.Context.Encrypt(data.Serializer());
				}
			}
			catch (Exception)
			{
			}

			return string.Empty;
		}
		/// <summary>
		/// Returns null when anything throws. For example, a null, empty or non-numeric appId makes
		/// int.Parse throw here, since there is no "3" default as in EventDataContract.
		/// </summary>
		internal static BIEventData EventBuilder(UserConfiguration configuration, BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count)
		{
			try
			{
				BIEventData eventData = new BIEventData()
				{
					GUID = Guid.NewGuid().ToString("D"),
					ClientTime = new DateTime(DateTime.UtcNow.Ticks),
					DeviceUUID = @"TBD",
					Model = @"TBD",
					ProductType = configuration.DeviceProductType,
					CallerAppName = @"TBD",
					ManufacturingDate = configuration.ManufacturingDate,
					Lang = configuration.UILanguage,
					CallerAppVer = configuration.CallerAppVersion,
					CallerOSVer = configuration.CallerOSVersion,
					CallerServiceVer = configuration.CallerServiceVersion,
					Subject = (int)subject,
					Category = category,
					AppId = int.Parse(appId),
					Action = (int)action,
					Page = (int)page,
					Label = label,
					Count = (int)count,
					Reserved = string.Empty
				};

				// Hash is computed after the initializer so it reads the final field values.
				eventData.Hash = EncryptHashData(eventData);

				return eventData;
			}
			catch (Exception)
			{
			}

			return null;
		}
		/// <summary>
		/// Appends eight fields, each followed by a semicolon, and encrypts the text. For example,
		/// Subject 1, Page 2, Action 3, AppId 4, Category c, Label l and version 1.0 give
		/// 1;2;3;4;c;l; then the invariant millisecond time, then ;1.0;.
		/// </summary>
		private static string EncryptHashData(BIEventData biData)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(biData.Subject);
			sb.Append(";");
			sb.Append(biData.Page);
			sb.Append(";");
			sb.Append(biData.Action);
			sb.Append(";");
			sb.Append(biData.AppId);
			sb.Append(";");
			sb.Append(biData.Category);
			sb.Append(";");
			sb.Append(biData.Label);
			sb.Append(";");
			sb.Append(biData.ClientTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture));
			sb.Append(";");
			sb.Append(biData.CallerAppVer);
			sb.Append(";");

			return AesUwpEncryptDecrypt.Context.Encrypt(sb.ToString());
		}
	}
}
