/*
 * Supplies the data behind the no-login screens: region lists for the selectors and a check of
 * whether an account is registered. A single lazily created instance reads the last login setting
 * and subscribes to region-list changes from the parameter manager. Init must then run to fill the
 * worldwide, CN and full country lists and to copy a bundled image into the local data folder. A
 * region change replaces the matching list and raises RegionRefreshedEventHandler. The account
 * check comes in two forms: an awaitable one that returns a bool, and a fire-and-forget one that
 * reports through OobeMailCheckedEventHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CydaVia;
using CydaVia.Api.MemberCenter;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils.BasicParameter;
using Win32Utils;

namespace NoLogin
{
    /// <summary>
    /// NoLoginDataInternal host all the method to get data from moudle
    /// </summary>
    public class NoLoginDataInternal
    {
        /// <summary>
        /// This name identifies the class as the source in event-source log entries.
        /// </summary>
        private const string ClassName = "NoLoginDataInternal";

        /// <summary>
        /// The instance is created on the first GetInstance call and kept for the rest of the
        /// process.
        /// </summary>
        public static NoLoginDataInternal _intance = null;

        private BasicParameterManager m_BasicParameterManager;

        /// <summary>
        /// This is invoked with the isCN flag after a list has been replaced. Assigning with =
        /// replaces any earlier subscriber, while += adds one.
        /// </summary>
        public RegionRefreshedEvent RegionRefreshedEventHandler = null;
        /// <summary>
        /// CheckOobeData invokes this with the account and whether it counts as registered.
        /// </summary>
        public OobeMailCheckedEvent OobeMailCheckedEventHandler = null;

        private readonly object OobeMailCheckingObject = new object();

        /// <summary>
        /// The lists start empty, so GetRegionList called before Init returns an empty list.
        /// </summary>
        public List<CountryCodeItem> WwCountryList = new List<CountryCodeItem>();
        public List<CountryCodeItem> CnCountryList = new List<CountryCodeItem>();
        public List<CountryCodeItem> FullCountryList = new List<CountryCodeItem>();

        /// <summary>
        /// This stays empty if reading the LastLogin setting throws.
        /// </summary>
        public string LastSuccessedLogin = string.Empty;

        /// <summary>
        /// There is no locking, so the first caller creates the instance.
        /// </summary>
        public static NoLoginDataInternal GetInstance()
        {
            if (_intance == null)
            {
                _intance = new NoLoginDataInternal();
            }

            return _intance;
        }

        private NoLoginDataInternal()
        {
            // Reading the setting is wrapped separately so that a failure is logged without
            // skipping the parameter manager subscription below.
            try
            {
                LastSuccessedLogin = (string)MiscUtils.GetLocalSettingValue("LastLogin");
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex);
            }
            m_BasicParameterManager = BasicParameterManager.GetInstance();
            // Because the constructor is private and runs once for the single instance, this
            // handler is attached only once.
            m_BasicParameterManager.RegionListChangedHandler += new RegionListChanged(RegionListChangedCallback);
        }

        public void Init()
        {
            // false selects the worldwide list and true the CN list, which matches the isCN flag
            // used in RegionListChangedCallback.
            WwCountryList = m_BasicParameterManager.GetCountryCodeList(false);
            CnCountryList = m_BasicParameterManager.GetCountryCodeList(true);
            FullCountryList = m_BasicParameterManager.GetFullCountryCodeList();

            // The image copy has its own try block, so a copy failure is logged while the lists
            // loaded above are kept.
            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                string file_name = "taldeno_image_googlebackto.png";

                // The source is the Images folder next to the executing assembly; the destination
                // is the local data path with the same file name.
                string source = Path.Combine(Path.GetDirectoryName(executingAssembly.Location), @"Images\" + file_name);
                string before = Path.Combine(MiscUtils.GetLocalDataPath(), file_name);
                // The copy happens only when the destination is missing, so an existing copy is
                // left as it is.
                if(!File.Exists(before))
                    File.Copy(source, before);
            }
            catch(Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "Copy GM image");
            }
        }

        /// <summary>
        /// Region list change listener
        /// </summary>
        /// <param name="isCN"></param>
        /// <param name="countryList"></param>
        private void RegionListChangedCallback(bool isCN, List<CountryCodeItem> countryList)
        {
            // Only the worldwide or the CN list is replaced here; FullCountryList changes only
            // through Init.
            if (isCN)
            {
                CnCountryList = countryList;
            }
            else
            {
                WwCountryList = countryList;
            }
            // The event is raised after the assignment, so a handler that calls GetRegionList
            // already sees the new list.
            if (RegionRefreshedEventHandler != null)
            {
                RegionRefreshedEventHandler(isCN);
            }
        }

        /// <summary>
        /// get the region data which using by the UI
        /// </summary>
        /// <param name="isCN"></param>
        /// <returns></returns>
        public List<CountryCodeItemInternal> GetRegionList(bool isCN)
        {
            // A new list is built on every call, so callers can change it without touching the
            // stored lists.
            List<CountryCodeItemInternal> lstRegionItemInternal = new List<CountryCodeItemInternal>();

            List<CountryCodeItem> lstRegionItem = isCN ? CnCountryList : WwCountryList;
            lstRegionItem.ForEach(item => 
            {
                // Country_2D maps to LangTwo and countryabbr to LangThree. The display text
                // appends the local name in parentheses when it is not blank, for example "Japan"
                // with local "日本" gives "Japan(日本)", and "Japan" with a blank local name stays
                // "Japan".
                lstRegionItemInternal.Add(new CountryCodeItemInternal(item.country, item.Country_2D, item.countryabbr, 
                    item.country + (string.IsNullOrWhiteSpace(item.country_local) ? "" : "(" + item.country_local + ")")));
            });

            return lstRegionItemInternal;
        }

        /// <summary>
        /// get the full region data which using by the UI
        /// </summary>
        /// <returns></returns>
        public List<CountryCodeItemInternal> GetFullRegionList()
        {
            List<CountryCodeItemInternal> lstRegionItemInternal = new List<CountryCodeItemInternal>();

            // This uses the same item mapping as GetRegionList, but over FullCountryList.
            List<CountryCodeItem> lstRegionItem = FullCountryList;
            lstRegionItem.ForEach(item =>
            {
                lstRegionItemInternal.Add(new CountryCodeItemInternal(item.country, item.Country_2D, item.countryabbr, 
                    item.country + (string.IsNullOrWhiteSpace(item.country_local) ? "" : "(" + item.country_local + ")")));
            });

            return lstRegionItemInternal;
        }

        /// <summary>
        /// check the email when prelogin
        /// </summary>
        public async Task<bool> CheckOobeDataAsync(string account, string webApiRegion)
        {
            // res starts as true, so a blank account returns true without any lookup.
            bool res = true;
            Utils.MiscUtils.WriteNoLoginLog("IN CheckOobeData");
            try
            {
                // The cases are: a blank account returns true; a non-blank reply returns true; a
                // blank reply returns false; a lookup exception returns false; an exception
                // outside the lookup returns true.
                if (!String.IsNullOrWhiteSpace(account))
                {
                    //Http: Email
                    try
                    {
                        Utils.MiscUtils.WriteNoLoginLog("OOBE EMail checking");
                        // The lookup treats any non-blank reply from CkBriveriaAccount as
                        // registered.
                        string briveriaAccountPatternString = await BriveriaSsoLoginManager.GetInstance().CkBriveriaAccount(account, CountryParams.RegionCode.CurrentRegion.ISO3CountryCode);
                        if (!String.IsNullOrWhiteSpace(briveriaAccountPatternString))
                        {
                            Utils.MiscUtils.WriteNoLoginLog("OOBE EMail checked");
                            res = true;
                        }
                        else
                        {
                            Utils.MiscUtils.WriteNoLoginLog("OOBE EMail: not registered");
                            res = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.MiscUtils.WriteExceptionLog(ex, "OOBE EMail exception");
                        res = false;
                    }
                }
                else
                {
                    Utils.MiscUtils.WriteNoLoginLog("account is empty");
                }
            }
            catch (Exception ex)
            {
                // An unexpected failure outside the lookup lets the flow continue by reporting
                // true.
                Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher");
                res = true;
            }
            finally
            {
                Utils.MiscUtils.WriteNoLoginLog("OUT CheckOobeData");
            }
            return res;
        }
        /// <summary>
        /// This returns at once. The result arrives later through OobeMailCheckedEventHandler on a
        /// thread-pool thread, so UI handlers must marshal back to the dispatcher themselves.
        /// </summary>
        public void CheckOobeData(string account, string webApiRegion)
        {
            // The 30-second token prevents the task from starting once it has expired. It also
            // feeds the check after the lookup: a reply that arrives at 31 seconds throws
            // OperationCanceledException, which the inner catch reports as false.
            var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromMilliseconds(30000));
            Utils.MiscUtils.WriteNoLoginLog("IN CheckOobeData");
            Task.Run(async () =>
            {
                try
                {
                    if (String.IsNullOrWhiteSpace(account) == false)
                    {
                        //Http: Email
                        try
                        {
                            Utils.MiscUtils.WriteNoLoginLog("OOBE EMail checking");
                            // The lookup uses the current region's three-letter ISO code.
                            string briveriaAccountPatternString = await BriveriaSsoLoginManager.GetInstance().CkBriveriaAccount(account, CountryParams.RegionCode.CurrentRegion.ISO3CountryCode);
                            cts.Token.ThrowIfCancellationRequested();
                            if (!String.IsNullOrWhiteSpace(briveriaAccountPatternString))
                            {
                                Utils.MiscUtils.WriteNoLoginLog("OOBE EMail checked");
                                OobeMailCheckedEventHandler?.Invoke(account, true);
                            }
                            else
                            {
                                Utils.MiscUtils.WriteNoLoginLog("OOBE EMail: not registered");
                                OobeMailCheckedEventHandler?.Invoke(account, false);
                            }

                        }
                        catch (Exception ex)
                        {
                            Utils.MiscUtils.WriteExceptionLog(ex, "OOBE EMail exception");
                            OobeMailCheckedEventHandler?.Invoke(account, false);
                        }
                    }
                    else
                    {
                        Utils.MiscUtils.WriteNoLoginLog("account is empty");
                        // A blank account is reported as true, which matches the awaitable
                        // version.
                        OobeMailCheckedEventHandler?.Invoke(account, true);
                    }
                }
                catch (Exception ex)
                {
                    Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher");
                    // An unexpected failure outside the lookup is reported as true, as in
                    // CheckOobeDataAsync.
                    OobeMailCheckedEventHandler?.Invoke(account, true);
                }
            }, cts.Token);
        }

        /// <summary>
        /// get the latest oobe file content
        /// </summary>
        /// <param name="filename">system32\\oobe\\info\\$filename </param>
        /// <returns></returns>
        private string _ReadOobeFile(string filename)
        {
            // If the read fails, the method returns this empty string after the exception is
            // logged.
            string content = string.Empty;

            try
            {
                // The path is the system folder followed by oobe\info and the given file name.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\oobe\\info\\" + filename;

                MetroEventSource.Log.FunctionInner(ClassName, "Loading " + path, MetroEventSource.GetCaller());
                // The file's raw bytes are returned as Base64 text, not as decoded content.
                content = Convert.ToBase64String(File.ReadAllBytes(path));
            }
            catch (System.Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex);
            }

            return content;
        }
    }
}
