/*
 * Caches API responses on disk, one encrypted file per cache name, and decides on each call
 * whether to reuse the file or call the API. Every public static method first runs _Initial, which
 * fetches the encryption key and loads the saved index of cache items; while the key is still
 * blank, caching is skipped and the API is called directly. Each name maps to an ApiCacheItem,
 * which is created under the shared semaphore and then called outside it, and whose own lock
 * serializes reads, fetches and counter updates for that name. The index is written back,
 * encrypted, when the application exits.
 */
using CydaVia.Api;
using CydaVia.Api.Feedback;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Win32Utils;
using static CydaVia.Utils.FileLogger3;
namespace CydaVia.Utils
{
	public class ApiCacheManager
	{
		/// <summary>
		/// Empty until _Initial gets the secret. It keys every file name and file body, and the
		/// public methods test it to decide whether caching is available at all.
		/// </summary>
		private static string CacheKey = string.Empty;
		/// <summary>
		/// Guards initialization, the ApiCacheItems dictionary and the index save on exit; it is
		/// held only briefly and is released before any item method runs.
		/// </summary>
		private static SemaphoreSlim ApiCacheSemaphore = new SemaphoreSlim(1);
		/// <summary>
		/// Keyed by cache name. _Initial replaces it wholesale with the deserialized index, and
		/// Current_Exit serializes it whole.
		/// </summary>
		private static Dictionary<string, ApiCacheItem> ApiCacheItems = new Dictionary<string, ApiCacheItem>();
		private static string CachedDataDir = Path.Combine(Win32Utils.MiscUtils.GetLocalDataPath(), "CachedFiles2");
		/// <summary>
		/// Stays empty until _Initial has the key, because the name is derived from ClassName
		/// encrypted with CacheKey.
		/// </summary>
		private static string CachedDataIndexFile = string.Empty;

		/// <summary>
		/// Per-name cache state. Its public fields are what the index JSON holds; the private
		/// Locker is not serialized, so each loaded item gets a fresh semaphore from its field
		/// initializer.
		/// </summary>
		private class ApiCacheItem
		{
			public string ApiName = string.Empty;
			public string CacheName = string.Empty;
			public string CacheFileName = string.Empty;
			public DateTime LastCallDay = DateTime.MinValue;
			public DateTime LastCallTimeStamp = DateTime.MinValue;
			public int CallCounter = 0;

			public ApiCacheItem(string apiName, string cacheName                )
			{
				ApiName = apiName;
				CacheName = cacheName;
				// The file name is the cache name AES-encrypted with CacheKey in hex; the cipher
				// is deterministic, so the same name maps to the same file on every run. CacheKey
				// must already be set, which the public methods check before creating items.
				CacheFileName = Path.Combine(ApiCacheManager.CachedDataDir, DataCoderUtils.Coder(cacheName, ApiCacheManager.CacheKey, false) + ".bin");
			}
			private ApiCacheItem() { }
			private SemaphoreSlim Locker = new SemaphoreSlim(1);

			public static ApiCacheItem FromJObject(JObject jo)
			{
				ApiCacheItem item = null;
				try
				{
					item = jo.ToObject<ApiCacheItem>();
				}
				catch(Exception ex)
				{
					// Rethrows after logging, so a malformed entry fails the caller rather than
					// yielding null.
					WriteApiExceptionLog(ex, "ApiCacheItem", "FromJObject");
					throw ex;
				}
				return item;
			}

			/// <summary>
			/// Per-day rule: -1 means always try the cache; otherwise the first maxCallPerDay calls
			/// of a day go to the API and later ones reuse the file. With a limit of 3, calls one
			/// to three fetch and raise CallCounter to 3, and the fourth sees 3 &gt;= 3 and reads
			/// the cache. The first call on a new day fails the LastCallDay check and fetches.
			/// </summary>
			private bool ShouldUseCache(int maxCallPerDay, DateTime today)
			{
				if (maxCallPerDay == -1)
				{
					return true;
				}
				else
				{
					if (!LastCallDay.Equals(today))
					{
						return false;
					}
					else if (CallCounter >= maxCallPerDay)
					{
						return true;
					}
				}
				return false;

			}

			/// <summary>
			/// Serializes on the item's Locker so only one read or fetch per name runs at a time;
			/// both the success path and the catch release it, and an API failure is logged and
			/// rethrown with the lock freed.
			/// </summary>
			public async Task<string> GetApiStringResultCached(BaseApi api, int maxCallPerDay, bool force)
			{
				try
				{
					await Locker.WaitAsync();
					var now = DateTime.Now;
					var today = now.Date;
					string apiResult = null;
					// force skips the check and always fetches. ReadCacheFile returns null on a
					// missing or unreadable file, which drops through to a fetch below.
					if (!force && ShouldUseCache(maxCallPerDay, today))
					{
						try
						{
							apiResult = ReadCacheFile(CacheFileName);
							WriteApiLog($"Use Cache perday <{CallCounter}>" + CacheName, "GetApiStringResultCached");
						}
						catch (Exception ex)
						{
							WriteApiExceptionLog(ex, $"cache <{CallCounter}>" + CacheName+" error", "GetApiStringResultCached");
						}
					}

					// Reached on a forced call, a cache miss or a failed read; the fresh result is
					// written to disk and counted before it is returned.
					if (apiResult == null)
					{
						// get result
						apiResult = await ApiUtility.GetResults<string>(api);
						WriteCacheFile(CacheFileName, apiResult);
						// today and now were captured at entry, so the counter and timestamp
						// reflect when the call began, not when the API answered.
						UpdateLastCall(today, now);
					}
					Locker.Release();
					return apiResult;
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, CacheName + " cache ex", "GetApiStringResultCached");
					Locker.Release();
					throw ex;
				}
			}

			/// <summary>
			/// Same flow as the per-day string method, but the cached text is parsed as JSON and
			/// the fetched object is stored via ToString.
			/// </summary>
			public async Task<JObject> GetApiJObjectResultCached(BaseApi api, int maxCallPerDay, bool force)
			{
				try
				{
					await Locker.WaitAsync();
					JObject jResult = null;
					var now = DateTime.Now;
					var today = now.Date;
					if (!force && ShouldUseCache(maxCallPerDay, today))
					{
						try
						{
							// A missing file passes null to JObject.Parse and a corrupt one fails
							// to parse; either throws into the catch below, leaving jResult null
							// so the API is called.
							jResult = JObject.Parse(ReadCacheFile(CacheFileName));
							WriteApiLog($"Use Cache perday <{CallCounter}>" + CacheName, "GetApiJObjectResultCached");
						}
						catch (Exception ex)
						{
							WriteApiExceptionLog(ex, $"cache <{CallCounter}>" + CacheName + " error", "GetApiJObjectResultCached");
						}
					}

					if (jResult == null)
					{
						// get result
						jResult = await ApiUtility.GetJObjectResults(api);
						WriteCacheFile(CacheFileName, jResult.ToString());
						UpdateLastCall(today, now);
					}

					Locker.Release();
					return jResult;
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, CacheName + " jo cache", "GetApiJObjectResultCached");
					Locker.Release();
					throw ex;
				}
			}



			/// <summary>
			/// Time-window rule: the file is reused while the last fetch plus timeSpan is still
			/// later than now. With a fetch at 10:00 and a 30-minute span, a call at 10:20 compares
			/// 10:30 with 10:20 and uses the cache; at 10:31 it fetches. The initial MinValue
			/// timestamp makes the first call fetch.
			/// </summary>
			public bool ShouldUseCache(TimeSpan timeSpan, DateTime now)
			{
				// Check Timespan
				if (LastCallTimeStamp.Add(timeSpan).CompareTo(now) > 0)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Time-window counterpart of the per-day string method. It still calls UpdateLastCall,
			/// so CallCounter and LastCallDay stay current for the per-day rule on the same item.
			/// </summary>
			public async Task<string> GetApiStringResultCached(BaseApi api, TimeSpan timeSpan, bool force)
			{
				try
				{
					await Locker.WaitAsync();
					
					var now = DateTime.Now;
					var today = now.Date;
					string apiResult = null;
					if (!force && ShouldUseCache(timeSpan, now))
					{
						try
						{
							apiResult = ReadCacheFile(CacheFileName);
							WriteApiLog($"Use Cache timespan <{CallCounter}>" + CacheName, "GetApiStringResultCached");
						}
						catch (Exception ex)
						{
							WriteApiExceptionLog(ex, $"cache <{CallCounter}>" + CacheName + " error", "GetApiStringResultCached");
						}
					}

					if (apiResult == null)
					{
						// get result
						apiResult = await ApiUtility.GetResults<string>(api);
						WriteCacheFile(CacheFileName, apiResult);
						UpdateLastCall(today, now);
					}
					Locker.Release();
					return apiResult;
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, CacheName + " cache ex", "GetApiStringResultCached");
					Locker.Release();
					throw ex;
				}
			}

			/// <summary>
			/// Validator-based caching with no time limit. A readable cached string is reused only
			/// if matchFunc1 accepts it, and a fetched string is stored and counted only if
			/// matchFunc2 accepts it; a rejected fetch is still returned to the caller.
			/// </summary>
			public async Task<string> GetApiStringResultCached2(BaseApi api, Func<string, bool> matchFunc1, Func<string, bool> matchFunc2, bool force)
			{
				try
				{
					await Locker.WaitAsync();
					string apiResult = null;

					
					var now = DateTime.Now;
					var today = now.Date;
					if (!force)
					{
						try
						{
							apiResult = ReadCacheFile(CacheFileName);
							WriteApiLog($"Use Cache timespan <{CallCounter}>" + CacheName, "GetApiStringResultCached2");
						}
						catch (Exception ex)
						{
							WriteApiExceptionLog(ex, $"cache <{CallCounter}>" + CacheName + " error", "GetApiStringResultCached2");
						}
					}
					// matchFunc1 is called only for a non-null cached value, and rejecting it
					// forces a fetch.
					if (apiResult != null && !matchFunc1(apiResult))
					{
						apiResult = null;
					}

					if (apiResult == null)
					{
						// get result
						apiResult = await ApiUtility.GetResults<string>(api);
						// When matchFunc2 rejects the result, the old file stays on disk, and the
						// next call tests it with matchFunc1 again.
						if (matchFunc2(apiResult))
						{
							WriteCacheFile(CacheFileName, apiResult);
							UpdateLastCall(today, now);
						}
					}
					Locker.Release();
					return apiResult;
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, CacheName + " string cache", "GetApiStringResultCached2");
					Locker.Release();
					throw ex;
				}
			}

			/// <summary>
			/// JObject form of the time-window method: it parses the cached text and stores the
			/// fetched object's JSON text.
			/// </summary>
			public async Task<JObject> GetApiJObjectResultCached(BaseApi api, TimeSpan timeSpan, bool force)
			{
				try
				{
					await Locker.WaitAsync();
					JObject jResult = null;
					var now = DateTime.Now;
					var today = now.Date;
					if (!force && ShouldUseCache(timeSpan, now))
					{
						try
						{
							jResult = JObject.Parse(ReadCacheFile(CacheFileName));
							WriteApiLog($"Use Cache timespan <{CallCounter}>" + CacheName, "GetApiJObjectResultCached");
						}
						catch (Exception ex)
						{
							WriteApiExceptionLog(ex, $"cache <{CallCounter}>" + CacheName + " error", "GetApiJObjectResultCached");
						}
					}

					if (jResult == null)
					{
						// get result
						jResult = await ApiUtility.GetJObjectResults(api);
						WriteCacheFile(CacheFileName, jResult.ToString());
						UpdateLastCall(today, now);
					}
					Locker.Release();
					return jResult;
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, CacheName + " jo cache", "GetApiJObjectResultCached");
					Locker.Release();
					throw ex;
				}
			}

			/// <summary>
			/// JObject form of the validator method; matchFunc1 sees the parsed cached object and
			/// matchFunc2 sees the fetched one.
			/// </summary>
			public async Task<JObject> GetApiJObjectResultCached2(BaseApi api, Func<JObject, bool> matchFunc1, Func<JObject, bool> matchFunc2, bool force)
			{
				try
				{
					await Locker.WaitAsync();
					JObject jResult = null;

					var now = DateTime.Now;
					var today = now.Date;
					if (!force)
					{
						try
						{
							jResult = JObject.Parse(ReadCacheFile(CacheFileName));
							WriteApiLog($"Use Cache timespan <{CallCounter}>" + CacheName, "GetApiJObjectResultCached2");
						}
						catch (Exception ex)
						{
							WriteApiExceptionLog(ex, $"cache <{CallCounter}>" + CacheName + " error", "GetApiJObjectResultCached2");
						}
					}

					if (jResult != null && !matchFunc1(jResult))
					{
						jResult = null;
					}

					if (jResult == null)
					{
						// get result
						jResult = await ApiUtility.GetJObjectResults(api);
						if (matchFunc2(jResult))
						{
							WriteCacheFile(CacheFileName, jResult.ToString());
							UpdateLastCall(today, now);
						}
					}

					Locker.Release();
					return jResult;
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, CacheName + " jo cache", "GetApiJObjectResultCached2");
					Locker.Release();
					throw ex;
				}
			}

			/// <summary>
			/// The first call on a later day resets CallCounter to 1, and any other call increments
			/// it; LastCallTimeStamp always moves to now for the time-window rule. For example, two
			/// fetches yesterday followed by one today leave LastCallDay as today and CallCounter
			/// at 1.
			/// </summary>
			private void UpdateLastCall(DateTime today, DateTime now)
			{

				if (LastCallDay.CompareTo(today) < 0)
				{
					LastCallDay = today;
					CallCounter = 1;
				}
				else
				{
					CallCounter++;
				}
				LastCallTimeStamp = now;
			}

			/// <summary>
			/// Returns null instead of throwing. A missing file raises an exception that the catch
			/// logs, together with any decoding error, so callers only need a null check.
			/// </summary>
			private string ReadCacheFile(string cacheFileName)
			{
				string cacheData = null;
				try
				{
					if (File.Exists(cacheFileName))
					{
						// read
						cacheData = DataCoderUtils.Decoder(File.ReadAllText(cacheFileName), ApiCacheManager.CacheKey);
					}
					else
					{
						throw new Exception("File Not Existed");
					}
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, "Read C file " + CacheName, "ReadCacheFile");
				}
				return cacheData;
			}

			/// <summary>
			/// Creates the cache folder on first use and stores the content as Base64 AES text.
			/// Write errors are logged and swallowed, so the caller still returns the fetched
			/// result.
			/// </summary>
			private void WriteCacheFile(string cacheFileName, string content)
			{
				try
				{
					if (!Directory.Exists(ApiCacheManager.CachedDataDir))
					{
						Directory.CreateDirectory(ApiCacheManager.CachedDataDir);
					}
					var jsonBase64 = DataCoderUtils.Coder(System.Text.Encoding.UTF8.GetBytes(content), ApiCacheManager.CacheKey);
					File.WriteAllText(cacheFileName, jsonBase64);
				}
				catch (Exception ex)
				{
					WriteApiExceptionLog(ex, "Write C file " + CacheName, "WriteCacheFile");
				}
			}
		}

		/// <summary>
		/// Serves as the log name, as the name passed to the secret lookup and as the plaintext of
		/// the index file name.
		/// </summary>
		private const string ClassName = "ApiCacheManager";
		private const string Secret = "<API_CACHE_SECRET_PLACEHOLDER>";
		private const string CHECK_API_RECORD_V2 = "CheckApiRecordV2";




		/// <summary>
		/// Per-day JObject entry point. The other public wrappers follow the same steps and differ
		/// only in the item method they call.
		/// </summary>
		public static async Task<JObject> GetApiJObjectCache(string cacheName, BaseApi api, int maxCallPerDay, bool force = false)
		{
			// _Initial runs on every call but only does work while CacheKey is blank.
			await _Initial();
			if (string.IsNullOrWhiteSpace(CacheKey))
			{
				WriteApiLog("Oops! cache not ready, Just direct per day call", "GetApiJObjectCache");
				return await ApiUtility.GetJObjectResults(api);
			}
			// The dictionary is checked and filled under the shared semaphore, which is released
			// before the item method runs, so a slow fetch for one name does not hold up other
			// names; concurrent callers for the same name wait on that item's own lock instead.
			await ApiCacheSemaphore.WaitAsync();
			if (!ApiCacheItems.ContainsKey(cacheName))
			{
				// ApiName and CacheName are both set to the cache name here.
				ApiCacheItems[cacheName] = new ApiCacheItem(cacheName, cacheName);
			}
			ApiCacheSemaphore.Release();

			try
			{
				return await ApiCacheItems[cacheName].GetApiJObjectResultCached(api, maxCallPerDay, force);
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get cache " + cacheName, "GetApiJObjectCache");
				throw ex;
			}
		}

		/// <summary>
		/// String version of the per-day entry point; it returns the raw response text.
		/// </summary>
		public static async Task<string> GetApiCache(string cacheName, BaseApi api, int maxCallPerDay, bool force = false)
		{
			await _Initial();
			if (string.IsNullOrWhiteSpace(CacheKey))
			{
				WriteApiLog("Oops! cache not ready, Just direct per day call", "GetApiCache");
				return await ApiUtility.GetResults<string>(api);
			}
			await ApiCacheSemaphore.WaitAsync();
			if (!ApiCacheItems.ContainsKey(cacheName))
			{
				ApiCacheItems[cacheName] = new ApiCacheItem(cacheName, cacheName);
			}
			ApiCacheSemaphore.Release();

			try
			{
				return await ApiCacheItems[cacheName].GetApiStringResultCached(api, maxCallPerDay, force);
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get cache " + cacheName, "GetApiCache");
				throw ex;
			}
		}

		/// <summary>
		/// Time-window JObject entry point.
		/// </summary>
		public static async Task<JObject> GetApiJObjectCache(string cacheName, BaseApi api, TimeSpan timeSpan, bool force = false)
		{
			await _Initial();
			if (string.IsNullOrWhiteSpace(CacheKey))
			{
				WriteApiLog("Oops! cache not ready, Just direct per day call", "GetApiJObjectCache");
				return await ApiUtility.GetJObjectResults(api);
			}
			await ApiCacheSemaphore.WaitAsync();
			if (!ApiCacheItems.ContainsKey(cacheName))
			{
				ApiCacheItems[cacheName] = new ApiCacheItem(cacheName, cacheName);
			}
			ApiCacheSemaphore.Release();

			try
			{
				return await ApiCacheItems[cacheName].GetApiJObjectResultCached(api, timeSpan, force);
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get cache " + cacheName, "GetApiJObjectCache");
				throw ex;
			}
		}

		/// <summary>
		/// Time-window string entry point.
		/// </summary>
		public static async Task<string> GetApiCache(string cacheName, BaseApi api, TimeSpan timeSpan, bool force = false)
		{
			await _Initial();
			if (string.IsNullOrWhiteSpace(CacheKey))
			{
				WriteApiLog("Oops! cache not ready, Just direct per day call", "GetApiCache");
				return await ApiUtility.GetResults<string>(api);
			}
			await ApiCacheSemaphore.WaitAsync();
			if (!ApiCacheItems.ContainsKey(cacheName))
			{
				ApiCacheItems[cacheName] = new ApiCacheItem(cacheName, cacheName);
			}
			ApiCacheSemaphore.Release();

			try
			{
				return await ApiCacheItems[cacheName].GetApiStringResultCached(api, timeSpan, force);
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get cache " + cacheName, "GetApiCache");
				throw ex;
			}
		}

		/// <summary>
		/// Validator-based JObject entry point; both functions are passed through unchanged to the
		/// item.
		/// </summary>
		public static async Task<JObject> GetApiJObjectCache2(string cacheName, BaseApi api, Func<JObject, bool> matchFun1, Func<JObject, bool> matchFun2, bool force = false)
		{
			await _Initial();
			if (string.IsNullOrWhiteSpace(CacheKey))
			{
				WriteApiLog("Oops! cache not ready, Just direct per day call", "GetApiJObjectCache2");
				return await ApiUtility.GetJObjectResults(api);
			}
			await ApiCacheSemaphore.WaitAsync();
			if (!ApiCacheItems.ContainsKey(cacheName))
			{
				ApiCacheItems[cacheName] = new ApiCacheItem(cacheName, cacheName);
			}
			ApiCacheSemaphore.Release();

			try
			{
				return await ApiCacheItems[cacheName].GetApiJObjectResultCached2(api, matchFun1, matchFun2, force);
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get cache " + cacheName, "GetApiJObjectCache2");
				throw ex;
			}
		}

		/// <summary>
		/// Validator-based string entry point.
		/// </summary>
		public static async Task<string> GetApiCache2(string cacheName, BaseApi api, Func<string, bool> matchFun1, Func<string, bool> matchFun2, bool force = false)
		{
			await _Initial();
			if (string.IsNullOrWhiteSpace(CacheKey))
			{
				WriteApiLog("Oops! cache not ready, Just direct per day call", "GetApiCache2");
				return await ApiUtility.GetResults<string>(api);
			}
			await ApiCacheSemaphore.WaitAsync();
			if (!ApiCacheItems.ContainsKey(cacheName))
			{
				ApiCacheItems[cacheName] = new ApiCacheItem(cacheName, cacheName);
			}
			ApiCacheSemaphore.Release();

			try
			{
				return await ApiCacheItems[cacheName].GetApiStringResultCached2(api, matchFun1, matchFun2, force);
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get cache " + cacheName, "GetApiCache2");
				throw ex;
			}
		}

		public static async Task<JObject> QueryIP2Location(bool isCN, int maxCallPerDay, bool force                  )
		{
			var api = new QueryIP2Location(isCN);
			// The cache name carries the flag, so "QueryIP2Location-True" and
			// "QueryIP2Location-False" are separate items with separate files.
			return await GetApiJObjectCache("QueryIP2Location-" + isCN.ToString(), api, maxCallPerDay, force);
		}

		public static async Task<JObject> QueryIP2Location(bool isCN, TimeSpan timeSpan, bool force                  )
		{
			var api = new QueryIP2Location(isCN);
			// Shares the item with the per-day overload for the same flag, so both rules read the
			// same file and update the same counters.
			return await GetApiJObjectCache("QueryIP2Location-" + isCN.ToString(), api, timeSpan, force);
		}

		/// <summary>
		/// Runs under the shared semaphore so only one caller fetches the key and loads the index.
		/// Exceptions are logged and swallowed: if one occurs before CacheKey is set, the next
		/// public call retries; otherwise caching proceeds with whatever dictionary is in place.
		/// </summary>
		private static async Task _Initial()
		{
			await ApiCacheSemaphore.WaitAsync();
			try
			{
				if (string.IsNullOrWhiteSpace(CacheKey))
				{
					CacheKey = ApiUtility.GetApiSecret(ClassName, Secret).Value;
					// Exit is subscribed through the UI dispatcher before the index load, so a
					// missing or corrupt index still leaves the save-on-exit hooked up.
					Application.Current.Dispatcher.Invoke(() =>
						Application.Current.Exit += Current_Exit
					);
					// Needs the CacheKey set above; like the item file names, it is the same for a
					// given key on every run.
					CachedDataIndexFile = Path.Combine(MiscUtils.GetLocalDataPath(), DataCoderUtils.Coder(ClassName, CacheKey, false) + ".bin");
					// On the first run the file does not exist, ReadAllText throws, and the empty
					// dictionary from the field initializer is kept.
					ApiCacheItems = JObject.Parse(DataCoderUtils.Decoder(File.ReadAllText(CachedDataIndexFile), CacheKey)).ToObject<Dictionary<string, ApiCacheItem>>();
				}
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Get ACMK", "_Initial");
			}
			ApiCacheSemaphore.Release();
		}



		/// <summary>
		/// Uses a blocking Wait because the event handler is synchronous. It writes the whole
		/// dictionary, including counters and timestamps, as encrypted JSON so that they survive a
		/// restart.
		/// </summary>
		private static void Current_Exit(object sender, ExitEventArgs e)
		{
			ApiCacheSemaphore.Wait();
			try
			{
				var jsonString = JObject.FromObject(ApiCacheItems).ToString();
				File.WriteAllText(CachedDataIndexFile, DataCoderUtils.Coder(jsonString, CacheKey));
			}
			catch (Exception ex)
			{
				WriteApiExceptionLog(ex, "Save cache index", "Current_Exit");
			}
			ApiCacheSemaphore.Release();
		}
	}
}
