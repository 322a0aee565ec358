/*
 * Holds the bindable state of an update list: counts, last-check day and time, the LU and WU item
 * lists and their logs, and the flags that enable the update and refresh actions.
 * GetAluInfoFromRPCClient fills this state from ALU_Service.ALU_rpcClient. It turns each raw LU
 * item into an LUItem_BRIVERIA and parses the WU text into WUItem_BRIVERIA records, and on any
 * exception it falls back to init_ALUValue. ReloadAluInforForMultiLan relabels the items and logs
 * already loaded when the UI language differs from ALU_Service.Instance.lastLanguageStr. Every
 * non-collection property raises PropertyChanged from its setter, so each assignment during a
 * refresh reaches bound views as it happens.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using LorneTor.Service;
namespace LorneTor
{
    public class ALUInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; CallerMemberName fills in the calling
        /// property's name, so setters call it with no argument. With no subscribers nothing
        /// happens.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private int _m_Count = 0;
        /// <summary>
        /// Total of LU and WU items, set once at the end of a refresh.
        /// </summary>
        public int m_Count
        {
            set
            {
                _m_Count = value;
                NotifyPropertyChanged();
            }
            get { return _m_Count; }
        }
        public int _m_LUCriticalCount = 0;
        /// <summary>
        /// The critical and recommended counts are copied as the RPC client reports them, not
        /// counted from the loaded items.
        /// </summary>
        public int m_LUCriticalCount
        {
            set
            {
                _m_LUCriticalCount = value;
                NotifyPropertyChanged();
            }
            get { return _m_LUCriticalCount; }
        }
        private int _m_LURecommandCount = 0;
        public int m_LURecommandCount
        {
            set
            {
                _m_LURecommandCount = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _m_LURecommandCount;
            }
        }
        private string _m_LstCheckTime = "";
        /// <summary>
        /// Last-check time and day are kept as ready-made text; a refresh formats them with the
        /// current culture's short time and short date patterns.
        /// </summary>
        public string m_LstCheckTime
        {
            set
            {
                _m_LstCheckTime = value;

                NotifyPropertyChanged();
            }
            get
            {
                return _m_LstCheckTime;
            }
        }
        private string _m_LstCheckDay = "";
        public string m_LstCheckDay
        {
            set
            {
                _m_LstCheckDay = value;
                NotifyPropertyChanged();
            }
            get { return _m_LstCheckDay; }
        }

        private int _m_CheckeItemCount = 0;
        /// <summary>
        /// Number of items that start out checked. Every set also recomputes m_CanUpdatOP: it
        /// becomes true only when the value is positive and ALU_Service.Instance.g_ALU_DelayReboot
        /// is false at the moment of the set. A later change to that flag has no effect until the
        /// next set. For example, setting 2 while the flag is true leaves m_CanUpdatOP false.
        /// </summary>
        public int m_CheckeItemCount
        {
            get
            {
                return _m_CheckeItemCount;
            }
            set
            {
                _m_CheckeItemCount = value;

                if (value > 0 && ALU_Service.Instance.g_ALU_DelayReboot == false)
                {
                    m_CanUpdatOP = true;
                }
                else
                {
                    m_CanUpdatOP = false;
                }

                NotifyPropertyChanged();
            }
        }
        private bool _m_CanUpdatOP = false;
        /// <summary>
        /// Enables the update action; it is written by the m_CheckeItemCount setter and again at
        /// the end of a refresh.
        /// </summary>
        public bool m_CanUpdatOP
        {
            get
            {
                return _m_CanUpdatOP;
            }
            set
            {
                _m_CanUpdatOP = value;

                NotifyPropertyChanged();
            }

        }

        private bool _m_CanRefresh = false;
        /// <summary>
        /// Set to true by a refresh that gets past reading the counts; init_ALUValue leaves it as
        /// it is.
        /// </summary>
        public bool m_CanRefresh
        {
            get
            {
                return _m_CanRefresh;
            }
            set
            {
                _m_CanRefresh = value;
                NotifyPropertyChanged();
            }

        }

        /// <summary>
        /// These are auto-properties, which raise no change event, so replacing the collections is
        /// announced explicitly in init_ALUValue.
        /// </summary>
        public ObservableCollection<LUItem_BRIVERIA> m_LUItems { set; get; }
        public ObservableCollection<WUItem_BRIVERIA> m_WUItems { set; get; }

        private double _ListMaxHeight = 0;
        public double m_ListMaxHeight
        {
            set
            {
                _ListMaxHeight = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _ListMaxHeight;
            }
        }

        private double _m_TotalUpPercent = 0;
        /// <summary>
        /// Overall progress value; both a refresh and init_ALUValue reset it to 0.
        /// </summary>
        public double m_TotalUpPercent
        {
            set
            {
                _m_TotalUpPercent = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _m_TotalUpPercent;
            }
        }


        public ObservableCollection<LULogItem_BRIVERIA> m_LULogs { set; get; }
        public ObservableCollection<WULogItem_BRIVERIA> m_WULogs { set; get; }


        public ALUInfo()
        {
            init_ALUValue();
        }

        /// <summary>
        /// Also used to reset after a failed refresh: it swaps in new collections and raises a
        /// change for each collection property, so a bound view picks up the new lists.
        /// </summary>
        void init_ALUValue()
        {
            m_LUItems = new ObservableCollection<LUItem_BRIVERIA>();
            m_WUItems = new ObservableCollection<WUItem_BRIVERIA>();

            m_Count = 0;
            m_LURecommandCount = 0;
            m_LUCriticalCount = 0;

            m_TotalUpPercent = 0;
            m_LstCheckDay = "";
            m_LstCheckTime = "";
            // Going through the setter also forces m_CanUpdatOP to false.
            m_CheckeItemCount = 0;
            m_LULogs = new ObservableCollection<LULogItem_BRIVERIA>();
            m_WULogs = new ObservableCollection<WULogItem_BRIVERIA>();
            NotifyPropertyChanged("m_LUItems");
            NotifyPropertyChanged("m_WUItems");
            NotifyPropertyChanged("m_LULogs");
            NotifyPropertyChanged("m_WULogs");


        }

        /// <summary>
        /// Formats the date with the current culture's short date pattern and the time with the
        /// en-us short time pattern, for example "3:05 PM", and joins them with two spaces. If
        /// formatting throws, it returns the parts built so far joined by one space, with
        /// placeholder text for any part not reached.
        /// </summary>
        public string GenDateTimeString(DateTime dateTime)
        {
            string dateStr = "--/--/--";
            string timeStr = "--:--:--";
            try
            {
                dateStr = dateTime.ToString("d");
                timeStr = dateTime.ToString("t", CultureInfo.CreateSpecificCulture("en-us"));
                return dateStr + "  " + timeStr;
            }
            catch (Exception)
            {

            }
            return dateStr + " " + timeStr;

        }

        /// <summary>
        /// Reloads all state from ALU_Service.ALU_rpcClient, which must already hold its last-check
        /// time, counts, raw items and WU text. The method only reads those, except that it writes
        /// the WU count back to the client. The collections are cleared and refilled in place, so
        /// bound views see each item being added.
        /// </summary>
        public void GetAluInfoFromRPCClient()
        {
            try
            {
                // Converters.GetData turns the client's raw last-check value into a DateTime,
                // which is then formatted with the current culture.
                DateTime dateTime = Converters.GetData(ALU_Service.ALU_rpcClient.GetLastCheckTime());
                m_LstCheckTime = dateTime.ToString("t");
                m_LstCheckDay = dateTime.ToString("d");

                m_LUCriticalCount = ALU_Service.ALU_rpcClient.m_CountCritical;
                m_LURecommandCount = ALU_Service.ALU_rpcClient.m_CountRecommend;
                // Resetting to 0 before counting also sets m_CanUpdatOP to false; the loops below
                // then increment this count once per checked item.
                m_CheckeItemCount = 0;

                m_CanRefresh = true;

                double ItemNameWid = 0;

                m_LUItems.Clear();


                ALU_Service.ALU_rpcClient.m_Items.ToList().ForEach(
                    p =>
                    {
                        var item = new LUItem_BRIVERIA();
                        item.Description = p.wszDescription;
                        item.DesPath = p.wszDestPath;
                        item.Index = p.nIndex;
                        item.IsSpecial = p.bIsSpecial;
                        item.IsSpecial2 = p.bIsSpecial2;
                        item.Name = p.wszName;
                        item.ReleaseTime = p.dwReleaseTime.ToString();

                        // Severity 0 marks a suggested update: it is unchecked and enabled. Any
                        // other value marks an important one: it is pre-checked with Enable false.
                        if (p.bSeverity.ToString().CompareTo("0") == 0)
                        {
                            item.Severify = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae");
                            item.Checked = false;
                            item.Enable = true;
                        }
                        else
                        {
                            item.Severify = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae");
                            item.Checked = true;
                            item.Enable = false;
                        }

                        // Divides the byte size by 1024 per step and appends a unit with two
                        // decimals. For example, 1536 becomes 1.5, which is under 1024, so
                        // "1.50KB"; 3145728 becomes 3072 and then 3, so "3.00MB". The first test
                        // is strictly greater-than, so exactly 1024 prints "1024.00B", while the
                        // later steps move on at 1024.
                        double size = (double)p.dwSize;
                        if (size > 1024)
                        {
                            size = size / 1024;
                            if (size >= 1024)
                            {
                                size = size / 1024;
                                if (size >= 1024)
                                {
                                    size = size / 1024;
                                    item.Size = size.ToString("F2") + "GB";
                                }
                                else
                                {
                                    item.Size = size.ToString("F2") + "MB";
                                }
                            }
                            else
                            {
                                item.Size = size.ToString("F2") + "KB";
                            }
                        }
                        else
                        {
                            item.Size = size.ToString("F2") + "B";
                        }

                        item.Title = p.wszTitle;
                        item.Type = p.bType;
                        item.Version = p.wszVersion;

                        item.UpdateState = "";
                        item.m_IsUpdating = false;

                        // Each increment runs the m_CheckeItemCount setter again, so m_CanUpdatOP
                        // follows the running count.
                        if (item.Checked) m_CheckeItemCount++;
                        m_LUItems.Add(item);
                    });
                for (int i = 0; i < m_LUItems.Count; i++)
                {
                    m_LUItems[i].NameWid = ItemNameWid;
                }

                ItemNameWid = 0;
                m_WUItems.Clear();
                // The WU list arrives as one string: records are separated by "@@@" and fields
                // within a record by ":::". Field 0 is the name, and a field 1 equal to "True"
                // marks an important, pre-checked item. A null or empty string leaves the WU list
                // empty.
                if (ALU_Service.ALU_rpcClient.m_WUItems != null && ALU_Service.ALU_rpcClient.m_WUItems != "")
                {
                    ALU_Service.ALU_rpcClient.m_WUItems.Split(new string[] { "@@@" }, StringSplitOptions.None).ToList().ForEach(p =>
                    {
                        // Empty records, such as the one after a trailing separator, are skipped.
                        // A record without ":::" has no field 1, so indexing it throws and the
                        // catch below resets everything.
                        if (p.Length > 0)
                        {
                            var itemArr = p.Split(new string[] { ":::" }, StringSplitOptions.None);
                            var item = new WUItem_BRIVERIA();
                            item.Checked = false;
                            item.Name = itemArr[0];
                            if (itemArr[1].CompareTo("True") == 0)
                            {
                                item.Severify = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae");
                                item.Checked = true;
                                item.Enabled = false;
                            }
                            else
                            {
                                item.Severify = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae");
                                item.Checked = false;
                                item.Enabled = true;
                            }

                            item.UpdateState = "";
                            if (item.Checked) m_CheckeItemCount++;
                            item.m_IsUpdating = false;
                            m_WUItems.Add(item);
                        }
                    });
                    for (int i = 0; i < m_WUItems.Count; i++)
                    {
                        m_WUItems[i].NameWid = ItemNameWid;
                    }
                }
                // Writes the parsed WU count back to the RPC client.
                ALU_Service.ALU_rpcClient.m_CountWU = m_WUItems.Count;


                m_Count = m_LUItems.Count + m_WUItems.Count;

                // Set directly after the count, applying the same delayed-reboot check as the
                // m_CheckeItemCount setter to this final value.
                m_CanUpdatOP = false;
                // Any checked LU or WU item makes the update action available unless delayed
                // reboot is set; with no items, or none checked, it stays false.
                for (int i = 0; i < m_LUItems.Count; i++)
                {
                    if (m_LUItems[i].Checked == true && ALU_Service.Instance.g_ALU_DelayReboot == false) { m_CanUpdatOP = true; continue; }
                }
                for (int i = 0; i < m_WUItems.Count; i++)
                {
                    if (m_WUItems[i].Checked == true && ALU_Service.Instance.g_ALU_DelayReboot == false) { m_CanUpdatOP = true; continue; }
                }

                m_TotalUpPercent = 0;

            }
            catch (Exception)
            {
                // Any exception, including one from a malformed WU record, discards what was
                // loaded: init_ALUValue replaces the collections and zeroes the counts and texts.
                // m_CanRefresh is not reset, so it stays true if the failure came after it was
                // set.
                init_ALUValue();
            }

        }

        /// <summary>
        /// Relabels the loaded items and logs after a UI language change. The first call only
        /// records the current language and returns; later calls return early while the language is
        /// unchanged.
        /// </summary>
        public void ReloadAluInforForMultiLan()
        {
            var trLanStr = Converters.GetTruLanguageStr();
            if (ALU_Service.Instance.lastLanguageStr == null)
            {
                ALU_Service.Instance.lastLanguageStr = Converters.GetTruLanguageStr();
            }

            if (ALU_Service.Instance.lastLanguageStr == trLanStr)
            {
                return;
            }

            // Labels are matched against their text in the language shown until now and assigned
            // again from fresh GetString calls. Anything that does not match the suggested text
            // becomes important, and any log result that does not match success becomes failure.
            var oldLanStr = ALU_Service.Instance.lastLanguageStr;
            // Passing the previous language to GetString gives the texts that are currently on the
            // items, so they can be compared.
            var suggest_Upgae = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae", oldLanStr);
            var importent_Upgae = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae", oldLanStr);

            var waitUp_UpPage = LiveUpdateManager.Instance.resourceLoader.GetString("waitUp_UpPage", oldLanStr);
            var uping_UpPage = LiveUpdateManager.Instance.resourceLoader.GetString("uping_UpPage", oldLanStr);
            var complete_UpPage = LiveUpdateManager.Instance.resourceLoader.GetString("complete_UpPage", oldLanStr);
            for (int i = 0; i < m_LUItems.Count; i++)
            {
                if (m_LUItems[i].Severify == suggest_Upgae)
                {
                    m_LUItems[i].Severify = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae");
                }
                else
                {
                    m_LUItems[i].Severify = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae");
                }

                // Items with an empty state keep it, and a state that matches none of the three
                // old texts is also left unchanged.
                if (m_LUItems[i].UpdateState != "")
                {
                    if (m_LUItems[i].UpdateState == waitUp_UpPage)
                    {
                        m_LUItems[i].UpdateState = LiveUpdateManager.Instance.resourceLoader.GetString("waitUp_UpPage");
                    }
                    else if (m_LUItems[i].UpdateState == uping_UpPage)
                    {
                        m_LUItems[i].UpdateState = LiveUpdateManager.Instance.resourceLoader.GetString("uping_UpPage");
                    }
                    else if (m_LUItems[i].UpdateState == complete_UpPage)
                    {
                        m_LUItems[i].UpdateState = LiveUpdateManager.Instance.resourceLoader.GetString("complete_UpPage");
                    }
                }
            }
            for (int i = 0; i < m_WUItems.Count; i++)
            {
                if (m_WUItems[i].Severify == suggest_Upgae)
                {
                    m_WUItems[i].Severify = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae");
                }
                else
                {
                    m_WUItems[i].Severify = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae");
                }

                if (m_WUItems[i].UpdateState != "")
                {
                    if (m_WUItems[i].UpdateState == waitUp_UpPage)
                    {
                        m_WUItems[i].UpdateState = LiveUpdateManager.Instance.resourceLoader.GetString("waitUp_UpPage");
                    }
                    else if (m_WUItems[i].UpdateState == uping_UpPage)
                    {
                        m_WUItems[i].UpdateState = LiveUpdateManager.Instance.resourceLoader.GetString("uping_UpPage");
                    }
                    else if (m_WUItems[i].UpdateState == complete_UpPage)
                    {
                        m_WUItems[i].UpdateState = LiveUpdateManager.Instance.resourceLoader.GetString("complete_UpPage");
                    }
                }
            }


            var success_HistoryPage = LiveUpdateManager.Instance.resourceLoader.GetString("success_HistoryPage", oldLanStr);
            var fail_HistoryPage = LiveUpdateManager.Instance.resourceLoader.GetString("fail_HistoryPage", oldLanStr);
            for (int i = 0; i < m_LULogs.Count; i++)
            {
                if (m_LULogs[i].Severity == suggest_Upgae)
                {
                    m_LULogs[i].Severity = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae");
                }
                else
                {
                    m_LULogs[i].Severity = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae");
                }

                if (m_LULogs[i].Success == success_HistoryPage)
                {
                    m_LULogs[i].Success = LiveUpdateManager.Instance.resourceLoader.GetString("success_HistoryPage");
                }
                else
                {
                    m_LULogs[i].Success = LiveUpdateManager.Instance.resourceLoader.GetString("fail_HistoryPage");
                }
            }
            // WU logs carry no severity, so only their result text is converted.
            for (int i = 0; i < m_WULogs.Count; i++)
            {

                if (m_WULogs[i].Success == success_HistoryPage)
                {
                    m_WULogs[i].Success = LiveUpdateManager.Instance.resourceLoader.GetString("success_HistoryPage");
                }
                else
                {
                    m_WULogs[i].Success = LiveUpdateManager.Instance.resourceLoader.GetString("fail_HistoryPage");
                }
            }


            // The recorded language is updated last, after the update class has been told to
            // switch languages. If anything earlier throws, the old language stays recorded and
            // the next call repeats the relabeling.
            ALU_Service.Instance.g_updateCls.ChangeLangua();
            ALU_Service.Instance.lastLanguageStr = trLanStr;
        }

    }

}
