/*
 * Chooses a minimum contract version from the first component of a version string and checks other
 * versions against it. A first component of 1 selects 3.1001.4.0; any other value selects 3.1.4.0.
 * The choice is stored both as a string and as a four-element int array. checkValidServiceVersion
 * compares components from left to right and decides at the first one that differs. A smaller
 * value is rejected. A larger value is accepted unless the whole version falls in the half-open
 * range from 3.1000.0.0 up to 3.1001.4.0. Equal versions are accepted.
 */
using System;

namespace LorneTor.Service
{
    class ContractVersion
    {
        public int[] ContractVerArr;
        private const string V3minimumVersion = "3.1.4.0";
        private const int minor_ver1 = 1;
        private const string V1MinimumVersion = "3.1001.4.0";
        private const string V1InvalidVersion = "3.1000.0.0";
        public string currentContractVer;
        private string className = "ContractVersion";
        public ContractVersion(String currentVersion)
        {
            string[] arr_String = currentVersion.Split('.');
            int[] arrayInt = new int[4];

            for (int i = 0, count = arr_String.Length; i < count; i++)
            {
                arrayInt[i] = Convert.ToInt32(arr_String[i]);
            }
            ContractVerArr = new int[4];//空陣列必須實體化

            string[] minumumVersionStringArr= null;
            if(arrayInt[0] == minor_ver1)
            {
                minumumVersionStringArr = V1MinimumVersion.Split('.');
                this.currentContractVer = V1MinimumVersion;
            }
            else
            {
                minumumVersionStringArr = V3minimumVersion.Split('.');
                this.currentContractVer = V3minimumVersion;
            }
            for (int i = 0; i < 4; i++)
            {
                ContractVerArr[i] = Convert.ToInt32(minumumVersionStringArr[i]);
            }
        }
        public string GetCurrentContractVer()
        {
            return this.currentContractVer;
        }
        public int[] GetIntVersionArray()
        {
            return ContractVerArr;
        }
        public bool checkValidServiceVersion(String currentVersion)
        {
            string methodName = "checkValidServiceVersion";

            string[] arr_String = currentVersion.Split('.');
            int[] arrayInt = new int[4];

            for (int i = 0, count = arr_String.Length; i < count; i++)
            {
                arrayInt[i] = Convert.ToInt32(arr_String[i]);
            }

            for (int i = 0; i < 4; i++)
            {
                if (arrayInt[i] < ContractVerArr[i])
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current version smaller than contract version.", methodName);
                    LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "Current version smaller than contract version.", methodName);
                    return false;
                }
                else if (arrayInt[i] > ContractVerArr[i])
                {
                    // This range check parses the full string and uses fixed bounds, whichever
                    // minimum the constructor chose.
                    if (isVersionInRange(currentVersion, V1InvalidVersion, V1MinimumVersion))
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "isVersionInRange true.", methodName);
                        return false;
                    }
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current version bigger than contract version.", methodName);

                    return true;
                }
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current version equals contract version.", methodName);

            return true;
        }
        /// <summary>
        /// Tests the half-open interval: from is inclusive and to is exclusive. Example: 3.1000.0.0
        /// is in range, while 3.1001.4.0 is not. A parse failure is logged and counts as out of
        /// range.
        /// </summary>
        private bool isVersionInRange(string target, string rangeFrom, string rangeTo)
        {
            bool inRange = true;
            try
            {
                Version targetVer = Version.Parse(target);
                Version fromVer = Version.Parse(rangeFrom);
                Version toVer = Version.Parse(rangeTo);
                if (targetVer.CompareTo(fromVer) < 0)
                {
                    inRange = false;
                }
                else if (targetVer.CompareTo(toVer) >= 0)
                {
                    inRange = false;
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "isVersionInRange", ex.StackTrace);
                inRange = false;
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, string.Format("target version [{0}] is in range. [{1}]", target, inRange), "isVersionInRange");

            return inRange;
        }
    }
}
