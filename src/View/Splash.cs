using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORTEZA.FileSystemUIComponent.View
{
    /// <summary>
    /// The start screen shown before the main window (setting IsViewerVHDXSplashShown): the
    /// product's name in a borderless window that closes by itself after a short while.
    /// </summary>
    public class Splash : Form
    {
        /// <summary>
        /// How long the splash stays on screen, in milliseconds.
        /// </summary>
        private const int SPLASH_DURATION = 2000;

        private Timer m_tmrClose;

        public Splash()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(420, 220);
            BackColor = Color.SteelBlue;
            Text = Common.AppSettings.Company + " " + Common.AppSettings.Product;

            Label l_lblTitle = new Label();
            l_lblTitle.Dock = DockStyle.Fill;
            l_lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            l_lblTitle.ForeColor = Color.White;
            l_lblTitle.Font = new Font(FontFamily.GenericSansSerif, 16F, FontStyle.Bold);
            l_lblTitle.Text = Common.AppSettings.Company + " " + Common.AppSettings.Product + Environment.NewLine + Common.AppSettings.VersionSequence;
            Controls.Add(l_lblTitle);

            m_tmrClose = new Timer();
            m_tmrClose.Interval = SPLASH_DURATION;
            m_tmrClose.Tick += new EventHandler(m_tmrClose_Tick);
        }

        protected override void OnShown(EventArgs p_objArgs)
        {
            base.OnShown(p_objArgs);
            m_tmrClose.Start();
        }

        private void m_tmrClose_Tick(object sender, EventArgs e)
        {
            m_tmrClose.Stop();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_tmrClose.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
