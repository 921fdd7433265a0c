using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysDataGridView
{
    /// <summary>
    /// The toolkit's grid. It runs in virtual mode over a DataTable, the cache source: the grid
    /// holds no values of its own, every cell reads its row and column of the table when it is
    /// shown, and a click on a check box cell flips the value in the table. The table may be
    /// filled on any thread; <see cref="UpdateSysGridView"/>, called on the grid's thread, then
    /// shows its rows.
    /// </summary>
    public class SysDataGridView : DataGridView
    {
        /// <summary>
        /// The table whose rows the grid shows.
        /// </summary>
        public DataTable m_dtCacheSource;

        /// <summary>
        /// Bitmaps of the icons shown in image columns, made once per icon.
        /// </summary>
        private Dictionary<Icon, Bitmap> m_dictIconBitmaps = new Dictionary<Icon, Bitmap>();

        /// <summary>
        /// Creates an empty grid in virtual mode.
        /// </summary>
        public SysDataGridView()
        {
            VirtualMode = true;
            AllowUserToAddRows = false;
            DoubleBuffered = true;
        }

        /// <summary>
        /// Makes the table the grid's source. A column of the table that no grid column shows
        /// (by DataPropertyName, or by Name when that is empty) gets a read-only text column of
        /// its name at the end.
        /// </summary>
        /// <param name="p_dtSource">The table to show</param>
        public void SetVirtualDataSource(DataTable p_dtSource)
        {
            m_dtCacheSource = p_dtSource;
            foreach (DataColumn l_objDataColumn in p_dtSource.Columns)
            {
                if (FindGridColumn(l_objDataColumn.ColumnName) == null)
                {
                    DataGridViewTextBoxColumn l_objColumn = new DataGridViewTextBoxColumn();
                    l_objColumn.Name = l_objDataColumn.ColumnName;
                    l_objColumn.DataPropertyName = l_objDataColumn.ColumnName;
                    l_objColumn.HeaderText = l_objDataColumn.ColumnName;
                    l_objColumn.ValueType = l_objDataColumn.DataType;
                    l_objColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                    l_objColumn.ReadOnly = true;
                    Columns.Add(l_objColumn);
                }
            }
            UpdateSysGridView();
        }

        /// <summary>
        /// Shows the current rows of the cache source: the grid gets one row per table row and
        /// repaints from the table.
        /// </summary>
        public void UpdateSysGridView()
        {
            int l_iCount = (m_dtCacheSource == null) ? 0 : m_dtCacheSource.Rows.Count;
            if (RowCount != l_iCount)
            {
                RowCount = l_iCount;
            }
            Invalidate();
        }

        /// <summary>
        /// The table row behind a grid row, or null when the table has no such row.
        /// </summary>
        protected DataRow GetCacheRow(int p_iRowIndex)
        {
            if (m_dtCacheSource == null || p_iRowIndex < 0 || p_iRowIndex >= m_dtCacheSource.Rows.Count)
            {
                return null;
            }
            return m_dtCacheSource.Rows[p_iRowIndex];
        }

        /// <summary>
        /// The name of the table column behind a grid column, or null when the table has none.
        /// </summary>
        protected string GetCacheColumnName(int p_iColumnIndex)
        {
            if (m_dtCacheSource == null || p_iColumnIndex < 0 || p_iColumnIndex >= Columns.Count)
            {
                return null;
            }
            DataGridViewColumn l_objColumn = Columns[p_iColumnIndex];
            string l_strName = string.IsNullOrEmpty(l_objColumn.DataPropertyName) ? l_objColumn.Name : l_objColumn.DataPropertyName;
            return m_dtCacheSource.Columns.Contains(l_strName) ? l_strName : null;
        }

        /// <summary>
        /// A cell asks for its value: it is the value in the cache source (null for DBNull).
        /// </summary>
        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            DataRow l_objRow = GetCacheRow(e.RowIndex);
            string l_strColumn = GetCacheColumnName(e.ColumnIndex);
            if (l_objRow != null && l_strColumn != null)
            {
                object l_objValue = l_objRow[l_strColumn];
                e.Value = (l_objValue == DBNull.Value) ? null : l_objValue;
            }
            base.OnCellValueNeeded(e);
        }

        /// <summary>
        /// A click on a check box cell that the grid does not edit itself (a read-only grid) flips
        /// the value in the cache source before the CellClick handlers run, so they read the new
        /// state.
        /// </summary>
        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            DataRow l_objRow = GetCacheRow(e.RowIndex);
            string l_strColumn = GetCacheColumnName(e.ColumnIndex);
            if (l_objRow != null && l_strColumn != null && Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn
                && this[e.ColumnIndex, e.RowIndex].ReadOnly && m_dtCacheSource.Columns[l_strColumn].DataType == typeof(bool))
            {
                object l_objValue = l_objRow[l_strColumn];
                l_objRow[l_strColumn] = !(l_objValue is bool && (bool)l_objValue);
                InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
            base.OnCellClick(e);
        }

        /// <summary>
        /// An icon in an image column is shown as its bitmap, which every image cell can paint.
        /// </summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            Icon l_objIcon = e.Value as Icon;
            if (l_objIcon != null && e.ColumnIndex >= 0 && Columns[e.ColumnIndex] is DataGridViewImageColumn)
            {
                Bitmap l_objBitmap;
                if (!m_dictIconBitmaps.TryGetValue(l_objIcon, out l_objBitmap))
                {
                    l_objBitmap = l_objIcon.ToBitmap();
                    m_dictIconBitmaps.Add(l_objIcon, l_objBitmap);
                }
                e.Value = l_objBitmap;
                e.FormattingApplied = true;
            }
            base.OnCellFormatting(e);
        }

        /// <summary>
        /// The grid column that shows a table column, or null.
        /// </summary>
        private DataGridViewColumn FindGridColumn(string p_strDataColumn)
        {
            foreach (DataGridViewColumn l_objColumn in Columns)
            {
                string l_strName = string.IsNullOrEmpty(l_objColumn.DataPropertyName) ? l_objColumn.Name : l_objColumn.DataPropertyName;
                if (l_strName == p_strDataColumn)
                {
                    return l_objColumn;
                }
            }
            return null;
        }
    }
}
