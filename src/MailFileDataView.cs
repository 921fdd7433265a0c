using System.Drawing;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The information panel of a mail container file (PST, OST, EDB, MBOX, EML): its icon, name,
    /// type, description, path and size on disk, each under a caption the presenter localises.
    /// </summary>
    public class MailFileDataView : UserControl
    {
        /// <summary>
        /// The file shown.
        /// </summary>
        internal SysFile m_objFile;

        /// <summary>
        /// The reader the file shown belongs to.
        /// </summary>
        internal string m_strReaderID;

        private Label m_lblTitle;
        private PictureBox m_picIcon;
        private Label m_lblView;
        private Label m_lblNameCaption, m_lblName;
        private Label m_lblTypeCaption, m_lblType;
        private Label m_lblDescCaption, m_lblDesc;
        private Label m_lblPathCaption, m_lblPath;
        private Label m_lblSizeCaption, m_lblSize;

        public MailFileDataView()
        {
            TableLayoutPanel l_tblLayout = new TableLayoutPanel();
            l_tblLayout.Dock = DockStyle.Fill;
            l_tblLayout.ColumnCount = 2;
            l_tblLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            l_tblLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            m_lblTitle = NewLabel("File Information");
            m_lblTitle.Font = new Font(Font, FontStyle.Bold);
            m_picIcon = new PictureBox();
            m_picIcon.Size = new Size(48, 48);
            m_picIcon.SizeMode = PictureBoxSizeMode.Zoom;
            l_tblLayout.Controls.Add(m_lblTitle, 0, 0);
            l_tblLayout.Controls.Add(m_picIcon, 1, 0);
            l_tblLayout.RowCount = 1;

            m_lblNameCaption = AddRow(l_tblLayout, "Name :", out m_lblName);
            m_lblTypeCaption = AddRow(l_tblLayout, "Type :", out m_lblType);
            m_lblDescCaption = AddRow(l_tblLayout, "Description :", out m_lblDesc);
            m_lblPathCaption = AddRow(l_tblLayout, "File Path :", out m_lblPath);
            m_lblSizeCaption = AddRow(l_tblLayout, "Size On Disk :", out m_lblSize);

            m_lblView = NewLabel("View Contents");
            l_tblLayout.Controls.Add(m_lblView, 0, l_tblLayout.RowCount++);
            l_tblLayout.SetColumnSpan(m_lblView, 2);

            BackColor = Color.White;
            Controls.Add(l_tblLayout);
        }

        public string NameText { set { m_lblName.Text = value; } }
        public string TypeText { set { m_lblType.Text = value; } }
        public string FileDescText { set { m_lblDesc.Text = value; } }
        public string FilePathText { set { m_lblPath.Text = value; } }
        public string SizeOnDiskText { set { m_lblSize.Text = value; } }
        public Image IconImage { set { m_picIcon.Image = value; } }

        public string LabelFileInfo { set { m_lblTitle.Text = value; } }
        public string LabelFileName { set { m_lblNameCaption.Text = value; } }
        public string LabelFileType { set { m_lblTypeCaption.Text = value; } }
        public string LabelFileDesc { set { m_lblDescCaption.Text = value; } }
        public string LabelFilePath { set { m_lblPathCaption.Text = value; } }
        public string LabelSizeOnDisk { set { m_lblSizeCaption.Text = value; } }
        public string LabelView { set { m_lblView.Text = value; } }

        private static Label NewLabel(string p_strText)
        {
            Label l_lblNew = new Label();
            l_lblNew.AutoSize = true;
            l_lblNew.Margin = new Padding(4);
            l_lblNew.Text = p_strText;
            return l_lblNew;
        }

        /// <summary>
        /// Adds a caption and its value on a new row; returns the caption, gives the value.
        /// </summary>
        private static Label AddRow(TableLayoutPanel p_tblLayout, string p_strCaption, out Label p_lblValue)
        {
            Label l_lblCaption = NewLabel(p_strCaption);
            p_lblValue = NewLabel(string.Empty);
            int l_iRow = p_tblLayout.RowCount++;
            p_tblLayout.Controls.Add(l_lblCaption, 0, l_iRow);
            p_tblLayout.Controls.Add(p_lblValue, 1, l_iRow);
            return l_lblCaption;
        }
    }
}
