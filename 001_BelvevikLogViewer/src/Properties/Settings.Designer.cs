namespace Belvevik.LogViewer.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        private Settings() {
            this.SettingChanging += new global::System.Configuration.SettingChangingEventHandler(this.SettingChangingEventHandler);
            this.SettingsSaving += new global::System.Configuration.SettingsSavingEventHandler(this.SettingsSavingEventHandler);
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastFolder {
            get {
                return ((string)(this["LastFolder"]));
            }
            set {
                this["LastFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("^(?<P>.*[/\\\\])?(?<F>.*?)(?<X>(?:[._](?<D>\\d{8}))?(?:[._](?<T>\\d{6}))?(?<E>\\.." +
            ".*)?)$")]
        public string FileNamePattern {
            get {
                return ((string)(this["FileNamePattern"]));
            }
            set {
                this["FileNamePattern"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Files")]
        public string LogBookFiles {
            get {
                return ((string)(this["LogBookFiles"]));
            }
            set {
                this["LogBookFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowFolders {
            get {
                return ((bool)(this["ShowFolders"]));
            }
            set {
                this["ShowFolders"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("^\\s*(?<DT>(?<DD>\\d{1,2})\\.(?<MM>\\d{1,2})\\.(?<YY>\\d{2,4})[ ]{1,2}(?<HH>\\d{1," +
            "2}):(?<MN>\\d{1,2}):(?<SC>\\d{1,2})(?<FF>\\.\\d{0,6})?:?)?\\s*(?<PR>\\[\\w+\\])?\\s*(?<TX>" +
            ".*)?\\s*$")]
        public string EventPattern {
            get {
                return ((string)(this["EventPattern"]));
            }
            set {
                this["EventPattern"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("dd.MM.yyyy HH:mm:ss.FFFFFF")]
        public string FormatDate {
            get {
                return ((string)(this["FormatDate"]));
            }
            set {
                this["FormatDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("^Cmp=(?<TS>\\w+)\\, C=(?<PR>\\d+)\\, E=(?<ER>\\d+) M=\\\"(?<TX>.*)\\\"$")]
        public string TextPattern {
            get {
                return ((string)(this["TextPattern"]));
            }
            set {
                this["TextPattern"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int MaxSelectedEvents {
            get {
                return ((int)(this["MaxSelectedEvents"]));
            }
            set {
                this["MaxSelectedEvents"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0:dd.MM.yy HH:mm:ss,fff}")]
        public string ColumnFormatDate {
            get {
                return ((string)(this["ColumnFormatDate"]));
            }
            set {
                this["ColumnFormatDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StdLogger,SysTaskStatistic\t")]
        public string TextPatternLogs {
            get {
                return ((string)(this["TextPatternLogs"]));
            }
            set {
                this["TextPatternLogs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0:G}")]
        public string ColumnFormatTime {
            get {
                return ((string)(this["ColumnFormatTime"]));
            }
            set {
                this["ColumnFormatTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("G")]
        public string FormatTime {
            get {
                return ((string)(this["FormatTime"]));
            }
            set {
                this["FormatTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8.25")]
        public float FontSize {
            get {
                return ((float)(this["FontSize"]));
            }
            set {
                this["FontSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<LogModel />")]
        public global::Belvevik.LogViewer.Model.LogModelHelper Model {
            get {
                return ((global::Belvevik.LogViewer.Model.LogModelHelper)(this["Model"]));
            }
            set {
                this["Model"] = value;
            }
        }
    }
}
