using System;
using System.IO;
using System.Windows.Forms;

namespace SysFramework.Tools
{
    /// <summary>
    /// The toolkit's alerts (modal message boxes that return the button the user chose), the
    /// about box and the prerequisite check.
    /// </summary>
    public static class SysUtil
    {
        /// <summary>
        /// Text of the alert that reports a prerequisite check that failed.
        /// </summary>
        private const string PREREQUISITE_FAILED = "The prerequisite check failed: the application cannot write to the temp folder ({0}). Please ensure that you have access permissions to it.";

        /// <summary>
        /// Text of the alert that reports that every prerequisite is met.
        /// </summary>
        private const string PREREQUISITE_VALIDATED = "All prerequisites are validated.";

        /// <summary>
        /// Caption of the prerequisite alerts.
        /// </summary>
        private const string PREREQUISITE_CAPTION = "Check Prerequisite";

        /// <summary>
        /// Shows a message with an OK button and the information icon.
        /// </summary>
        /// <param name="p_strCaption">Title of the alert</param>
        /// <param name="p_strMessage">Message text</param>
        /// <returns>The button the user chose</returns>
        public static DialogResult ShowAlert(string p_strCaption, string p_strMessage)
        {
            return ShowAlert(p_strCaption, p_strMessage, Choice.OK, IconType.Information);
        }

        /// <summary>
        /// Shows a message with the given buttons and icon.
        /// </summary>
        /// <param name="p_strCaption">Title of the alert</param>
        /// <param name="p_strMessage">Message text</param>
        /// <param name="p_enChoice">Buttons offered</param>
        /// <param name="p_enIcon">Icon shown</param>
        /// <returns>The button the user chose</returns>
        public static DialogResult ShowAlert(string p_strCaption, string p_strMessage, Choice p_enChoice, IconType p_enIcon)
        {
            return MessageBox.Show(p_strMessage, p_strCaption, GetButtons(p_enChoice), GetIcon(p_enIcon));
        }

        /// <summary>
        /// Shows a message titled with the company and product names.
        /// </summary>
        /// <param name="p_strCompany">Company name, first part of the title</param>
        /// <param name="p_strProduct">Product name, second part of the title</param>
        /// <param name="p_strMessage">Message text</param>
        /// <param name="p_enChoice">Buttons offered</param>
        /// <param name="p_enIcon">Icon shown</param>
        /// <returns>The button the user chose</returns>
        public static DialogResult ShowAlert(string p_strCompany, string p_strProduct, string p_strMessage, Choice p_enChoice, IconType p_enIcon)
        {
            return ShowAlert(GetCaption(p_strCompany, p_strProduct), p_strMessage, p_enChoice, p_enIcon);
        }

        /// <summary>
        /// Shows a message titled with the company and product names, followed by a link that
        /// opens the given address in the browser.
        /// </summary>
        /// <param name="p_strCompany">Company name, first part of the title</param>
        /// <param name="p_strProduct">Product name, second part of the title</param>
        /// <param name="p_strMessage">Message text</param>
        /// <param name="p_strLinkText">Text of the link</param>
        /// <param name="p_strUrl">Address the link opens</param>
        /// <param name="p_enChoice">Buttons offered</param>
        /// <param name="p_enIcon">Icon shown</param>
        /// <returns>The button the user chose</returns>
        public static DialogResult ShowAlert(string p_strCompany, string p_strProduct, string p_strMessage, string p_strLinkText,
                                             string p_strUrl, Choice p_enChoice, IconType p_enIcon)
        {
            using (LinkAlertForm l_frmAlert = new LinkAlertForm(GetCaption(p_strCompany, p_strProduct), p_strMessage, p_strLinkText,
                                                                p_strUrl, GetButtons(p_enChoice), GetIcon(p_enIcon)))
            {
                return l_frmAlert.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the about box.
        /// </summary>
        /// <param name="p_strCompany">Company that makes the product</param>
        /// <param name="p_strProductTitle">Full product title (company and product)</param>
        /// <param name="p_strVersion">Version text</param>
        /// <param name="p_strWebsite">Product web site</param>
        public static void ShowAboutUs(string p_strCompany, string p_strProductTitle, string p_strVersion, string p_strWebsite)
        {
            string l_strText = p_strProductTitle + Environment.NewLine
                               + "Version " + p_strVersion + Environment.NewLine + Environment.NewLine
                               + "Copyright \u00A9 " + p_strCompany + Environment.NewLine
                               + p_strWebsite;
            MessageBox.Show(l_strText, "About " + p_strProductTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Checks what the requisite asks for. A failed check is always reported with an alert;
        /// a passed check is reported only when not silent.
        /// </summary>
        /// <param name="p_objRequisite">What to check</param>
        /// <param name="p_blSilent">True to report only failures, false to also report success</param>
        /// <returns>True when every requested check passed</returns>
        public static bool CheckPrerequisite(Requisite p_objRequisite, bool p_blSilent)
        {
            if (p_objRequisite.AccessToFileSystem && !CanWriteTempFolder())
            {
                ShowAlert(PREREQUISITE_CAPTION, string.Format(PREREQUISITE_FAILED, Path.GetTempPath()), Choice.OK, IconType.Error);
                return false;
            }
            if (!p_blSilent)
            {
                ShowAlert(PREREQUISITE_CAPTION, PREREQUISITE_VALIDATED, Choice.OK, IconType.Information);
            }
            return true;
        }

        /// <summary>
        /// Writes, reads back and deletes a small file in the temp folder.
        /// </summary>
        /// <returns>True when all three worked</returns>
        private static bool CanWriteTempFolder()
        {
            string l_strFile = Path.Combine(Path.GetTempPath(), "SysPrerequisite_" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                File.WriteAllText(l_strFile, "prerequisite");
                bool l_blRead = File.ReadAllText(l_strFile) == "prerequisite";
                File.Delete(l_strFile);
                return l_blRead && !File.Exists(l_strFile);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The title made of the company and product names.
        /// </summary>
        private static string GetCaption(string p_strCompany, string p_strProduct)
        {
            return (p_strCompany + " " + p_strProduct).Trim();
        }

        /// <summary>
        /// The message box buttons of a choice.
        /// </summary>
        internal static MessageBoxButtons GetButtons(Choice p_enChoice)
        {
            switch (p_enChoice)
            {
                case Choice.YesNo:
                case Choice.YESNO:
                    return MessageBoxButtons.YesNo;
                default:
                    return MessageBoxButtons.OK;
            }
        }

        /// <summary>
        /// The message box icon of an icon type.
        /// </summary>
        internal static MessageBoxIcon GetIcon(IconType p_enIcon)
        {
            switch (p_enIcon)
            {
                case IconType.Warning:
                    return MessageBoxIcon.Warning;
                case IconType.Exclamation:
                    return MessageBoxIcon.Exclamation;
                case IconType.Error:
                    return MessageBoxIcon.Error;
                default:
                    return MessageBoxIcon.Information;
            }
        }
    }
}
