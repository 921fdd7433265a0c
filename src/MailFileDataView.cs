using System.Drawing;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The information panel of a mail container file (PST, OST, EDB, MBOX, EML): the texts, captions
    /// and icon that the presenter sets. Nothing in the program creates one.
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

        public string NameText { get; set; }
        public string TypeText { get; set; }
        public string FileDescText { get; set; }
        public string FilePathText { get; set; }
        public string SizeOnDiskText { get; set; }
        public Image IconImage { get; set; }

        public string LabelFileInfo { get; set; }
        public string LabelFileName { get; set; }
        public string LabelFileType { get; set; }
        public string LabelFileDesc { get; set; }
        public string LabelFilePath { get; set; }
        public string LabelSizeOnDisk { get; set; }
        public string LabelView { get; set; }
    }
}
