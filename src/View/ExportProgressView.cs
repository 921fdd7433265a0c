using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORTEZA.FileSystemUIComponent.View
{
    /// <summary>
    /// The dialog shown while files are extracted: the file being written, the destination, the
    /// percent done of that file, and a Stop button that asks the owner to stop the export.
    /// </summary>
    public class ExportProgressView : Form
    {
        /// <summary>
        /// Raised when the user clicks Stop; the dialog closes itself right after.
        /// </summary>
        public delegate void ExportStopBtnClicked();
        public event ExportStopBtnClicked eExportStopBtnClicked;

        private Label m_lblFileName;
        private Label m_lblDestPath;
        private Label m_lblProgress;
        private ProgressBar m_prgExport;
        private Button m_btnStop;

        public ExportProgressView()
        {
            Text = Common.AppSettings.Company + " " + Common.AppSettings.Product;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 150);

            m_lblFileName = AddLabel("File :", 12);
            m_lblDestPath = AddLabel("Destination :", 36);
            m_lblProgress = AddLabel("Progress :", 60);

            m_prgExport = new ProgressBar();
            m_prgExport.SetBounds(12, 84, 436, 18);
            Controls.Add(m_prgExport);

            m_btnStop = new Button();
            m_btnStop.Text = "Stop";
            m_btnStop.SetBounds(373, 112, 75, 26);
            m_btnStop.Click += new EventHandler(m_btnStop_Click);
            Controls.Add(m_btnStop);

            Classes.ApplicationFontSettings.Instance().ChangeFont(this);
        }

        /// <summary>
        /// Name of the file being extracted.
        /// </summary>
        public string FileNameVal
        {
            set { m_lblFileName.Text = "File : " + value; }
        }

        /// <summary>
        /// Folder the files are extracted to.
        /// </summary>
        public string DestPathVal
        {
            set { m_lblDestPath.Text = "Destination : " + value; }
        }

        /// <summary>
        /// Percent done of the current file, as text such as "42%".
        /// </summary>
        public string ProgressVal
        {
            set
            {
                int l_iPercent;
                m_lblProgress.Text = "Progress : " + value;
                if (int.TryParse(value.TrimEnd('%'), out l_iPercent))
                {
                    m_prgExport.Value = Math.Max(0, Math.Min(100, l_iPercent));
                }
            }
        }

        private Label AddLabel(string p_strText, int p_iTop)
        {
            Label l_lblNew = new Label();
            l_lblNew.AutoSize = false;
            l_lblNew.AutoEllipsis = true;
            l_lblNew.SetBounds(12, p_iTop, 436, 20);
            l_lblNew.Text = p_strText;
            Controls.Add(l_lblNew);
            return l_lblNew;
        }

        private void m_btnStop_Click(object sender, EventArgs e)
        {
            m_btnStop.Enabled = false;
            if (eExportStopBtnClicked != null)
            {
                eExportStopBtnClicked();
            }
            Close();
        }
    }
}
