// The program's user settings; written by hand, as nothing here generates them from a .settings file.
namespace Pulse.App.Properties
{
    /// <summary>
    /// Each property maps to one user-scoped entry under its own name. The default string is
    /// converted to the property type until a saved value exists.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance. Synchronized marks it so that access to its values is locked, and
        /// returns that same object, which the cast relies on.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Mono saves every setting that was not changed as an empty value, so there each one is
        /// marked changed first.
        /// </summary>
        public override void Save()
        {
            // The Mono.Runtime type exists only when running on Mono.
            if (System.Type.GetType("Mono.Runtime") != null)
            {
                foreach (System.Configuration.SettingsProperty property in Properties)
                {
                    // Assigning each value to itself marks it as changed, so it is written with
                    // its real value.
                    this[property.Name] = this[property.Name];
                }
            }
            base.Save();
        }

        /// <summary>
        /// Used by the Pulse plugin together with PulseWebSocketUrl and PulseCredentials; all three
        /// are editable as text in the configuration form.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("https://api.pbx.example")]
        public string PulseApiUrl
        {
            get { return (string)this["PulseApiUrl"]; }
            set { this["PulseApiUrl"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("wss://api.pbx.example")]
        public string PulseWebSocketUrl
        {
            get { return (string)this["PulseWebSocketUrl"]; }
            set { this["PulseWebSocketUrl"] = value; }
        }

        /// <summary>
        /// Empty until the user enters credentials.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string PulseCredentials
        {
            get { return (string)this["PulseCredentials"]; }
            set { this["PulseCredentials"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("Pulse")]
        public string ApplicationName
        {
            get { return (string)this["ApplicationName"]; }
            set { this["ApplicationName"] = value; }
        }

        /// <summary>
        /// Is not among the configuration form's fields, so the form never shows or changes it.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int IPCPort
        {
            get { return (int)this["IPCPort"]; }
            set { this["IPCPort"] = value; }
        }

        /// <summary>
        /// Like IPCPort, it is left out of the configuration form.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get { return (bool)this["UpgradeRequired"]; }
            set { this["UpgradeRequired"] = value; }
        }

        /// <summary>
        /// Bool settings are shown as checkboxes in the configuration form.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool ChooseCidEnabled
        {
            get { return (bool)this["ChooseCidEnabled"]; }
            set { this["ChooseCidEnabled"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool ToastNotificationEnabled
        {
            get { return (bool)this["ToastNotificationEnabled"]; }
            set { this["ToastNotificationEnabled"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool ExactIntegrationEnabled
        {
            get { return (bool)this["ExactIntegrationEnabled"]; }
            set { this["ExactIntegrationEnabled"] = value; }
        }

        /// <summary>
        /// Base address that the Exact plugin puts before every API path.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("https://start.exactonline.nl")]
        public string ExactApiUrl
        {
            get { return (string)this["ExactApiUrl"]; }
            set { this["ExactApiUrl"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ExactAccessToken
        {
            get { return (string)this["ExactAccessToken"]; }
            set { this["ExactAccessToken"] = value; }
        }

        /// <summary>
        /// Set only through the form's division drop-down, to the chosen division's code. The form
        /// preselects nothing when no division has the stored code.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int ExactDivision
        {
            get { return (int)this["ExactDivision"]; }
            set { this["ExactDivision"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool DrameriaIntegrationEnabled
        {
            get { return (bool)this["DrameriaIntegrationEnabled"]; }
            set { this["DrameriaIntegrationEnabled"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string DrameriaClientGuiLocation
        {
            get { return (string)this["DrameriaClientGuiLocation"]; }
            set { this["DrameriaClientGuiLocation"] = value; }
        }

        /// <summary>
        /// An Int32 that the form shows as text and converts back to Int32 on OK, so non-numeric
        /// text throws there.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int DrameriaAction
        {
            get { return (int)this["DrameriaAction"]; }
            set { this["DrameriaAction"] = value; }
        }

        /// <summary>
        /// The Drameria notifier uses 0 to send the number as received and 1 to send it as a
        /// national number; any other value sends only the action followed by "0".
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int DrameriaNumberFormat
        {
            get { return (int)this["DrameriaNumberFormat"]; }
            set { this["DrameriaNumberFormat"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool RealworksIntegrationEnabled
        {
            get { return (bool)this["RealworksIntegrationEnabled"]; }
            set { this["RealworksIntegrationEnabled"] = value; }
        }

        /// <summary>
        /// Same address as the Realworks notifier's constructor default.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("https://crm.realworks.nl/webservices/rest/ippbx/signaleergesprek")]
        public string RealworksUrl
        {
            get { return (string)this["RealworksUrl"]; }
            set { this["RealworksUrl"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string RealworksOwnerId
        {
            get { return (string)this["RealworksOwnerId"]; }
            set { this["RealworksOwnerId"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string RealworksServerId
        {
            get { return (string)this["RealworksServerId"]; }
            set { this["RealworksServerId"] = value; }
        }

        /// <summary>
        /// Placed in the request URL and masked in the notifier's log line when non-empty.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string RealworksAuthkey
        {
            get { return (string)this["RealworksAuthkey"]; }
            set { this["RealworksAuthkey"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int RealworksNumberFormat
        {
            get { return (int)this["RealworksNumberFormat"]; }
            set { this["RealworksNumberFormat"] = value; }
        }

        /// <summary>
        /// Kept as text and placed unchanged as a path segment of the Realworks request.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string RealworksInternalNumber
        {
            get { return (string)this["RealworksInternalNumber"]; }
            set { this["RealworksInternalNumber"] = value; }
        }
    }
}
