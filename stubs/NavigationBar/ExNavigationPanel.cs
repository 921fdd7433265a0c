// Stand-in for the CG navigation bar control library (CG.Controls.NavigationBar): one panel of the
// navigation bar. It hosts child controls (the designer puts a tree into each); its Text is the caption
// that the bar draws on the panel's header button and above the panel.
using System.Drawing;
using System.Windows.Forms;

namespace CG.Controls.NavigationBar
{
    /// <summary>
    /// A panel of an <see cref="ExNavigationBar"/>: a container whose Text is its caption.
    /// </summary>
    public class ExNavigationPanel : Panel
    {
        /// <summary>
        /// Creates an empty panel with a white background.
        /// </summary>
        public ExNavigationPanel()
        {
            this.BackColor = Color.White;
        }
    }
}
