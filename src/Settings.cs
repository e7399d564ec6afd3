using System.Configuration;
using System.Xml;

namespace DebtManager
{
    /// <summary>
    /// The values kept between runs: the accepted user code and the file the next start opens.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The finances being edited; not a setting. Refactor keeps its document here so that it
        /// survives a new Refactor built on the same settings.
        /// </summary>
        internal XmlDocument Finances;

        [UserScopedSetting, DefaultSettingValue("")]
        public string UserCode
        {
            get { return (string)this["UserCode"]; }
            set { this["UserCode"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LoadFile
        {
            get { return (string)this["LoadFile"]; }
            set { this["LoadFile"] = value; }
        }
    }
}
