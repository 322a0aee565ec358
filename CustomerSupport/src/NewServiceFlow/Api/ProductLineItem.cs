/*
 * Wraps one product line record from JSON for a WPF view, copying its string fields and keeping
 * the source object. The constructor also resolves the product image. A local path is loaded at
 * once, while an http address is looked up in the image cache and downloaded on a background task
 * when it is not cached. After a successful download, the local path replaces ImgUrl, and the
 * image and its visibility are set on the UI thread through the notifying setters so bound
 * controls refresh. Exceptions raised while resolving the image in the constructor are logged, not
 * thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace CustomerSupport.NewServiceFlow.Api
{
    /// <summary>
    /// 产品项.
    /// </summary>
    public class ProductLineItem : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 属性修改事件.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 事件触发函数.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void NotifyPropertyChanged(string propertyName = "")
        {
            // The default empty name tells WPF bindings that every property of the item changed.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 产品系列ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 产品名称.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// GLOBAL产品名称.
        /// </summary>
        public string GlobalName { get; set; }

        /// <summary>
        /// 产品系列URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 产品系列图片.
        /// </summary>
        public string ImgUrl { get; set; }
        /// <summary>
        /// 产品主题.
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// 产品描述.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 客服页面地址.
        /// </summary>
        public string ServiceDeskUrl { get; set; }

        /// <summary>
        /// 产品页面左侧头像．
        /// </summary>
        public string CssClass { get; set; }

        /// <summary>
        /// 左侧产品头像使用的图标名称.
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// 产品原始数据.
        /// </summary>
        public JObject Origin { get; }
        private BitmapImage _ImageSource;

        /// <summary>
        /// Image图标.
        /// </summary>
        public BitmapImage ImageSource
        {
            get
            {
                // An empty bitmap on first read gives bindings a non-null source while no image is
                // loaded, for example during a download or after a failed load.
                if (_ImageSource == null)
                {
                    _ImageSource = new BitmapImage();
                }
                return _ImageSource;
            }
            set
            {
                _ImageSource = value;
                // Raising the event lets a bound control show a bitmap that arrives later from the
                // download task.
                NotifyPropertyChanged("ImageSource");
            }
        }

        private Visibility _ProductImgVis;
        /// <summary>
        /// 产品图标的控件的可见属性.
        /// </summary>
        public Visibility ProductImgVis
        {
            get { return _ProductImgVis; }
            set
            {
                _ProductImgVis = value;
                NotifyPropertyChanged("ProductImgVis");
            }
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="jobject"></param>
        public ProductLineItem(dynamic jobject)
        {
            this.Id = (string)jobject.Id;
            this.Name = (string)jobject.Name;
            this.GlobalName = (string)jobject.GlobalName;
            this.Url = (string)jobject.Url;
            this.ImgUrl = (string)jobject.ImgUrl;
            this.Subject = (string)jobject.Subject;
            this.Description = (string)jobject.Description;
            this.ServiceDeskUrl = (string)jobject.ServiceDeskUrl;
            this.CssClass = (string)jobject.CssClass;
            this.IconName = (string)jobject.IconName;
            // The dynamic argument is converted at runtime, so it must convert to JObject or this
            // line throws.
            this.Origin = jobject;
            // Set through the field because no handler can be subscribed yet; only the cached and
            // downloaded http cases later make it Visible.
            _ProductImgVis = Visibility.Hidden;
            try
            {
                // Failures such as a null ImgUrl, or a path that is not an absolute URI, are
                // caught below so construction still completes.
                InitProductImg();
            }
            catch (Exception se)
            {
                CustomerSupportRoot.LogSE(se, "Init NSF Product Line Img " + this.GlobalName);
            }
        }

        /// <summary>
        /// 字符串转化,只显示Name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null Name formats as an empty string, so list controls show blank text.
            return string.Format("{0}", Name);
        }

        private void InitProductImg()
        {
            string cache_image_file;
            // The test is case-sensitive and also matches https; any other value is treated as an
            // absolute local path or URI.
            if (this.ImgUrl.StartsWith("http"))
            {
                var httpUrl = this.ImgUrl;
                // Null means not cached, an empty string is logged as a failure and leaves the
                // image unset, and any other value is the local file path.
                cache_image_file = CustomerSupport.Api.CacheImageManager.GetImagePath(this.ImgUrl);
                if (cache_image_file == null)
                {
                    // The constructor returns before this task ends, so ImageSource stays the
                    // empty placeholder until then.
                    Task.Run(() =>
                    {
                        cache_image_file = CustomerSupport.Api.CacheImageManager.DownloadImage(httpUrl);
                        if (!string.IsNullOrEmpty(cache_image_file))
                        {
                            CustomerSupportRoot.LogS("DownloadSuccess: " + httpUrl);

                            this.ImgUrl = cache_image_file;
                            CustomerSupportRoot.LogS(
                                "  Use ProductImgFilePath: " + cache_image_file);
                            // Invoke blocks this task until the UI thread runs the update, since
                            // bound WPF properties must change on the dispatcher thread.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                CustomerSupportRoot.LogS("Refresh :" + httpUrl + " ==>" + this.ImgUrl + " ");
                                this.ProductImgVis = Visibility.Visible;
                                this.ImageSource = new BitmapImage(new Uri(this.ImgUrl, UriKind.Absolute));
                            }));
                        }
                        else
                        {
                            CustomerSupportRoot.LogS("Download Failed for " + httpUrl);
                        }
                    });
                    return;
                }
                else if (cache_image_file == "")
                {
                    CustomerSupportRoot.LogS("down fail :" + httpUrl + " ==>" + this.ImgUrl + " ");
                    return;
                }
                else
                {
                    this.ImgUrl = cache_image_file;
                    // Set through the field because this is still inside the constructor, where
                    // nothing listens yet.
                    _ProductImgVis = Visibility.Visible;
                    CustomerSupportRoot.LogS("Change :" + httpUrl + " ==>" + this.ImgUrl + " ");
                }
            }
            CustomerSupportRoot.LogS("Use ProductImgFilePath: " + this.ImgUrl);
            // Reached for local paths and cached files; a relative path throws UriFormatException
            // here, which the constructor logs.
            _ImageSource = new BitmapImage(new Uri(this.ImgUrl, UriKind.Absolute));
        }
    }
}
