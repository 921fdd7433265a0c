using System.Windows.Forms;

namespace SysFramework.Widgets
{
    /// <summary>
    /// A split container that paints double-buffered, so its panels do not flicker while they are
    /// resized or refilled.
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
