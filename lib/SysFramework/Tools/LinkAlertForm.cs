using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools
{
    /// <summary>
    /// A modal alert like a message box, with a link under the message that opens an address in
    /// the browser. Closing it gives the DialogResult of the button chosen.
    /// </summary>
    internal class LinkAlertForm : Form
    {
        /// <summary>
        /// Address the link opens.
        /// </summary>
        private string m_strUrl;

        /// <summary>
        /// The link under the message.
        /// </summary>
        internal LinkLabel m_lnkLink;

        /// <summary>
        /// Builds the alert.
        /// </summary>
        /// <param name="p_strCaption">Title</param>
        /// <param name="p_strMessage">Message text</param>
        /// <param name="p_strLinkText">Text of the link</param>
        /// <param name="p_strUrl">Address the link opens</param>
        /// <param name="p_enButtons">OK, or Yes and No</param>
        /// <param name="p_enIcon">Icon beside the message</param>
        internal LinkAlertForm(string p_strCaption, string p_strMessage, string p_strLinkText, string p_strUrl,
                               MessageBoxButtons p_enButtons, MessageBoxIcon p_enIcon)
        {
            m_strUrl = p_strUrl;

            Text = p_strCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            PictureBox l_picIcon = new PictureBox();
            l_picIcon.Image = GetIconImage(p_enIcon);
            l_picIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            l_picIcon.Location = new Point(12, 12);
            Controls.Add(l_picIcon);

            Label l_lblMessage = new Label();
            l_lblMessage.Text = p_strMessage;
            l_lblMessage.Location = new Point(60, 14);
            l_lblMessage.Size = TextRenderer.MeasureText(p_strMessage, l_lblMessage.Font, new Size(420, 0), TextFormatFlags.WordBreak) + new Size(4, 4);
            Controls.Add(l_lblMessage);

            m_lnkLink = new LinkLabel();
            m_lnkLink.AutoSize = true;
            m_lnkLink.Text = p_strLinkText;
            m_lnkLink.Location = new Point(60, l_lblMessage.Bottom + 10);
            m_lnkLink.LinkClicked += new LinkLabelLinkClickedEventHandler(m_lnkLink_LinkClicked);
            Controls.Add(m_lnkLink);

            int l_iButtonTop = Math.Max(l_picIcon.Bottom, m_lnkLink.Bottom) + 16;
            int l_iWidth = Math.Max(300, Math.Max(l_lblMessage.Right, m_lnkLink.Right) + 20);
            if (p_enButtons == MessageBoxButtons.YesNo)
            {
                Button l_btnNo = AddButton("&No", DialogResult.No, l_iWidth - 87, l_iButtonTop);
                Button l_btnYes = AddButton("&Yes", DialogResult.Yes, l_iWidth - 168, l_iButtonTop);
                AcceptButton = l_btnYes;
                CancelButton = l_btnNo;
            }
            else
            {
                Button l_btnOk = AddButton("OK", DialogResult.OK, l_iWidth - 87, l_iButtonTop);
                AcceptButton = l_btnOk;
                CancelButton = l_btnOk;
            }
            ClientSize = new Size(l_iWidth, l_iButtonTop + 35);
        }

        /// <summary>
        /// Adds a button that closes the alert with the given result.
        /// </summary>
        private Button AddButton(string p_strText, DialogResult p_enResult, int p_iLeft, int p_iTop)
        {
            Button l_btnButton = new Button();
            l_btnButton.Text = p_strText;
            l_btnButton.DialogResult = p_enResult;
            l_btnButton.Size = new Size(75, 23);
            l_btnButton.Location = new Point(p_iLeft, p_iTop);
            Controls.Add(l_btnButton);
            return l_btnButton;
        }

        /// <summary>
        /// The system icon that matches a message box icon.
        /// </summary>
        private static Image GetIconImage(MessageBoxIcon p_enIcon)
        {
            switch (p_enIcon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Exclamation.ToBitmap();
                default:
                    return SystemIcons.Information.ToBitmap();
            }
        }

        /// <summary>
        /// Opens the address in the browser.
        /// </summary>
        private void m_lnkLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("IExplore.exe", m_strUrl);
        }
    }
}
