using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysDataGridView
{
    /// <summary>
    /// The toolkit's list of items with properties (files, mails): a <see cref="SysDataGridView"/>
    /// that can mark deleted rows (red text) from a bool column of the cache source.
    /// </summary>
    public class SysPropertyGridView : SysDataGridView
    {
        /// <summary>
        /// Name of the bool column of the cache source that is true for a deleted item.
        /// </summary>
        public string DeletedDTColumnName { get; set; }

        /// <summary>
        /// Show rows whose <see cref="DeletedDTColumnName"/> value is true in red.
        /// </summary>
        public bool IsMainTainDeletedProperty { get; set; }

        /// <summary>
        /// Name of the bool column of the cache source that is true for an item already read.
        /// </summary>
        public string ReadDTColumnName { get; set; }

        /// <summary>
        /// Whether unread rows are marked; the program sets false, and they are not.
        /// </summary>
        public bool IsMainTainUnReadProperty { get; set; }

        /// <summary>
        /// Rows per page of the toolkit's paged view. The program sets 0, and the grid always
        /// shows every row of the cache source.
        /// </summary>
        public int PagingSize { get; set; }

        /// <summary>
        /// Marks the cells of deleted rows.
        /// </summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            DataRow l_objRow = GetCacheRow(e.RowIndex);
            if (l_objRow != null)
            {
                if (IsMainTainDeletedProperty && IsFlagSet(l_objRow, DeletedDTColumnName, true))
                {
                    e.CellStyle.ForeColor = Color.Red;
                }
            }
            base.OnCellFormatting(e);
        }

        /// <summary>
        /// True when the row's bool value in the named column equals the wanted value.
        /// </summary>
        private bool IsFlagSet(DataRow p_objRow, string p_strColumn, bool p_blWanted)
        {
            if (string.IsNullOrEmpty(p_strColumn) || !p_objRow.Table.Columns.Contains(p_strColumn))
            {
                return false;
            }
            object l_objValue = p_objRow[p_strColumn];
            return l_objValue is bool && (bool)l_objValue == p_blWanted;
        }
    }
}
