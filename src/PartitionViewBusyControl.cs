using System.Drawing;
using System.Windows.Forms;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// The busy view the main window shows in its body while the partitions are being read (or a
    /// scan is being cancelled): a "loading" text over a running progress bar.
    /// </summary>
    public class PartitionViewBusyControl : UserControl
    {
        private Label m_lblLoading;
        private ProgressBar m_prgBusy;

        public PartitionViewBusyControl()
        {
            m_lblLoading = new Label();
            m_lblLoading.Text = "Loading, please wait...";
            m_lblLoading.AutoSize = false;
            m_lblLoading.Size = new Size(300, 24);
            m_lblLoading.TextAlign = ContentAlignment.MiddleCenter;

            m_prgBusy = new ProgressBar();
            m_prgBusy.Style = ProgressBarStyle.Marquee;
            m_prgBusy.MarqueeAnimationSpeed = 30;
            m_prgBusy.Size = new Size(300, 18);

            BackColor = Color.White;
            Controls.Add(m_lblLoading);
            Controls.Add(m_prgBusy);
            Classes.ApplicationFontSettings.Instance().ChangeFont(this);
        }

        /// <summary>
        /// Keeps the text and the bar in the middle of the view.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs p_objArgs)
        {
            base.OnLayout(p_objArgs);
            int l_iLeft = (ClientSize.Width - m_lblLoading.Width) / 2;
            int l_iTop = (ClientSize.Height - m_lblLoading.Height - m_prgBusy.Height) / 2;
            m_lblLoading.Location = new Point(l_iLeft, l_iTop);
            m_prgBusy.Location = new Point(l_iLeft, l_iTop + m_lblLoading.Height);
        }
    }
}
