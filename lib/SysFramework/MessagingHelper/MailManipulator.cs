using System;
using System.Collections.Generic;
using System.IO;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Which attachments a mail's mapping leaves out.
    /// </summary>
    public class AttachFilterOptions
    {
        public bool ExcludeAll { get; set; }
        public bool ExcludeSpecific { get; set; }
    }

    /// <summary>
    /// Reads a mail file (EML) into its header fields.
    /// </summary>
    public class MailManipulator
    {
        /// <summary>
        /// The mail read last: its header fields by name, and its body under "Body".
        /// </summary>
        public Dictionary<string, string> m_objMail;

        /// <summary>
        /// Reads the header fields (folded lines joined) and the body of the mail file.
        /// </summary>
        public void MailHeaderPropertiesMapping(string p_strFilePath, string p_strFolder, string p_strId, AttachFilterOptions p_objOptions)
        {
            m_objMail = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] l_arrLines = File.ReadAllLines(p_strFilePath);
            string l_strLast = null;
            int l_iLine = 0;
            for (; l_iLine < l_arrLines.Length && l_arrLines[l_iLine].Length > 0; l_iLine++)
            {
                string l_strLine = l_arrLines[l_iLine];
                int l_iColon = l_strLine.IndexOf(':');
                if (char.IsWhiteSpace(l_strLine[0]) && l_strLast != null)
                    m_objMail[l_strLast] += " " + l_strLine.Trim();
                else if (l_iColon > 0)
                    m_objMail[l_strLast = l_strLine.Substring(0, l_iColon)] = l_strLine.Substring(l_iColon + 1).Trim();
            }
            m_objMail["Body"] = string.Join(Environment.NewLine, l_arrLines, Math.Min(l_iLine + 1, l_arrLines.Length), Math.Max(0, l_arrLines.Length - l_iLine - 1));
        }
    }
}
