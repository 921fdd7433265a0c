using System.Windows.Forms;

namespace SysFramework.Widgets.SysMessagingPreviewList
{
    /// <summary>
    /// The preview list's split container (the list above, the preview below): a split container
    /// that paints double-buffered, so its panels do not flicker.
    /// </summary>
    public class NonFlickerSplitContainer : SplitContainer
    {
        /// <summary>
        /// Creates the split container with double-buffered painting.
        /// </summary>
        public NonFlickerSplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = true;
        }
    }
}
