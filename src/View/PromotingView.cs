using System.Drawing;
using System.Windows.Forms;

namespace TORTEZA.FileSystemUIComponent.View
{
    /// <summary>
    /// The side window shown beside the main window (setting IsPromotingViewShown): it tells what
    /// the full version of the product adds. The main window places and sizes it.
    /// </summary>
    public class PromotingView : Form
    {
        public PromotingView()
        {
            Text = Common.AppSettings.Product;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.White;

            Label l_lblText = new Label();
            l_lblText.Dock = DockStyle.Fill;
            l_lblText.Padding = new Padding(8);
            l_lblText.TextAlign = ContentAlignment.TopCenter;
            l_lblText.Text = "Upgrade to the full version of " + Common.AppSettings.Company + " " + Common.AppSettings.Product
                + " to extract the files and folders you find.";
            Controls.Add(l_lblText);

            Classes.ApplicationFontSettings.Instance().ChangeFont(this);
        }
    }
}
