/*
 * Holds one chat entry for a WPF conversation view and builds it from a JSON message object.
 * FromJObject takes the type suffix and uses it to choose the alignment and which parts are
 * visible. It then copies time, identity and text. For an attachment, it checks that the file lies
 * inside the chat folder and routes it by extension to the audio, image or generic file path.
 * Every property setter raises PropertyChanged so bound controls follow each change, and audio
 * items use a per-item MediaPlayer and DispatcherTimer to run a countdown label. Any failure while
 * building an item is logged and yields null instead of an exception.
 */
namespace CustomerSupport.NewServiceFlow
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Win32Utils;

    public class ContactMessageItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Used as the source name when logging exceptions from PlayAudio and FromJObject.
        /// </summary>
        private const string ClassName = nameof(ContactMessageItem);
        private string _messageType = string.Empty;
        private string _identityname = string.Empty;
        /// <summary>
        /// The identity id, item id and item extension are filled only by FromJObject and are not
        /// exposed through any property.
        /// </summary>
        private string _identiyid = string.Empty;
        private Visibility _IdentityVisibility = Visibility.Collapsed;
        private string _message = string.Empty;
        private DateTime _time;
        private string _AutomationPropertiesName = string.Empty;
        /// <summary>
        /// The item id and the extension stored in _itemtype form the attachment's file name under
        /// the chat folder: for example, id "42" and type ".png" give "42.png".
        /// </summary>
        private string _itemid = string.Empty;
        private string _itemtype = string.Empty;
        private string _ImageFilePath;
        private string _AudioFilePath;
        private string _VideoFilePath;
        private string _GeneralFilePath;
        /// <summary>
        /// Writing this field, or any of the other public fields below, directly raises no
        /// PropertyChanged, so bound controls only see changes made through the matching property.
        /// </summary>
        public string _StateMessage = string.Empty;
        /// <summary>
        /// 2 is the only value the State setter reacts to; every other value just gets stored and
        /// announced.
        /// </summary>
        private int _state;
        private Visibility _TitleVisibility = Visibility.Collapsed;
        private Visibility _TimeVisibility = Visibility.Collapsed;
        private Visibility _StateVisibility = Visibility.Collapsed;
        public Visibility _MessageVisibility = Visibility.Collapsed;
        public Visibility _ImageVisibility = Visibility.Collapsed;
        public Visibility _AudioVisibility = Visibility.Collapsed;
        public string _AudioLength = string.Empty;
        public Visibility _AudioPauseVisibility = Visibility.Collapsed;
        /// <summary>
        /// This field has no initializer, so it starts at Visibility.Visible, the enum's zero
        /// value; the play button therefore shows until playback begins.
        /// </summary>
        public Visibility _AudioPlayVisibility;
        /// <summary>
        /// Each item owns its own player; FromJObject opens a file in it only for ".mp3"
        /// attachments, and PlayAudio and PauseAudio act on it.
        /// </summary>
        private MediaPlayer player = new MediaPlayer();
        /// <summary>
        /// The timer is started when media opens and again on each play, and it is stopped only
        /// when the media ends; each tick rewrites AudioLength.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        private HorizontalAlignment _HorizontalAlignment;
        /// <summary>
        /// Serves as both the alignment lookup and the list of accepted types: FromJObject rejects
        /// any type suffix missing here. User entries sit on the right, agent entries on the left,
        /// and join or system notices in the centre.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, System.Windows.HorizontalAlignment> ContactMessageItemHorizonAlignment = new System.Collections.Generic.Dictionary<string, System.Windows.HorizontalAlignment>()
        {
            {"UserMessageConversationProperty", System.Windows.HorizontalAlignment.Right},
            {"UserImageConversationProperty", System.Windows.HorizontalAlignment.Right},
            {"UserAudioConversationProperty", System.Windows.HorizontalAlignment.Right},
            {"AgentJoinConversationProperty", System.Windows.HorizontalAlignment.Center},
            {"SystemMessageConversationProperty", System.Windows.HorizontalAlignment.Center},
            {"AgentMessageConversationProperty", System.Windows.HorizontalAlignment.Left},
            {"AgentFileConversationProperty", System.Windows.HorizontalAlignment.Left}
        };
        /// <summary>
        /// FromJObject sets 0 for user and notice types and 2 for agent types.
        /// </summary>
        private int _TimeGridColumn;
        /// <summary>
        /// Set by Player_MediaFailed and never cleared, so every later PlayAudio call hands the
        /// file to the shell instead of the player.
        /// </summary>
        private bool mediaFailed = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters below pass their names explicitly and raise the event even when the value is
        /// unchanged; the null check skips raising when no one has subscribed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string MessageType
        {
            get { return this._messageType; }
            set
            {
                this._messageType = value;
                this.NotifyPropertyChanged("MessageType");
            }
        }

        public DateTime Time
        {
            get { return this._time; }
            set
            {
                this._time = value;
                this.NotifyPropertyChanged("Time");
            }
        }

        public string Identity
        {
            get
            {
                return this._identityname;
            }
            set
            {
                this._identityname = value;
                this.NotifyPropertyChanged("Identity");
            }
        }

        public Visibility IdentityVisibility
        {
            get
            {
                return this._IdentityVisibility;
            }
            set
            {
                this._IdentityVisibility = value;
                this.NotifyPropertyChanged("IdentityVisibility");
            }
        }

        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
                this.NotifyPropertyChanged("Message");
                // Keeps the automation name in step with the text; a null, empty or whitespace
                // message falls back to "User Image", so attachment-only entries still get an
                // accessible name.
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.AutomationPropertiesName = "User Image";
                }
                else
                {
                    this.AutomationPropertiesName = value;
                }
            }
        }

        public string AutomationPropertiesName
        {
            get
            {
                return this._AutomationPropertiesName;
            }
            set
            {
                this._AutomationPropertiesName = value;
                this.NotifyPropertyChanged("AutomationPropertiesName");
            }
        }

        public string ImageFilePath
        {
            get
            {
                return this._ImageFilePath;
            }
            set
            {
                this._ImageFilePath = value;
                this.NotifyPropertyChanged("ImageFilePath");
            }
        }

        public string AudioFilePath
        {
            get
            {
                return this._AudioFilePath;
            }
            set
            {
                this._AudioFilePath = value;
                this.NotifyPropertyChanged("AudioFilePath");
            }
        }

        public string VideoFilePath
        {
            get
            {
                return this._VideoFilePath;
            }
            set
            {
                this._VideoFilePath = value;
                this.NotifyPropertyChanged("VideoFilePath");
            }
        }

        public string GeneralFilePath
        {
            get
            {
                return this._GeneralFilePath;
            }
            set
            {
                this._GeneralFilePath = value;
                this.NotifyPropertyChanged("GeneralFilePath");
            }
        }

        public int State
        {
            get
            {
                return this._state;
            }
            set
            {
                this._state = value;
                this.NotifyPropertyChanged("State");
                // Only the value 2 writes StateMessage; moving from 2 to another value leaves
                // "Successfully sent" in place.
                if (this._state == 2)
                {
                    this.StateMessage = "Successfully sent";
                }
            }
        }

        public string StateMessage
        {
            get
            {
                return this._StateMessage;
            }
            set
            {
                this._StateMessage = value;
                this.NotifyPropertyChanged("StateMessage");
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return this._HorizontalAlignment; }
            set
            {
                this._HorizontalAlignment = value;
                this.NotifyPropertyChanged("HorizontalAlignment");
            }
        }

        public Visibility TitleVisibility
        {
            get
            {
                return this._TitleVisibility;
            }
            set
            {
                this._TitleVisibility = value;
                this.NotifyPropertyChanged("TitleVisibility");
            }
        }

        public int TimeGridColumn
        {
            get { return this._TimeGridColumn; }
            set
            {
                this._TimeGridColumn = value;
                this.NotifyPropertyChanged("TimeGridColumn");
            }
        }

        public Visibility TimeVisibility
        {
            get
            {
                return this._TimeVisibility;
            }
            set
            {
                this._TimeVisibility = value;
                this.NotifyPropertyChanged("TimeVisibility");
            }
        }

        public Visibility StateVisibility
        {
            get
            {
                return this._StateVisibility;
            }
            set
            {
                this._StateVisibility = value;
                this.NotifyPropertyChanged("StateVisibility");
            }
        }

        public Visibility MessageVisibility
        {
            get
            {
                return this._MessageVisibility;
            }
            set
            {
                this._MessageVisibility = value;
                this.NotifyPropertyChanged("MessageVisibility");
            }
        }

        public Visibility ImageVisibility
        {
            get
            {
                return this._ImageVisibility;
            }
            set
            {
                this._ImageVisibility = value;
                this.NotifyPropertyChanged("ImageVisibility");
            }
        }

        public Visibility AudioVisibility
        {
            get
            {
                return this._AudioVisibility;
            }
            set
            {
                this._AudioVisibility = value;
                this.NotifyPropertyChanged("AudioVisibility");
            }
        }

        public string AudioLength
        {
            get { return this._AudioLength; }
            set
            {
                this._AudioLength = value;
                this.NotifyPropertyChanged("AudioLength");
            }
        }

        public Visibility AudioPlayVisibility
        {
            get { return this._AudioPlayVisibility; }
            set
            {
                this._AudioPlayVisibility = value;
                this.NotifyPropertyChanged("AudioPlayVisibility");
            }
        }

        public Visibility AudioPauseVisibility
        {
            get { return this._AudioPauseVisibility; }
            set
            {
                this._AudioPauseVisibility = value;
                this.NotifyPropertyChanged("AudioPauseVisibility");
            }
        }

        public ContactMessageItem() { }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            // The timer is stopped first so no later tick overwrites the label; Stop rewinds the
            // player, so the next Play starts from the beginning.
            this.timer.Stop();
            this.player.Stop();
            // The "m\:ss" format shows only the minutes component, so a length of 1 hour 5 minutes
            // would appear as "5:00".
            this.AudioLength = this.player.NaturalDuration.TimeSpan.ToString(@"m\:ss");
            this.AudioPlayVisibility = Visibility.Visible;
            this.AudioPauseVisibility = Visibility.Collapsed;
        }

        private void Player_MediaFailed(object sender, EventArgs e)
        {
            // With the flag set, the next PlayAudio call opens the file in the shell; clearing the
            // label hides a duration that never became known.
            this.mediaFailed = true;
            this.AudioLength = "";
        }

        private void Player_MediaOpened(object sender, EventArgs e)
        {
            // NaturalDuration has a time span only once the media is open, which is why the
            // duration is read here and the timer is started from this handler.
            this.AudioLength = this.player.NaturalDuration.TimeSpan.ToString(@"m\:ss");
            // A 100 ms interval keeps the countdown in step with playback well within the
            // one-second resolution of the label.
            this.timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            this.timer.Tick += Timer_Tick;
            this.timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Shows the remaining time, not the elapsed time: a duration of 1:30 with the position
            // at 0:20.4 leaves 1:09.6, displayed as "1:09".
            TimeSpan ts = this.player.NaturalDuration.TimeSpan - this.player.Position;
            this.AudioLength = ts.ToString(@"m\:ss");
        }

        /// <summary>
        /// Takes one of two paths: after a media failure it opens the file with its associated
        /// application; otherwise it plays in-process and swaps the play button for the pause
        /// button.
        /// </summary>
        public void PlayAudio()
        {
            if (this.mediaFailed == true)
            {
                try
                {
                    // Process.Start with a file path opens the file with the program registered
                    // for its extension; any exception is logged and swallowed, so the caller sees
                    // no error.
                    System.Diagnostics.Process.Start(@AudioFilePath);
                }
                catch (Exception ex)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, nameof(PlayAudio));
                }
            }
            else
            {
                this.player.Play();
                // Before the media has opened there is no time span, so the timer is left for
                // Player_MediaOpened to start.
                if (this.player.NaturalDuration.HasTimeSpan)
                {
                    this.timer.Start();
                }
                this.AudioPlayVisibility = Visibility.Collapsed;
                this.AudioPauseVisibility = Visibility.Visible;
            }
        }

        public void PauseAudio()
        {
            // The timer keeps running while paused; because the position stops moving, each tick
            // rewrites the same remaining time.
            this.player.Pause();
            this.AudioPlayVisibility = Visibility.Visible;
            this.AudioPauseVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The path argument is the base directory that holds the "livechatfolder" subfolder.
        /// Callers must check the result for null, because every failure is caught and logged here.
        /// </summary>
        public static async Task<ContactMessageItem> FromJObject(string path, dynamic jObject)
        {
            try
            {
                ContactMessageItem contactMessageItem = new ContactMessageItem();
                string type = (string)jObject.msgType;
                // Keeps only the text after the last dot: "A.B.UserMessageConversationProperty"
                // becomes "UserMessageConversationProperty". A value with no dot is kept whole,
                // since LastIndexOf returns -1. A missing msgType makes Substring fail, and the
                // item becomes null.
                contactMessageItem.MessageType = type.Substring(type.LastIndexOf(".") + 1);

                // Unknown suffixes are rejected here, so only the seven types in the alignment
                // table ever reach the switch.
                if (ContactMessageItemHorizonAlignment.ContainsKey(contactMessageItem.MessageType) == false)
                {
                    throw new Exception("Not supported conversation type: " + contactMessageItem.Message);
                }
                else
                {
                    contactMessageItem.HorizontalAlignment = ContactMessageItemHorizonAlignment[contactMessageItem.MessageType];
                }

                // Sets the default layout for each type; the attachment code below can still turn
                // the audio or image part visible. Where StateVisibility is assigned twice in a
                // case, the later value wins: hidden for user text and agent files, shown for user
                // images and audio.
                switch (contactMessageItem.MessageType)
                {
                    case "UserMessageConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Visible;
                        contactMessageItem.TimeGridColumn = 0;
                        contactMessageItem.TitleVisibility = Visibility.Collapsed;
                        contactMessageItem.IdentityVisibility = Visibility.Visible;
                        contactMessageItem.MessageVisibility = Visibility.Visible;
                        contactMessageItem.AudioVisibility = Visibility.Collapsed;
                        contactMessageItem.ImageVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        break;
                    case "UserImageConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Visible;
                        contactMessageItem.TimeGridColumn = 0;
                        contactMessageItem.TitleVisibility = Visibility.Collapsed;
                        contactMessageItem.IdentityVisibility = Visibility.Visible;
                        contactMessageItem.MessageVisibility = Visibility.Collapsed;
                        contactMessageItem.AudioVisibility = Visibility.Collapsed;
                        contactMessageItem.ImageVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Visible;
                        break;
                    case "UserAudioConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Visible;
                        contactMessageItem.TimeGridColumn = 0;
                        contactMessageItem.TitleVisibility = Visibility.Collapsed;
                        contactMessageItem.IdentityVisibility = Visibility.Visible;
                        contactMessageItem.MessageVisibility = Visibility.Collapsed;
                        contactMessageItem.AudioVisibility = Visibility.Visible;
                        contactMessageItem.ImageVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Visible;
                        break;
                    case "AgentJoinConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        contactMessageItem.TimeGridColumn = 0;
                        contactMessageItem.TitleVisibility = Visibility.Visible;
                        contactMessageItem.IdentityVisibility = Visibility.Collapsed;
                        contactMessageItem.MessageVisibility = Visibility.Visible;
                        contactMessageItem.AudioVisibility = Visibility.Collapsed;
                        contactMessageItem.ImageVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        break;
                    case "SystemMessageConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        contactMessageItem.TimeGridColumn = 0;
                        contactMessageItem.TitleVisibility = Visibility.Visible;
                        contactMessageItem.IdentityVisibility = Visibility.Collapsed;
                        contactMessageItem.MessageVisibility = Visibility.Visible;
                        contactMessageItem.AudioVisibility = Visibility.Collapsed;
                        contactMessageItem.ImageVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        break;
                    case "AgentMessageConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        contactMessageItem.TimeGridColumn = 2;
                        contactMessageItem.IdentityVisibility = Visibility.Visible;
                        contactMessageItem.TitleVisibility = Visibility.Collapsed;
                        contactMessageItem.MessageVisibility = Visibility.Visible;
                        contactMessageItem.AudioVisibility = Visibility.Collapsed;
                        contactMessageItem.ImageVisibility = Visibility.Collapsed;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        break;
                    case "AgentFileConversationProperty":
                        contactMessageItem.TimeVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Visible;
                        contactMessageItem.TimeGridColumn = 2;
                        contactMessageItem.IdentityVisibility = Visibility.Visible;
                        contactMessageItem.TitleVisibility = Visibility.Collapsed;
                        contactMessageItem.MessageVisibility = Visibility.Collapsed;
                        contactMessageItem.AudioVisibility = Visibility.Collapsed;
                        contactMessageItem.ImageVisibility = Visibility.Visible;
                        contactMessageItem.StateVisibility = Visibility.Collapsed;
                        break;
                    case "UserVideoConversationProperty":
                        break;
                    case "AgentOptionConversationProperty":
                        break;
                    case "TypingItemProperty":
                        break;
                    default:
                        break;
                }
                // The value is read as a count of 100-nanosecond ticks since DateTime.MinValue; a
                // missing or non-numeric value makes long.Parse throw, and the method returns
                // null.
                contactMessageItem.Time = new DateTime(long.Parse((string)jObject.time));
                contactMessageItem.Identity = (string)jObject.identityname;
                contactMessageItem._identiyid = (string)jObject.identityid;
                // Going through the Message property also sets AutomationPropertiesName, including
                // the "User Image" fallback for blank text.
                contactMessageItem.Message = (string)jObject.Property("message");
                contactMessageItem._itemid = (string)jObject.Property("itemid");
                contactMessageItem._itemtype = (string)jObject.Property("imagetype");
                // An attachment is processed only when "imagetype" is present, and it then
                // requires an item id.
                if (string.IsNullOrWhiteSpace(contactMessageItem._itemtype) == false)
                {
                    if (string.IsNullOrWhiteSpace(contactMessageItem._itemid))
                    {
                        throw new Exception(contactMessageItem._itemtype + ": No itemid");
                    }
                    else
                    {
                        // The folder's full path ends with a separator, so the prefix test matches
                        // only paths inside it. For example, an item id of "..\x" with ".png"
                        // resolves outside the folder and is rejected. The comparison ignores
                        // case, as Windows paths do.
                        string chatFolder = Path.GetFullPath(path + "\\livechatfolder\\");
                        string itemFilePath = path + "\\livechatfolder\\" + contactMessageItem._itemid + contactMessageItem._itemtype;
                        if (Path.GetFullPath(itemFilePath).StartsWith(chatFolder, StringComparison.OrdinalIgnoreCase) == false)
                        {
                            throw new Exception("itemid: invalid file name");
                        }
                        // The existence check and every stored path use the unresolved string
                        // built from path, the folder name, the id and the extension.
                        if (File.Exists(itemFilePath) == false)
                        {
                            throw new Exception("itemid: file not found");
                        }
                        // The extension is lowercased before matching, so ".MP3" and ".Png" are
                        // treated like ".mp3" and ".png".
                        switch (contactMessageItem._itemtype.ToLower())
                        {
                            case ".mp3":
                                {
                                    contactMessageItem.AudioFilePath = itemFilePath;
                                    contactMessageItem.GeneralFilePath = itemFilePath;
                                    contactMessageItem.AudioVisibility = Visibility.Visible;
                                    // The file is opened at once so its duration is ready before
                                    // any play request; the three handlers then update the length
                                    // label and turn on the shell fallback on failure.
                                    contactMessageItem.player.Open(new Uri(contactMessageItem.AudioFilePath, UriKind.RelativeOrAbsolute));

                                    contactMessageItem.player.MediaOpened += contactMessageItem.Player_MediaOpened;
                                    contactMessageItem.player.MediaEnded += contactMessageItem.Player_MediaEnded;
                                    contactMessageItem.player.MediaFailed += contactMessageItem.Player_MediaFailed;
                                    break;
                                }
                            case ".jpeg":
                            case ".jpg":
                            case ".png":
                                {
                                    contactMessageItem.ImageFilePath = itemFilePath;
                                    contactMessageItem.GeneralFilePath = itemFilePath;
                                    contactMessageItem.ImageVisibility = Visibility.Visible;
                                    break;
                                }
                            case ".txt":
                            case ".pdf":
                            case ".doc":
                            case ".docx":
                            case ".xls":
                            case ".xlsx":
                            case ".ppt":
                            case ".pptx":
                                {
                                    contactMessageItem.GeneralFilePath = itemFilePath;
                                    // The path returned by MiscUtils.CreateThumbnailFile becomes
                                    // the image source; the image is shown only if that path is
                                    // non-blank. The document itself stays reachable through
                                    // GeneralFilePath.
                                    contactMessageItem.ImageFilePath = await MiscUtils.CreateThumbnailFile(itemFilePath);
                                    if (string.IsNullOrWhiteSpace(contactMessageItem.ImageFilePath) == false)
                                    {
                                        contactMessageItem.ImageVisibility = Visibility.Visible;
                                    }
                                    break;
                                }
                            default:
                                {
                                    // An extension outside the listed audio, image and document
                                    // types rejects the whole item.
                                    throw new Exception("Not supported conversation type: " + contactMessageItem.Message);
                                }
                        }
                    }
                }
                else
                {
                    // These three types exist only to carry a file, so an entry of one of them
                    // without "imagetype" is rejected instead of being shown empty.
                    if (contactMessageItem.MessageType == "AgentFileConversationProperty" ||
                        contactMessageItem.MessageType == "UserImageConversationProperty" ||
                        contactMessageItem.MessageType == "UserAudioConversationProperty")
                    {
                        throw new Exception("Fould File/Audio/Image item w/o imagetype");
                    }
                }
                // "state" is optional: when absent the item gets 0, so an entry with state 2 shows
                // "Successfully sent" and one without it shows no state message.
                JProperty state = jObject.Property("state");
                contactMessageItem.State = state == null ? 0 : (int)state.Value;
                return contactMessageItem;
            }
            catch (Exception ex)
            {
                // Every failure above, from a missing field to a rejected path, ends here: it is
                // logged under this method's name and the caller receives null.
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, nameof(FromJObject));
                return null;
            }
        }
    }
}
