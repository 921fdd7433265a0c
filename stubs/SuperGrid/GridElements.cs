// Stand-in for the DevComponents DotNetBar SuperGrid control library (DevComponents.DotNetBar.SuperGrid):
// the grid control, its primary panel, rows, cells and columns, with only the members the program calls.
// Only dead code of the program uses them, so they hold values and do nothing more.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    /// <summary>
    /// The grid control; its rows and columns live in <see cref="PrimaryGrid"/>.
    /// </summary>
    public class SuperGridControl : Control
    {
        private readonly GridPanel m_PrimaryGrid = new GridPanel();

        /// <summary>
        /// The top-level panel of the grid.
        /// </summary>
        public GridPanel PrimaryGrid
        {
            get { return m_PrimaryGrid; }
        }
    }

    /// <summary>
    /// A panel of the grid: its columns and rows.
    /// </summary>
    public class GridPanel
    {
        private readonly GridColumnCollection m_Columns = new GridColumnCollection();
        private readonly List<GridRow> m_Rows = new List<GridRow>();

        /// <summary>
        /// The columns of the panel.
        /// </summary>
        public GridColumnCollection Columns
        {
            get { return m_Columns; }
        }

        /// <summary>
        /// Index of the first row on screen (0, or -1 when the panel has no rows).
        /// </summary>
        public int FirstOnScreenRowIndex
        {
            get { return m_Rows.Count > 0 ? 0 : -1; }
        }

        /// <summary>
        /// Index of the last row on screen (the panel is not scrolled, so the last row).
        /// </summary>
        public int LastOnScreenRowIndex
        {
            get { return m_Rows.Count - 1; }
        }

        /// <summary>
        /// The row at the given index.
        /// </summary>
        public object GetRowFromIndex(int p_iIndex)
        {
            return m_Rows[p_iIndex];
        }
    }

    /// <summary>
    /// The columns of a panel.
    /// </summary>
    public class GridColumnCollection : List<GridColumn>
    {
    }

    /// <summary>
    /// A row of the grid: its cells by column name or position, and its check mark.
    /// </summary>
    public class GridRow
    {
        private readonly GridCellCollection m_Cells = new GridCellCollection();

        /// <summary>
        /// Whether the row is checked.
        /// </summary>
        public bool Checked { get; set; }

        /// <summary>
        /// The cells of the row.
        /// </summary>
        public GridCellCollection Cells
        {
            get { return m_Cells; }
        }

        /// <summary>
        /// The cell of the named column.
        /// </summary>
        public GridCell this[string p_strColumnName]
        {
            get { return m_Cells[p_strColumnName]; }
        }
    }

    /// <summary>
    /// The cells of a row, reached by column name (a cell is made on first use) or by position.
    /// </summary>
    public class GridCellCollection
    {
        private readonly List<GridCell> m_lstCells = new List<GridCell>();
        private readonly Dictionary<string, GridCell> m_dicCells = new Dictionary<string, GridCell>();

        /// <summary>
        /// The cell of the named column.
        /// </summary>
        public GridCell this[string p_strColumnName]
        {
            get
            {
                GridCell l_Cell;
                if (!m_dicCells.TryGetValue(p_strColumnName, out l_Cell))
                {
                    l_Cell = new GridCell();
                    m_dicCells.Add(p_strColumnName, l_Cell);
                    m_lstCells.Add(l_Cell);
                }
                return l_Cell;
            }
        }

        /// <summary>
        /// The cell at the given position.
        /// </summary>
        public GridCell this[int p_iIndex]
        {
            get { return m_lstCells[p_iIndex]; }
        }
    }

    /// <summary>
    /// A cell of a row.
    /// </summary>
    public class GridCell
    {
        /// <summary>
        /// The value of the cell.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// A column of the grid: its settings as the program sets them.
    /// </summary>
    public class GridColumn
    {
        private readonly ColumnHeaderVisualStyles m_HeaderStyles = new ColumnHeaderVisualStyles();
        private readonly CellVisualStyles m_CellStyles = new CellVisualStyles();

        /// <summary>
        /// The name of the column.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The caption of the column header.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// The type of the values of the column.
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// Whether the column is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Whether the cells of the column can be edited.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The width of the column in pixels.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// How the column sizes itself.
        /// </summary>
        public ColumnAutoSizeMode AutoSizeMode { get; set; }

        /// <summary>
        /// How the column filter is edited.
        /// </summary>
        public FilterEditType FilterEditType { get; set; }

        /// <summary>
        /// How the user may resize the column.
        /// </summary>
        public ColumnResizeMode ResizeMode { get; set; }

        /// <summary>
        /// The type of the control that edits the cells of the column.
        /// </summary>
        public Type EditorType { get; set; }

        /// <summary>
        /// The arguments given to the constructor of <see cref="EditorType"/>.
        /// </summary>
        public object[] EditorParams { get; set; }

        /// <summary>
        /// The styles of the column header.
        /// </summary>
        public ColumnHeaderVisualStyles HeaderStyles
        {
            get { return m_HeaderStyles; }
        }

        /// <summary>
        /// The styles of the cells of the column.
        /// </summary>
        public CellVisualStyles CellStyles
        {
            get { return m_CellStyles; }
        }
    }

    /// <summary>
    /// The control that shows and edits an image cell.
    /// </summary>
    public class GridImageEditControl
    {
        /// <summary>
        /// The images the cell values index into.
        /// </summary>
        public ImageList ImageList { get; set; }

        /// <summary>
        /// How the image is sized in the cell.
        /// </summary>
        public ImageSizeMode ImageSizeMode { get; set; }
    }

    /// <summary>
    /// How an image is sized in its cell.
    /// </summary>
    public enum ImageSizeMode
    {
        CenterAlways
    }

    /// <summary>
    /// How a column sizes itself.
    /// </summary>
    public enum ColumnAutoSizeMode
    {
        Fill
    }

    /// <summary>
    /// How a column filter is edited.
    /// </summary>
    public enum FilterEditType
    {
        List
    }

    /// <summary>
    /// How the user may resize a column.
    /// </summary>
    public enum ColumnResizeMode
    {
        None
    }
}
