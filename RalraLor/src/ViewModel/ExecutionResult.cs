/*
 * Holds the outcome of a page's execution as bindable properties: a success flag fixed at
 * construction and a dictionary for extra details.
 */
using RalraLor.Common;

namespace RalraLor.ViewModel
{
    public class ExecutionResult : NotifyPropertyChanged
    {
        public ExecutionResult(bool success)
        {
            IsSuccess = success;
            // ExtraData starts as an empty dictionary, so callers can add entries without a null
            // check.
            ExtraData = new ObservableDictionaray<string, object>();
        }

        /// <summary>
        /// 執行結果是否成功
        /// </summary>
        public bool IsSuccess
        {
            get { return GetValue(() => IsSuccess); }
            private set { SetValue(() => IsSuccess, value); }
        }

        /// <summary>
        /// 執行結果失敗的額外資訊
        /// </summary>
        public ObservableDictionaray<string, object> ExtraData
        {
            get { return GetValue(() => ExtraData); }
            private set { SetValue(() => ExtraData, value); }
        }
    }
}
