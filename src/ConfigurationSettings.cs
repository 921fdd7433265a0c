using TORTEZA.FileSystemUIComponent.Classes;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The export switches of the appSettings.
    /// </summary>
    internal static class ConfigurationSettings
    {
        /// <summary>
        /// Whether an extracted file gets the dates of the original.
        /// </summary>
        public static bool IsPastDateAllowedInExport { get { return Settings.GetSettingValue("IsPastDateAllowedInExport") == "true"; } }

        /// <summary>
        /// Whether a file that fails to extract is written to the failure report.
        /// </summary>
        public static bool IsExportReportGenerated { get { return Settings.GetSettingValue("IsExportReportGenerated") == "true"; } }

        /// <summary>
        /// The name of the report of items saved elsewhere because their path was too long.
        /// </summary>
        public static string LongPathExportItemsCSVName { get { return Settings.GetSettingValue("LongPathExportItemsCSVName"); } }
    }
}
