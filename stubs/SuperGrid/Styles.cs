// Stand-in for the DevComponents DotNetBar SuperGrid styles (DevComponents.DotNetBar.SuperGrid.Style):
// only the members the program sets; they hold values.
using System.Drawing;

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    /// <summary>
    /// Where content sits in a cell or header.
    /// </summary>
    public enum Alignment
    {
        MiddleLeft
    }

    /// <summary>
    /// The styles of a column header.
    /// </summary>
    public class ColumnHeaderVisualStyles
    {
        private readonly ColumnHeaderVisualStyle m_Default = new ColumnHeaderVisualStyle();

        /// <summary>
        /// The style of the header in its normal state.
        /// </summary>
        public ColumnHeaderVisualStyle Default
        {
            get { return m_Default; }
        }
    }

    /// <summary>
    /// A style of a column header.
    /// </summary>
    public class ColumnHeaderVisualStyle
    {
        /// <summary>
        /// The image of the header.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// Where the image sits in the header.
        /// </summary>
        public Alignment ImageAlignment { get; set; }
    }

    /// <summary>
    /// The styles of the cells of a column.
    /// </summary>
    public class CellVisualStyles
    {
        private readonly CellVisualStyle m_Default = new CellVisualStyle();

        /// <summary>
        /// The style of the cells in their normal state.
        /// </summary>
        public CellVisualStyle Default
        {
            get { return m_Default; }
        }
    }

    /// <summary>
    /// A style of the cells of a column.
    /// </summary>
    public class CellVisualStyle
    {
        /// <summary>
        /// Where the content sits in the cell.
        /// </summary>
        public Alignment Alignment { get; set; }
    }
}
