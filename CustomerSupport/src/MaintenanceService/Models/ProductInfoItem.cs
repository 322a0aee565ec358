/*
 * Builds one registered-product entry from a JSON object and works out which picture to show for
 * it. The constructor copies the text fields, fills blank names from fallbacks, reads optional
 * dates and normalises the image address. InitProductImg then picks the source: a bundled default
 * chosen by product type, a cached local copy, or a default shown while a background download
 * runs. A finished download is swapped in on the UI thread. ImageSource is the bound picture;
 * ProductImgFilePath is the address behind it and raises no change notification.
 */
using CustomerSupport.Api;
using CustomerSupport.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace CustomerSupport.MaintenanceService.Models
{
    public class ProductInfoItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string SerialNo
        {
            set; get;
        }
        public string ProductHashID
        {
            get; set;
        }
        public string Model
        {
            get; set;
        }
        public string Type { get; set; }
        public string ProductMarketName
        {
            get; set;
        }
        public string parentLevel2Name
        {
            get;
            set;
        }
        public string PurchaseDate
        {
            get; set;
        }
        public string RegisterDate
        {
            get; set;
        }
        public string ProductImgFilePath { get; set; }

        private Visibility _ProductImgVis;
        /// <summary>
        /// Raises a change on every assignment, even when the value is the same.
        /// </summary>
        public Visibility ProductImgVis
        {
            get
            {
                return _ProductImgVis;
            }
            set
            {
                _ProductImgVis = value;
                NotifyPropertyChanged(nameof(ProductImgVis));
            }
        }

        /// <summary>
        /// Looked up again on every read, so the label follows whatever StringGetter returns at
        /// that moment; no change is raised for it.
        /// </summary>
        public string MarketingEventHistory_productSn
        {
            get { return StringGetter.GetString("MarketingEventHistory_productSn_Text"); }
        }
        public string PurchaseDateTitle
        {
            get { return StringGetter.GetString("PurchaseDateTitle_Text"); }
        }

        private BitmapImage _ImageSource;
        public BitmapImage ImageSource
        {
            get
            {
                // Reading before any assignment returns an empty BitmapImage rather than null, and
                // that image is kept in the field.
                if (_ImageSource == null)
                {
                    _ImageSource = new BitmapImage();
                }

                return _ImageSource;
            }
            set
            {
                _ImageSource = value;
                NotifyPropertyChanged("ImageSource");
            }
        }


        /// <summary>
        /// Maps an exact product type string to the file suffix of a bundled default picture.
        /// Lookups are case- and space-sensitive, so a type must match a key character for
        /// character; anything else falls through to the keyword checks in FindDefaultImage. The
        /// collection initializer calls Add, so a duplicate key throws when the class is first
        /// initialised.
        /// </summary>
        public static Dictionary<string, string> ProductMap = new Dictionary<string, string>
        {
                { "LCD Monitor Material & Module","monitor.png" },
                { "Mobile Phone (System)", "phone.png" },
                { "NoteBook (System)","nb.png"},
                { "Skype Phone (System)","phone.png"},
                { "EeePC LCD panel" ,"nb.png"},
                { "EeePC Material & Module" ,"nb.png"},
                { "PDA Phone&Smart Phone (System)", "phone.png"},
                { "PADFONE (System)" ,"pad.png"},
                { "ZENFONE-D (System)", "phone.png"},
                { "NoteBook Material & Module" ,"nb.png"},
                { "Notebook LCD Panel" ,"nb.png"},
                { "Skype Phone Main Board","phone.png"},
                { "PADFONE Material & Module", "pad.png"},
                { "ZenFone(Material & Module)","phone.png"},
                { "NOTEBOOK(COMMERCIAL) material & module", "nb.png"},
                { "Phone Accessory material & module", "phone.png"},
                { "Mobile Phone Main Board", "phone.png"},

                { "LCD Monitor Material & Module RTV", "monitor.png" },
                { "Mobile Phone Material & Module", "phone.png" },
                { "Mobile Phone Material & Module RTV","phone.png" },
                { "Notebook Main Board","nb.png"},
                { "Skype Phone Material & Module", "phone.png"},
                { "ANDROID PHONE Material & Module","phone.png"},
                { "MS WM PHONE(Main board)", "phone.png"},

                { "ZenPad (System)", "pad.png" },
                { "ZenPad main board","pad.png"},
                { "ZenPad material & Module", "pad.png"},
                { "ZENFONE-P", "phone.png"},
                { "ZENFONE-P Main Board","phone.png" },
                { "GAMING NOTEBOOK (System)", "nb.png"},
                { "GAMING NOTEBOOK (Material & Module)", "nb.png" },
                { "ZENFONE-E (System)", "phone.png" },
                { "Premium Phone Material & Module", "phone.png" },
                { "EeePC Material & Module RTV","nb.png"},
                { "ANDROID PHONE", "phone.png" },
                { "MS WM PHONE", "phone.png" },
                { "Eeepad Material & Module", "pad.png" },
                { "PADFONE Main Board","pad.png"},
                { "ZENFONE-D Material & Module","phone.png"},
                { "ZenFone(Main Board)", "phone.png" },
                { "NOTEBOOK(COMMERCIAL) main board", "nb.png"},
                { "LCD Monitor Panel","monitor.png"},
                { "ZENFONE-E  (Main Board)", "phone.png" },
                { "ZENFONE-E  (Material & Module)", "phone.png"},
                { "ZenFone Accessory OEM", "phone.png"},
                { "ANDROID PHONE(Main board)", "phone.png" },
                { "ANDROID PHONE Material & Module RTV", "phone.png" },
                { "MS WM PHONE Material & Module RTV", "phone.png" },
                { "MS WM PHONE Material & Module", "phone.png" },
                { "PDA Phone&Smart Phone Main Board", "phone.png" },
                { "PDA Phone&Smart Phone Material & Module", "phone.png" },
                { "PDA Phone&Smart Phone Material & Module RTV", "phone.png" },
                { "Eeepad (System)", "pad.png" },
                { "Eeepad Main Board","pad.png"},
                { "ZenFone(System)","phone.png" },
                { "Phone Accessory","phone.png" },
                { "Phone Accessory main board","phone.png" },
                { "MONITOR ACCESSORY","monitor.png"},
                { "ZENFONE-P Material & Module","phone.png"},
                { "ZENFONE-P-ODM (System)" ,"phone.png"},
                { "ZENFONE-P-ODM Main Board","phone.png" },
                { "ZENFONE-P-ODM Material & Module" ,"phone.png"},
                { "Premium Phone Main Board","phone.png"},
                { "Premium Phone (System)" ,"phone.png"},
                { "LCD Monitor (System)","monitor.png"},
                { "Skype Phone Material & Module RTV" ,"phone.png"},
                { "ZENFONE-D Main Board","phone.png"},
                { "Notebook Material & Module RTV", "nb.png"},
                { "DT LCD Monitor" ,"monitor.png"},
                { "GAMING NOTEBOOK (Main Board)","nb.png" },
                { "NOTEBOOK (COMMERCIAL) (System)","nb.png"}


            };

        /// <summary>
        /// Returns a pack URI into the application's image folder, built from a fixed prefix and a
        /// file suffix. An exact map hit wins; otherwise the lowercased type is tested for keywords
        /// in order, and the first match wins. For example, "ZenBook Pro" has no map entry and no
        /// "notebook", but "zenbook" contains "nb", so it gets nb.png. "Notebook Phone" gets nb.png
        /// because notebook is tested before phone. A type with no keyword gets the generic
        /// picture, and a null type throws from ContainsKey.
        /// </summary>
        static string FindDefaultImage(string ProductType)
        {
            var picPath = "pack://application:,,,/IxnoBex;component/MaintenanceService/Image/taldeno_defaultimg_";

            if (ProductMap.ContainsKey(ProductType))
            {
                picPath += ProductMap[ProductType];
            }

            else if (ProductType.ToLower().Contains("notebook")) { picPath += "nb.png"; }
            else if (ProductType.ToLower().Contains("nb")) { picPath += "nb.png"; }
            else if (ProductType.ToLower().Contains("pad")) { picPath += "pad.png"; }
            else if (ProductType.ToLower().Contains("phone")) { picPath += "phone.png"; }
            else if (ProductType.ToLower().Contains("monitor")) { picPath += "monitor.png"; }
            else { picPath += "othersimage_cell.png"; }
            return picPath;
        }

        /// <summary>
        /// Only addresses starting with "http" go through the image cache; any other path, such as
        /// a default pack URI, is used unchanged. Whatever path results must be absolute, or the
        /// final BitmapImage construction throws.
        /// </summary>
        void InitProductImg()
        {
            string cache_image_file;

            if (this.ProductImgFilePath.StartsWith("http"))
            {
                var httpUrl = this.ProductImgFilePath;
                // Three cases follow: null means no cached copy yet, an empty string is handled as
                // a failed download, and any other value is the local file to use.
                cache_image_file = CacheImageManager.GetImagePath(this.ProductImgFilePath);
                if (cache_image_file == null) //cache not exist
                {
                    //1.download image
                    //2.Use Defualt Image  >Save to the Future
                    this.ProductImgFilePath = FindDefaultImage(Type);
                    // Runs off the calling thread. DownloadImage blocks inside the task, and the
                    // lambda reassigns the captured cache_image_file.
                    Task.Run(() =>
                    {
                        cache_image_file = CacheImageManager.DownloadImage(httpUrl);
                        if (String.IsNullOrEmpty(cache_image_file))
                        {
                            CustomerSupportRoot.LogS("Download Failed for " + httpUrl);
                            //                       DefaultImage
                            this.ProductImgFilePath = FindDefaultImage(Type);
                            CustomerSupportRoot.LogS("  Use ProductImgFilePath: " + this.ProductImgFilePath);
                        }
                        else
                        {
                            CustomerSupportRoot.LogS("DownloadSuccess: " + httpUrl);
                            this.ProductImgFilePath = cache_image_file;
                            CustomerSupportRoot.LogS("  Use ProductImgFilePath: " + cache_image_file);
                        }
                        // The new BitmapImage is created and assigned through the ImageSource
                        // setter on the dispatcher thread, so bindings receive the change there.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            CustomerSupportRoot.LogS("Refresh :" + httpUrl + " ==>" + this.ProductImgFilePath + " ");
                            this.ImageSource = new BitmapImage(new Uri(this.ProductImgFilePath, UriKind.Absolute));
                        }));
                    });
                }
                else if (cache_image_file == "")
                {
                    this.ProductImgFilePath = FindDefaultImage(Type);
                    CustomerSupportRoot.LogS("Down fail :" + httpUrl + " ==>" + this.ProductImgFilePath + " ");
                }
                else
                {
                    this.ProductImgFilePath = cache_image_file;
                    CustomerSupportRoot.LogS("Change :" + httpUrl + " ==>" + this.ProductImgFilePath + " ");
                }
            }

            {
                // Logged for every item, whichever branch ran above.
                CustomerSupportRoot.LogS("Use ProductImgFilePath: " + this.ProductImgFilePath);
            }
            // Writes the field rather than the property, so no change is raised; no handler can be
            // attached yet during construction. The address must be absolute, or the Uri
            // constructor throws.
            this._ImageSource = new BitmapImage(new Uri(this.ProductImgFilePath, UriKind.Absolute));
        }
        private void ImageSource_DownloadCompleted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Falls back to the default picture for the product type and assigns it through the setter
        /// so bindings reload.
        /// </summary>
        void ImageSource_DownloadFailed(object sender, ExceptionEventArgs e)
        {
            this.ProductImgFilePath = FindDefaultImage(Type);
            ImageSource = new BitmapImage(new Uri(this.ProductImgFilePath, UriKind.Absolute));
            CustomerSupportRoot.LogS("DownloadFailed: " + this.ProductImgFilePath);
        }

        /// <summary>
        /// The fields read with GetNamedString are expected to be present as strings. The dates are
        /// optional and stay null when they are missing or not strings.
        /// </summary>
        public ProductInfoItem(JsonObject jsonObject)
        {
            this.SerialNo = jsonObject.GetNamedString("SerialNo");
            this.ProductHashID = jsonObject.GetNamedString("ProductHashID");
            this.Model = jsonObject.GetNamedString("Model");
            this.Type = jsonObject.GetNamedString("Type");
            this.ProductMarketName = jsonObject.GetNamedString("ProductMarketName");
            // The market name falls back to Model and then to a fixed label; for example, a blank
            // market name with Model "X555" gives "X555".
            if (String.IsNullOrWhiteSpace(ProductMarketName))
            {
                ProductMarketName = Model;
            }
            if (String.IsNullOrWhiteSpace(ProductMarketName))
            {
                ProductMarketName = "BRIVERIA Product";
            }


            //ODM definde product name
            this.parentLevel2Name = jsonObject.GetNamedString("parentLevel2Name");

            // The category name uses the same chain: parentLevel2Name, then Type, then the fixed
            // label.
            if (String.IsNullOrWhiteSpace(parentLevel2Name))
            {
                parentLevel2Name = Type;
            }

            if (String.IsNullOrWhiteSpace(parentLevel2Name))
            {
                parentLevel2Name = "BRIVERIA Product";
            }

            IJsonValue value;
            // parse PurchaseDate
            if (jsonObject.TryGetValue("PurchaseDate", out value) && value.ValueType == JsonValueType.String)
            {
                this.PurchaseDate = value.GetString();
            }

            // parse RegisterDate
            if (jsonObject.TryGetValue("RegisterDate", out value) && value.ValueType == JsonValueType.String)
            {
                this.RegisterDate = value.GetString();
            }

            // parse ProductImgFilePath
            try
            {

                var productImgUrl = jsonObject.GetNamedString("ProductImgFilePath");
                if ("" == productImgUrl || productImgUrl == "https:" || String.IsNullOrEmpty(productImgUrl))
                {
                    this.ProductImgFilePath = FindDefaultImage(Type);
                }
                else if (productImgUrl.StartsWith("http"))
                {
                    //Online picture
                    this.ProductImgFilePath = productImgUrl;
                }
                else
                {
                    //SWM does not have 200 size picture now; We can change it from here.
                    this.ProductImgFilePath = "https:" + productImgUrl.Replace("end_100.png", "end_200.png");

                }

                CustomerSupportRoot.LogS("init ProductImg " + ProductImgFilePath);
                ProductImgVis = Visibility.Visible;
                InitProductImg();
            }
            catch (Exception e)
            {
                CustomerSupportRoot.LogSE(e, "init ProductImg");
                // Any failure above lands here, including a missing or non-string image field. The
                // default is a pack URI, so InitProductImg uses it without a cache lookup.
                this.ProductImgFilePath = FindDefaultImage(Type);
                InitProductImg();
            }
        }

        /// <summary>
        /// Joins the two names with no separator, so "NoteBook (System)" and "X555" give "NoteBook
        /// (System)X555".
        /// </summary>
        public override string ToString()
        {
            return parentLevel2Name + ProductMarketName;
        }
    }
}
