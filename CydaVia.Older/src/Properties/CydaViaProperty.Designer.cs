namespace CydaVia.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class CydaViaProperty : global::System.Configuration.ApplicationSettingsBase {
        
        private static CydaViaProperty defaultInstance = ((CydaViaProperty)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new CydaViaProperty())));
        
        public CydaViaProperty() {
        }
        
        public static CydaViaProperty Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PushDeviceId {
            get {
                return ((string)(this["PushDeviceId"]));
            }
            set {
                this["PushDeviceId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long PushDeviceIdExpiredTimeTick {
            get {
                return ((long)(this["PushDeviceIdExpiredTimeTick"]));
            }
            set {
                this["PushDeviceIdExpiredTimeTick"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentLangCode {
            get {
                return ((string)(this["CurrentLangCode"]));
            }
            set {
                this["CurrentLangCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentLangTwo {
            get {
                return ((string)(this["CurrentLangTwo"]));
            }
            set {
                this["CurrentLangTwo"] = value;
            }
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
