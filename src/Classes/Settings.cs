using System.Configuration;

namespace TORTEZA.FileSystemUIComponent.Classes
{
    /// <summary>
    /// Reads the appSettings of the application's configuration file.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The value of an appSettings key, or null when the key is not set.
        /// </summary>
        public static string GetSettingValue(string p_strKey)
        {
            return ConfigurationManager.AppSettings[p_strKey];
        }
    }
}
