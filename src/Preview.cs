using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The preview dialog of an extracted file: an image is shown as a picture, a text file as
    /// text, and any other file as the "no preview available" image of the Images folder.
    /// </summary>
    public class Preview : Form
    {
        /// <summary>
        /// How many leading bytes are looked at to tell a text file from a binary one.
        /// </summary>
        private const int TEXT_SAMPLE_SIZE = 8192;

        private static readonly string[] IMAGE_EXTENSIONS = { ".bmp", ".gif", ".ico", ".jpe", ".jpeg", ".jpg", ".png", ".tif", ".tiff" };

        private Label m_lblTitle;
        private PictureBox m_picPreview;
        private TextBox m_txtPreview;
        private Button m_btnClose;

        public Preview()
        {
            Text = "Preview";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            Size = new Size(640, 480);

            m_lblTitle = new Label();
            m_lblTitle.Dock = DockStyle.Top;
            m_lblTitle.Height = 24;
            m_lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            m_lblTitle.Text = "Preview";

            m_picPreview = new PictureBox();
            m_picPreview.Dock = DockStyle.Fill;
            m_picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            m_picPreview.BackColor = Color.White;
            m_picPreview.Visible = false;

            m_txtPreview = new TextBox();
            m_txtPreview.Dock = DockStyle.Fill;
            m_txtPreview.Multiline = true;
            m_txtPreview.ReadOnly = true;
            m_txtPreview.ScrollBars = ScrollBars.Both;
            m_txtPreview.WordWrap = false;
            m_txtPreview.BackColor = Color.White;
            m_txtPreview.Visible = false;

            Panel l_pnlBottom = new Panel();
            l_pnlBottom.Dock = DockStyle.Bottom;
            l_pnlBottom.Height = 36;
            m_btnClose = new Button();
            m_btnClose.Text = "Close";
            m_btnClose.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            m_btnClose.SetBounds(l_pnlBottom.Width - 87, 5, 75, 26);
            m_btnClose.Click += new EventHandler(m_btnClose_Click);
            l_pnlBottom.Controls.Add(m_btnClose);
            CancelButton = m_btnClose;

            Controls.Add(m_picPreview);
            Controls.Add(m_txtPreview);
            Controls.Add(m_lblTitle);
            Controls.Add(l_pnlBottom);

            Classes.ApplicationFontSettings.Instance().ChangeFont(this);
        }

        /// <summary>
        /// The Close button gets the focus, so that a text shown is not selected.
        /// </summary>
        protected override void OnShown(EventArgs p_objArgs)
        {
            base.OnShown(p_objArgs);
            ActiveControl = m_btnClose;
        }

        /// <summary>
        /// Caption above the preview.
        /// </summary>
        public string PreviewLabel
        {
            set { m_lblTitle.Text = value; }
        }

        /// <summary>
        /// Caption of the Close button.
        /// </summary>
        public string CloseBtn
        {
            set { m_btnClose.Text = value; }
        }

        /// <summary>
        /// Loads the file at the given path into the dialog.
        /// </summary>
        /// <param name="p_strPath">The extracted file (or the no-preview image itself)</param>
        /// <param name="p_objFile">The file it was extracted from, when known</param>
        public void ShowPreview(string p_strPath, SysFile p_objFile)
        {
            Text = (p_objFile != null) ? p_objFile.Name : Path.GetFileName(p_strPath);
            try
            {
                if (IsImageName(p_strPath) && ShowImage(p_strPath))
                {
                    return;
                }
                byte[] l_arrData = File.ReadAllBytes(p_strPath);
                if (IsText(l_arrData))
                {
                    ShowText(l_arrData);
                    return;
                }
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
            }
            ShowNoPreview();
        }

        /// <summary>
        /// Shows a mail object as text.
        /// </summary>
        public void ShowMail(object p_objMail)
        {
            ShowPlainText((p_objMail != null) ? p_objMail.ToString() : string.Empty);
        }

        private static bool IsImageName(string p_strPath)
        {
            return Array.IndexOf(IMAGE_EXTENSIONS, Path.GetExtension(p_strPath).ToLowerInvariant()) >= 0;
        }

        /// <summary>
        /// A file is taken as text when it starts with a byte order mark, or when its first bytes
        /// hold no NUL byte.
        /// </summary>
        private static bool IsText(byte[] p_arrData)
        {
            if ((p_arrData.Length >= 2 && ((p_arrData[0] == 0xFF && p_arrData[1] == 0xFE) || (p_arrData[0] == 0xFE && p_arrData[1] == 0xFF)))
                || (p_arrData.Length >= 3 && p_arrData[0] == 0xEF && p_arrData[1] == 0xBB && p_arrData[2] == 0xBF))
            {
                return true;
            }
            int l_iSample = Math.Min(p_arrData.Length, TEXT_SAMPLE_SIZE);
            return Array.IndexOf(p_arrData, (byte)0, 0, l_iSample) < 0;
        }

        /// <summary>
        /// Shows the image at the given path; false when it cannot be read as an image. The file
        /// is read into memory first, so it is not kept open.
        /// </summary>
        private bool ShowImage(string p_strPath)
        {
            try
            {
                using (MemoryStream l_objStream = new MemoryStream(File.ReadAllBytes(p_strPath)))
                using (Image l_objImage = Image.FromStream(l_objStream))
                {
                    m_picPreview.Image = new Bitmap(l_objImage);
                }
                m_txtPreview.Visible = false;
                m_picPreview.Visible = true;
                return true;
            }
            catch (Exception l_objExc)
            {
                LogError(l_objExc);
                return false;
            }
        }

        private void ShowText(byte[] p_arrData)
        {
            using (StreamReader l_objReader = new StreamReader(new MemoryStream(p_arrData), true))
            {
                ShowPlainText(l_objReader.ReadToEnd().Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
            }
        }

        private void ShowPlainText(string p_strText)
        {
            m_picPreview.Visible = false;
            m_txtPreview.Text = p_strText;
            m_txtPreview.Visible = true;
        }

        /// <summary>
        /// Shows the "no preview available" image (Images\Common.NoPrevAvailImageName beside the
        /// executable), or a line of text when that image is missing.
        /// </summary>
        private void ShowNoPreview()
        {
            string l_strImage = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images"), Common.NoPrevAvailImageName);
            if (!File.Exists(l_strImage) || !ShowImage(l_strImage))
            {
                ShowPlainText("No preview available.");
            }
        }

        private void m_btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private static void LogError(Exception p_objExc)
        {
            Common.LogFile.Error(p_objExc.Message);
            Common.LogFile.Error(p_objExc.StackTrace);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_picPreview.Image != null)
            {
                m_picPreview.Image.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
