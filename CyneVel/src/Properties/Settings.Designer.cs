using System;
using System.Configuration;

namespace CyneVel.Properties
{
    /// <summary>
    /// User settings of the program, kept between sessions in the user's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Set when the user agreed to the licence conditions.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LicenseAgree
        {
            get { return (bool)this["LicenseAgree"]; }
            set { this["LicenseAgree"] = value; }
        }

        /// <summary>
        /// Time of the last error report sent or saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0001-01-01T00:00:00")]
        public DateTime LastErrorSend
        {
            get { return (DateTime)this["LastErrorSend"]; }
            set { this["LastErrorSend"] = value; }
        }

        /// <summary>
        /// Error reports are sent automatically with the saved contact details.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ErrorReport
        {
            get { return (bool)this["ErrorReport"]; }
            set { this["ErrorReport"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Errorname
        {
            get { return (string)this["Errorname"]; }
            set { this["Errorname"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Errorcompany
        {
            get { return (string)this["Errorcompany"]; }
            set { this["Errorcompany"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Errorphone
        {
            get { return (string)this["Errorphone"]; }
            set { this["Errorphone"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Errormail
        {
            get { return (string)this["Errormail"]; }
            set { this["Errormail"] = value; }
        }

        /// <summary>
        /// The start points file (.eod) chosen last for a new project.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string lastStartPoints
        {
            get { return (string)this["lastStartPoints"]; }
            set { this["lastStartPoints"] = value; }
        }

        /// <summary>
        /// The assistant chosen last for a new project.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int lastAssistant
        {
            get { return (int)this["lastAssistant"]; }
            set { this["lastAssistant"] = value; }
        }

        /// <summary>
        /// Folder of the project opened or saved last.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LastProjectPath
        {
            get { return (string)this["LastProjectPath"]; }
            set { this["LastProjectPath"] = value; }
        }
    }
}
