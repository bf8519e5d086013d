// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro.Properties
{
    /// <summary>The add-in's user settings (options pane, logging, periodic refresh).</summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool CollapseNewMapParts { get { return (bool)this["CollapseNewMapParts"]; } set { this["CollapseNewMapParts"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool DefaultItemURLIsEdit { get { return (bool)this["DefaultItemURLIsEdit"]; } set { this["DefaultItemURLIsEdit"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("True")]
        public bool LogActivityToStandardLog { get { return (bool)this["LogActivityToStandardLog"]; } set { this["LogActivityToStandardLog"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool LogActivityToXmlFile { get { return (bool)this["LogActivityToXmlFile"]; } set { this["LogActivityToXmlFile"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string LogFileDirectory { get { return (string)this["LogFileDirectory"]; } set { this["LogFileDirectory"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool LogVerbose { get { return (bool)this["LogVerbose"]; } set { this["LogVerbose"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool PeriodicRefreshEnabled { get { return (bool)this["PeriodicRefreshEnabled"]; } set { this["PeriodicRefreshEnabled"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("300000")]
        public int PeriodicRefreshInterval { get { return (int)this["PeriodicRefreshInterval"]; } set { this["PeriodicRefreshInterval"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("5000")]
        public int PeriodicRefreshIsBusyInterval { get { return (int)this["PeriodicRefreshIsBusyInterval"]; } set { this["PeriodicRefreshIsBusyInterval"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("5000")]
        public int PeriodicRefreshNotBusyIdleTime { get { return (int)this["PeriodicRefreshNotBusyIdleTime"]; } set { this["PeriodicRefreshNotBusyIdleTime"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("5000")]
        public int PeriodicRefreshWaitingListInterval { get { return (int)this["PeriodicRefreshWaitingListInterval"]; } set { this["PeriodicRefreshWaitingListInterval"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool SaveXmlFileOnEveryUpdate { get { return (bool)this["SaveXmlFileOnEveryUpdate"]; } set { this["SaveXmlFileOnEveryUpdate"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool ShowSyncActivityWindow { get { return (bool)this["ShowSyncActivityWindow"]; } set { this["ShowSyncActivityWindow"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("True")]
        public bool ShowUpdateOnBrowserClose { get { return (bool)this["ShowUpdateOnBrowserClose"]; } set { this["ShowUpdateOnBrowserClose"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool UpdateOnBrowserClose { get { return (bool)this["UpdateOnBrowserClose"]; } set { this["UpdateOnBrowserClose"] = value; } }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool UseUtcTime { get { return (bool)this["UseUtcTime"]; } set { this["UseUtcTime"] = value; } }
    }
}
