using System.Configuration;

namespace PRIVELIA.Helper
{
    public static class ConfigSettings
    {
        /// <summary>Reads a value from App.config's appSettings.</summary>
        public static string ReadSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
