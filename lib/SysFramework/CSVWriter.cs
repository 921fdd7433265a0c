using System.IO;
using System.Linq;

namespace SysFramework.Tools
{
    /// <summary>
    /// Writes rows of comma-separated values to a file, each row as soon as it is added.
    /// </summary>
    public class CSVWriter
    {
        private readonly string m_strFilePath;

        /// <summary>
        /// Creates the file, or keeps adding to it when it exists.
        /// </summary>
        public CSVWriter(string p_strFilePath)
        {
            m_strFilePath = p_strFilePath;
            File.AppendAllText(m_strFilePath, string.Empty);
        }

        /// <summary>
        /// Appends one row; a value holding a comma, quote or line break is quoted.
        /// </summary>
        public void AddRow(params string[] p_arrValues)
        {
            File.AppendAllText(m_strFilePath, string.Join(",", p_arrValues.Select(Quote)) + "\r\n");
        }

        private static string Quote(string p_strValue)
        {
            p_strValue = p_strValue ?? string.Empty;
            return p_strValue.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? p_strValue : "\"" + p_strValue.Replace("\"", "\"\"") + "\"";
        }
    }
}
