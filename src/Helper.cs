/*
 * Supplies the helpers behind a file-browsing UI: grid and tree setup, reading the current
 * selection, previewing files and listing drives. Grids come in two layouts. The DataGridView
 * layout is built from column setup methods, a DataTable filled by AddRow, and DataBindingComplete
 * tweaks. The SuperGrid layout returns a map from column name to position, and the selection
 * readers depend on those positions. Previews go through the eExtractFile event: a method empties
 * TempFolder, has the subscriber extract the row's file to disk, checks it (size limit, mail
 * header) and shows it in a modal Preview dialog. Most methods catch their own exceptions, log the
 * message and stack trace, and return an empty or default result instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;

using SysFramework.Tools;
using SysFramework.Tools.SysDataGridView;
using SysFramework.Tools.SysTreeView;
using SysFramework.Tools.SysGridView2;


using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemUIComponent.IconHelper;
using TORTEZA.FileSystemUIComponent.Classes;
using TORTEZA.MessagingHelper;

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// State lives in m_ObjManager, the last Preview dialog and the eExtractFile subscribers. A
    /// handler must be attached to eExtractFile before the mbox and preview methods run, because
    /// they call it to get the file onto disk and some of them call it without checking for null.
    /// </summary>
    class Helper
    {
        /**************************************************************************
        * The following enums are defined
        **************************************************************************/

        #region Enums

        private enum DateTimeConvention : int
        {
            /// <summary>
            /// Default formats with DateTime.ToString and the current culture. The other value
            /// selects the month-name text built by hand in ConvertDateTimeFormat.
            /// </summary>
            Default = 0,
            DateTimeNotationInTheUnitedStates = 1
        }
        private enum MonthsEnum
        {
            /// <summary>
            /// The values match DateTime.Month (1 to 12), so GetMonthString can compare an int
            /// month against these members after a cast.
            /// </summary>
            January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12
        }

        /*******************************************************************************
         * The following enum(s) defined for Column Type 
         ******************************************************************************/

        internal enum ColumnType
        {
            /// <summary>
            /// Selects the branch of addColumnsToGrid that builds a SuperGrid column; each branch
            /// sets its own DataType, width rule and alignment.
            /// </summary>
            String,
            Image,
            CheckBox,
            DateTime,
            Double,
            /// <summary>
            /// Progressbar and LinkLabel have no case in addColumnsToGrid, so passing either one
            /// adds no column to the grid.
            /// </summary>
            Progressbar,
            LinkLabel
        }

        #endregion Enums

        /*******************************************************************************
         * Nested Classes
         ******************************************************************************/

        #region Nested Classes

        private sealed class MonthsClass
        {
        }

        /// <summary>
        /// SuperGrid image editor. The grid builds it from the EditorParams set in
        /// addColumnsToGrid's Image case, and those two values line up with this constructor's
        /// image list and size mode.
        /// </summary>
        private class MyGridImageEditControl : GridImageEditControl
        {
            public MyGridImageEditControl(ImageList imageList, ImageSizeMode sizeMode)
            {
                ImageList = imageList;
                ImageSizeMode = sizeMode;
            }
        }

        #endregion Nested Classes

        /*******************************************************************************
         * Definitions
         ******************************************************************************/

        #region Definitions


        /*******************************************************************************
         * Class Variables
         ******************************************************************************/

        #region Class Variables

        private Icon DeletedFileIcon;
        /// <summary>
        /// Holds the Preview dialog opened most recently by ShowFilePreview or PreviewSelRows; each
        /// new preview replaces it with a fresh instance.
        /// </summary>
        private Preview objPreview;
        /// <summary>
        /// Created in the constructor, so it is non-null for the whole life of every Helper.
        /// </summary>
        public Classes.DataBaseManager m_ObjManager;

        #endregion Class Variables
        /*******************************************************************************
         * Events
         ******************************************************************************/

        #region Events

        internal event extractFileHandler eExtractFile;

        #endregion Events

        /*******************************************************************************
         * Delegates
         ******************************************************************************/

        #region Delegates

        internal delegate void extractFileHandler(Common.ExtractFileParams p_objExtractParams, out string p_ExtractedFilePath);
        internal delegate void ShowPreview(string p_strpath, SysFile p_sysFile);

        #endregion Delegates

        #endregion Definitions



        /*******************************************************************************
         * Constructors
         ******************************************************************************/

        #region Constructors

        [DllImport("kernel32.dll")]
        public static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);

        /// <summary>
        /// Construction only creates the DataBaseManager. eExtractFile has no subscribers until the
        /// owner attaches one, so the preview methods cannot extract before that.
        /// </summary>
        public Helper()
        {
            m_ObjManager = new TORTEZA.FileSystemUIComponent.Classes.DataBaseManager();
        }

        #endregion Constructors

        /*******************************************************************************
         * Services
         ******************************************************************************/

        #region Services
        #region Services - Visible - DataGridView

        /// <summary>
        /// Add Column Header CheckBox to the specified DataGrid
        /// </summary>
        /// <param name="ckBox"></param>
        /// <param name="p_DataGridView"></param>
        internal void addCheckBox(ref System.Windows.Forms.CheckBox ckBox, ref SysDataGridView p_DataGridView)
        {
            try
            {
               // Column 0 with row -1 asks for the header cell of the first column, and true clips
               // the rectangle to its visible part. The checkbox is then parented to the grid so
               // it is drawn over that header.
               Rectangle oRectangle = p_DataGridView.GetCellDisplayRectangle(0, -1, true);

                //set checkbox properties

                ckBox.Size = new Size(18, 18);
                ckBox.BackColor = Color.Transparent;
                ckBox.Location = oRectangle.Location;
                // The final location is the header cell's top-left corner moved 8 pixels right and
                // 2 down. For example, a header rectangle at (40, 0) puts the 18x18 box at (48,
                // 2).
                ckBox.Location = new Point(oRectangle.Location.X+8,oRectangle.Location.Y+2);

                //add checkbox to datagridview
                p_DataGridView.Controls.Add(ckBox);
            }
            catch (Exception oExp)
            {
                // A failure while sizing or placing the box is only logged; the checkbox may then
                // be set up but never added to the grid.
                LogError(oExp);
            }
        }

        /// <summary>
        /// Add Column Header CheckBox to the specified DataGrid
        /// </summary>
        /// <param name="ckBox"></param>
        /// <param name="p_DataGridView"></param>
        internal void addCheckBox(ref System.Windows.Forms.CheckBox ckBox, ref SysPropertyGridView p_DataGridView)
        {
            // Same placement as the SysDataGridView overload, applied to a SysPropertyGridView. If
            // the offsets or size change, keep both overloads in step.
            try
            {
                //calculate row header cell
               Rectangle oRectangle = p_DataGridView.GetCellDisplayRectangle(0, -1, true);

                //set checkbox properties
                
                ckBox.Size = new Size(18, 18);
                ckBox.BackColor = Color.Transparent;
                ckBox.Location = oRectangle.Location;
                ckBox.Location = new Point(oRectangle.Location.X + 8, oRectangle.Location.Y + 2);

                //add checkbox to datagridview
                p_DataGridView.Controls.Add(ckBox);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }

        }

        /// <summary>
        /// Writes the message and then the stack trace as two separate error entries. A null
        /// exception is ignored, so callers can pass whatever they caught.
        /// </summary>
        private void LogError(Exception p_objExc)
        {
            if (p_objExc != null)
            {
                Common.LogFile.Error(p_objExc.Message);
                Common.LogFile.Error(p_objExc.StackTrace);
            }

        }

        /// <summary>
        /// Checks whether the given path resolves to a location inside the given folder
        /// </summary>
        /// <param name="p_strPath"></param>
        /// <param name="p_strFolder"></param>
        /// <returns></returns>
        private bool IsPathUnderFolder(string p_strPath, string p_strFolder)
        {
            try
            {
                // The folder is made absolute and given exactly one trailing separator, so the
                // prefix test matches whole folder names. With folder C:\T\ab, the path
                // C:\T\abc\x.txt does not start with C:\T\ab\ and is rejected, while C:\T\ab\x.txt
                // passes.
                string strFolder = Path.GetFullPath(p_strFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // GetFullPath also resolves . and .. segments. A path such as C:\T\ab\..\z.txt is
                // therefore checked as C:\T\z.txt and fails the test.
                string strPath = Path.GetFullPath(p_strPath);
                return strPath.StartsWith(strFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception oExp)
            {
                // A path or folder that GetFullPath cannot resolve, for example one with invalid
                // characters, counts as outside the folder.
                LogError(oExp);
                return false;
            }
        }
       
        /// <summary>
        /// Replace Invalid path chars before using the string as file/dir name
        /// </summary>
        /// <param name="p_inputStr"></param>
        /// <returns></returns>
        internal string removeInvalidPathChars(string p_inputStr)
        {
            try
            {
                // Each character that Path.GetInvalidPathChars reports is replaced by an
                // underscore, so a|b becomes a_b. Separators and colons are valid path characters
                // and are kept; callers that need a single name segment should pass only the file
                // name, as PreviewSelRows does with Path.GetFileName.
                char[] InvalidPathChars = Path.GetInvalidPathChars();
                foreach (char chr in InvalidPathChars)
                {
                    p_inputStr=p_inputStr.Replace(chr, '_');
                }
            }
            catch (Exception oExp)
            {
                // On failure, such as a null input, the error is logged and the input is returned
                // as far as it had been replaced.
                LogError(oExp);
            }
            return p_inputStr;
        }

        /// <summary>
        /// This method creates and add column's to the specified grid control.
        /// </summary>
        /// <param name="p_dataGrid"></param>
        internal void AddColsToDataGrid(ref SysPropertyGridView p_dataGrid)
        {
            try
            {
                // The unnamed selection column exists only outside VHDX viewer mode.
                // initFilesTable and AddRow use the same test, which keeps the grid's bound
                // columns and the table's columns aligned.
                if (!Common.AppSettings.IsViewerVHDX)
                {
                    addCheckBoxColumn(p_dataGrid, " ",true);
                }
                
                addImageColumn(p_dataGrid, "Type",true);
                // IsDeleted is added hidden. addCheckBoxColumn also records it as the grid's
                // ReadDTColumnName.
                addCheckBoxColumn(p_dataGrid, "IsDeleted", false);
                // Column names double as DataPropertyName, so they must match the column names
                // made in initFilesTable exactly, including spaces and the (KB) suffix. Otherwise
                // the column binds to nothing.
                addTextBoxColumn(p_dataGrid, "Name",true);
                addTextBoxColumn(p_dataGrid, "Created Date",true);
                addTextBoxColumn(p_dataGrid, "Modified Date",true);
                addTextBoxColumn(p_dataGrid, "Last Accessed Date",true);
                addTextBoxColumn(p_dataGrid, "Size (KB)",true);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }

        }

        /// <summary>
        /// This method adds a CheckBox column to the specified grid control
        /// </summary>
        /// <param name="p_dataGrid"></param>
        internal void addCheckBoxColumn(SysPropertyGridView p_dataGrid, string ColumnName, bool p_bVisible)
        {
            try
            {
                // The column is bool-typed to match the bool columns of the DataTable. It has a
                // fixed width of 25 and cannot be resized or sorted by clicking the header.
                DataGridViewCheckBoxColumn chcell = new DataGridViewCheckBoxColumn();
               
                chcell.ValueType = typeof(bool);
                chcell.Name = ColumnName;
                chcell.Visible = p_bVisible;
                chcell.Width = 25;
                chcell.DataPropertyName = ColumnName;
                chcell.HeaderText = ColumnName;
                chcell.Name = ColumnName;
                chcell.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                chcell.Resizable = System.Windows.Forms.DataGridViewTriState.False;
                chcell.SortMode = DataGridViewColumnSortMode.NotSortable;
             
                p_dataGrid.Columns.Add(chcell);

                // Only a column named IsDeleted is registered as ReadDTColumnName; any other name
                // leaves that grid setting as it was.
                if (!string.IsNullOrEmpty(ColumnName) && ColumnName.Equals("IsDeleted"))
                {
                    p_dataGrid.ReadDTColumnName = ColumnName;
                }

            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This method adds a TextBox column to the specified grid control
        /// </summary>
        /// <param name="p_dataGrid"></param>
        internal void addTextBoxColumn(SysPropertyGridView p_dataGrid, string ColumnName,bool visible)
        {
            try
            {
                // Text columns are read-only and cannot be sorted from the header. Their width is
                // left to the grid's defaults.
                DataGridViewTextBoxColumn txtCell = new DataGridViewTextBoxColumn();
                txtCell.Name = ColumnName;
                txtCell.Visible = visible;
                txtCell.DataPropertyName = ColumnName;
                txtCell.HeaderText = ColumnName;
                txtCell.Name = ColumnName;
                txtCell.SortMode = DataGridViewColumnSortMode.NotSortable;
                txtCell.ReadOnly = true;
                p_dataGrid.Columns.Add(txtCell);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This method adds a Link column to the specified grid control
        /// </summary>
        /// <param name="p_dataGrid"></param>
        internal void addLinkColumn(SysPropertyGridView p_dataGrid, string ColumnName, bool visible)
        {
            try
            {
                // Only name, visibility, bound property and header are set here; every other
                // setting keeps the DataGridViewLinkColumn defaults.
                DataGridViewLinkColumn lnkCell = new DataGridViewLinkColumn();
                lnkCell.Name = ColumnName;
                lnkCell.Visible = visible;
                lnkCell.DataPropertyName = ColumnName;
                lnkCell.HeaderText = ColumnName;
                lnkCell.Name = ColumnName;
                p_dataGrid.Columns.Add(lnkCell);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// Adds Image Column to the specified Grid Control
        /// </summary>
        /// <param name="p_dataGrid"></param>
        internal void addImageColumn(SysPropertyGridView p_dataGrid, string ColumnName, bool visible)
        {
            try
            {
                // The true argument tells the column that its values are Icon objects rather than
                // Image objects. This matches ValueType below and the Icon-typed Type column that
                // SetIcon fills.
                DataGridViewImageColumn imgage = new DataGridViewImageColumn(true);
                imgage.Name = ColumnName;
                imgage.Visible = visible;
                imgage.DataPropertyName = ColumnName;
                imgage.HeaderText = ColumnName;
                imgage.Name = ColumnName;
                imgage.ValueType = typeof(Icon);
                p_dataGrid.Columns.Add(imgage);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This method creates, initializes a new datatable filesTable that helps in Sorting memory items also.
        /// After a folder is selected, all its content's to be displayed in the grid control, datatable is initialized.
        /// Column's to the datatable also defined.
        /// </summary>
        /// <param name="p_dataTable"></param>
        internal void initFilesTable(ref DataTable p_dataTable)
        {
            try
            {
                // A new table always replaces the one the caller passed in, so the caller's
                // earlier rows and columns are dropped from that reference. The Contains checks
                // then add each column once.
                p_dataTable = new DataTable();

                // The selection column is created only outside VHDX viewer mode. AddRow writes it
                // under the same test; writing it to a table without the column would throw, and
                // the row would not be added.
                if (!Common.AppSettings.IsViewerVHDX && !p_dataTable.Columns.Contains(" "))
                {
                    p_dataTable.Columns.Add(" ", typeof(bool));
                }

                if (!p_dataTable.Columns.Contains("Type"))
                {
                    // Type holds the Icon chosen by SetIcon and is shown by the icon column made
                    // in addImageColumn.
                    p_dataTable.Columns.Add("Type", typeof(Icon));
                }
                if (!p_dataTable.Columns.Contains("IsDeleted"))
                {
                    p_dataTable.Columns.Add("IsDeleted", typeof(bool));
                }
                if (!p_dataTable.Columns.Contains("Name"))
                {
                    p_dataTable.Columns.Add("Name", typeof(string));
                }
                if (!p_dataTable.Columns.Contains("Created Date"))
                {
                    p_dataTable.Columns.Add("Created Date", typeof(DateTime));
                }
                if (!p_dataTable.Columns.Contains("Modified Date"))
                {
                    p_dataTable.Columns.Add("Modified Date", typeof(DateTime));
                }
                if (!p_dataTable.Columns.Contains("Last Accessed Date"))
                {
                    p_dataTable.Columns.Add("Last Accessed Date", typeof(DateTime));
                }
                if (!p_dataTable.Columns.Contains("Size (KB)"))
                {
                    // Sizes are stored as long kilobytes, so sorting this column is numeric rather
                    // than textual. AddRow fills it with whole KB, and never less than 1.
                    p_dataTable.Columns.Add("Size (KB)", typeof(long));
                }
                // File Path and the identity columns after it have no predefined grid column.
                // DataBindingComplete hides FileNodeNumber and ReaderID when the grid shows them.
                if (!p_dataTable.Columns.Contains("File Path"))
                {
                    p_dataTable.Columns.Add("File Path", typeof(string));
                }
                if (!p_dataTable.Columns.Contains("FileNodeNumber"))
                {
                    // AddRow stores the numeric node number into this string column. IsMBOXFile,
                    // GetProperties and the preview methods read it back as a string and convert
                    // it with Convert.ToInt64.
                    p_dataTable.Columns.Add("FileNodeNumber", typeof(string));
                }
                if (!p_dataTable.Columns.Contains("ReaderID"))
                {
                    p_dataTable.Columns.Add("ReaderID", typeof(string));
                }
                if (!p_dataTable.Columns.Contains("ParentFolderNodeNumber"))
                {
                    // This column holds the whole FolderID object, not a number; PreviewSelRows
                    // casts the matching grid cell back to FolderID.
                    p_dataTable.Columns.Add("ParentFolderNodeNumber", typeof(FolderID));
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This event in called in DataBindingComplete 
        /// to over-ride the column's for our use.
        /// </summary>
        /// <param name="p_dataGrid"></param>
        internal void DataBindingComplete(ref SysPropertyGridView p_dataGrid)
        {
            try
            {
                //hide the auto column's
                foreach (DataGridViewColumn cols in p_dataGrid.Columns)
                {
                    // Every grid column is checked, including any the grid generated from the
                    // bound table, and matching is by exact column name.
                    if (" " == cols.Name)
                    {
                        cols.Width = 30;
                    }
                    if ("Type" == cols.Name)
                    {
                        // The icon column gets an empty header, so only the icons themselves show.
                        cols.HeaderText = string.Empty;
                        cols.Width = 30;
                    }
                    if ("IsDeleted" == cols.Name)
                    {
                        cols.Width = 45;
                    }
                    // FileNodeNumber and ReaderID stay in the data so that later lookups can read
                    // them, but they are hidden from the user.
                    if ("FileNodeNumber" == cols.Name || "ReaderID" == cols.Name)
                    {
                        cols.Visible = false;
                    }
                }
                // Refresh repaints the grid so that the new widths and visibility show at once.
                p_dataGrid.Refresh();
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This method is used to add records to the tables
        /// used when the displaying folder's only.
        /// </summary>
        /// <param name="filesTable"></param>
        /// <param name="p_objFile"></param>
        /// <param name="p_bSelNodeStatus"></param>
        internal void AddRow(ref DataTable filesTable, SysFile p_objFile, bool p_bSelNodeStatus, string p_strReaderID)
        {
            long lSizeInKB = 0;
            try
            {
                // The row is filled first and added last. A failure in any assignment, such as a
                // missing column, therefore leaves the table without a half-filled row.
                DataRow NewRow = filesTable.NewRow();

                if (!Common.AppSettings.IsViewerVHDX)
                {
                    NewRow[" "] = p_bSelNodeStatus;
                }

                // Type is chosen from the file name's extension; see the DataRow overload of
                // SetIcon for the mapping.
                SetIcon(ref NewRow, p_objFile.Name);

                NewRow["Name"] = p_objFile.Name;
                NewRow["Created Date"] = p_objFile.Created;
                NewRow["Modified Date"] = p_objFile.Modified;
                NewRow["Last Accessed Date"] = p_objFile.LastAccess;
                // Integer division truncates to whole kilobytes, and any result of 0 is shown as
                // 1. For example, 0 or 500 bytes give 1, 1536 bytes gives 1, and 2048 bytes gives
                // 2.
                lSizeInKB = p_objFile.ActualSize / 1024;
                if (lSizeInKB == 0)
                {
                    NewRow["Size (KB)"] = 1;
                }
                else
                {
                    NewRow["Size (KB)"] = lSizeInKB;
                }
                NewRow["IsDeleted"] = p_objFile.Deleted;
                NewRow["FileNodeNumber"] = p_objFile.FileID.FileNodeNumber;
                // This overload takes the reader ID from the caller and writes it only when the
                // table has that column. The other AddRow overload takes it from the file's parent
                // folder ID and writes it without checking.
                if (filesTable.Columns.Contains("ReaderID"))
                {
                    NewRow["ReaderID"] = p_strReaderID;
                }
                // The complete FolderID object goes into the FolderID-typed column.
                NewRow["ParentFolderNodeNumber"] = p_objFile.FileID.ParentFolderID;

                filesTable.Rows.Add(NewRow);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This Method sets the specifid Icon based on the file Extension.
        /// </summary>
        /// <param name="p_Row"></param>
        /// <param name="p_strFileName"></param>
        internal void SetIcon(ref DataRow p_Row, string p_strFileName)
        {
            string strExt = null;
            try
            {
                // The extension is the text from the last dot, lower-cased. Report.Final.PDF gives
                // .pdf. README gives null, and a null switch value matches no case, so it falls to
                // the Others icon.
                if (!string.IsNullOrEmpty(p_strFileName))
                {
                    if (p_strFileName.Contains("."))
                    {
                        strExt = p_strFileName.Substring(p_strFileName.LastIndexOf("."));
                    }
                }
                if (!string.IsNullOrEmpty(strExt))
                {
                    strExt = strExt.ToLower();
                }
                IconReader.GetFileIcon(strExt, IconReader.IconSize.Small, false).Dispose();
                // Each extension family maps to one resource icon; every listed image format
                // shares Images, and anything unlisted, such as .zip, gets Others.
                switch (strExt)
                {
                    case ".accdb":
                    case ".mdb":
                        p_Row["Type"] = Common.ResourceIcons.Access;
                        break;
                    case ".doc":
                    case ".docx":
                    case ".rtf":
                        p_Row["Type"] = Common.ResourceIcons.Word;
                        break;
                    case ".ppt":
                    case ".pptx":
                        p_Row["Type"] = Common.ResourceIcons.PowerPoint;
                        break;
                    case ".xls":
                    case ".xlsx":
                    case ".csv":
                        p_Row["Type"] = Common.ResourceIcons.Excel;
                        break;
                    case ".exe":
                    case ".dll":
                        p_Row["Type"] = Common.ResourceIcons.Exe;
                        break;
                    case ".pdf":
                        p_Row["Type"] = Common.ResourceIcons.PDF;
                        break;
                    case ".txt":
                        p_Row["Type"] = Common.ResourceIcons.Text;
                        break;
                    case ".xml":
                        p_Row["Type"] = Common.ResourceIcons.Xml;
                        break;
                    case ".bmp":
                    case ".dib":
                    case ".gif":
                    case ".ico":
                    case ".jfif":
                    case ".jpe":
                    case ".jpeg":
                    case ".jpg":
                    case ".png":
                    case ".tiff":
                        p_Row["Type"] = Common.ResourceIcons.Images;
                        break;
                    case ".bat":
                        p_Row["Type"] = Common.ResourceIcons.Bat;
                        break;
                    case ".eml":
                        p_Row["Type"] = Common.ResourceIcons.Eml;
                        break;
                    case ".msg":
                        p_Row["Type"] = Common.ResourceIcons.Msg;
                        break;
                    case ".edb":
                        p_Row["Type"] = Common.ResourceIcons.Edb;
                        break;
                    case ".olm":
                        p_Row["Type"] = Common.ResourceIcons.Olm;
                        break;
                    case ".ost":
                        p_Row["Type"] = Common.ResourceIcons.Ost;
                        break;
                    case ".pst":
                        p_Row["Type"] = Common.ResourceIcons.Pst;
                        break;
                    default:
                        p_Row["Type"] = Common.ResourceIcons.Others;
                        break;
                }
            }
            catch (System.Exception oExp)
            {
                // This method logs inline rather than through LogError and writes the same two
                // entries: the message, then the stack trace.
                Common.LogFile.Error(oExp.Message);
                Common.LogFile.Error(oExp.StackTrace);

            }

        }

        internal void SetIcon(ref GridRow p_Row, string p_strFileName)
        {
            string strExt = null;
            try
            {
                // The extension is found in the same way as in the DataRow overload; a name
                // without a dot passes null to IconReader.GetFileIcon.
                if (!string.IsNullOrEmpty(p_strFileName))
                {
                    if (p_strFileName.Contains("."))
                    {
                        strExt = p_strFileName.Substring(p_strFileName.LastIndexOf("."));
                    }
                }
                if (!string.IsNullOrEmpty(strExt))
                {
                    strExt = strExt.ToLower();
                }
                // Unlike the DataRow overload, this one asks the system for the large icon of the
                // extension and stores a Bitmap made from it in the Type cell. ToBitmap produces
                // an independent bitmap, which is why the Icon can be disposed right after.
                Icon oIcon = IconReader.GetFileIcon(strExt, IconReader.IconSize.Large, false);
                p_Row.Cells["Type"].Value = oIcon.ToBitmap();
                oIcon.Dispose();
            }
            catch (System.Exception oExp)
            {
                Common.LogFile.Error(oExp.Message);
                Common.LogFile.Error(oExp.StackTrace);
            }

        }

        /// <summary>
        /// This method is used to add records to the tables
        /// used when the Displaying folder's and all its sub-folders
        /// easy for sorting.
        /// </summary>
        /// <param name="filesTable"></param>
        /// <param name="p_objFile"></param>
        /// <param name="p_bSelNodeStatus"></param>
        internal void AddRow(ref DataTable filesTable, SysFile p_objFile, bool p_bSelNodeStatus)
        {
            long lSizeInKB = 0;
            try
            {
                // Uses the same row layout as the overload above. This overload writes ReaderID
                // without checking, so the table must have a ReaderID column or the whole row is
                // skipped.
                DataRow NewRow = filesTable.NewRow();

                if (!Common.AppSettings.IsViewerVHDX)
                {
                    NewRow[" "] = p_bSelNodeStatus;
                }

                SetIcon(ref NewRow, p_objFile.Name);

                NewRow["Name"] = p_objFile.Name;
                NewRow["Created Date"] = p_objFile.Created;
                NewRow["Modified Date"] = p_objFile.Modified;
                NewRow["Last Accessed Date"] = p_objFile.LastAccess;
                lSizeInKB = p_objFile.ActualSize / 1024;
                if (lSizeInKB == 0)
                {
                    NewRow["Size (KB)"] = 1;
                }
                else
                {
                    NewRow["Size (KB)"] = lSizeInKB;
                }
                NewRow["IsDeleted"] = p_objFile.Deleted;
                NewRow["FileNodeNumber"] = p_objFile.FileID.FileNodeNumber;
                // The reader ID comes from the parent folder ID of the file itself, not from the
                // caller.
                NewRow["ReaderID"] = p_objFile.FileID.ParentFolderID.ReaderID;
                NewRow["ParentFolderNodeNumber"] = p_objFile.FileID.ParentFolderID;
                filesTable.Rows.Add(NewRow);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// Formats the given date time either with the default format
        /// or in the form "Month day, year hour:minute a.m./p.m."
        /// </summary>
        /// <param name="currentDateTime"></param>
        /// <returns></returns>
        private string ConvertDateTimeFormat(DateTime currentDateTime, DateTimeConvention displayDateTimeConvention = DateTimeConvention.Default)
        {
            // The month-name format joins the month name, the day without a leading zero, a comma,
            // the year and the 12-hour time. For month 3, day 7 and 13:05 the text is March 7,
            // followed by the year and 1:05 p.m.
            string dateTimeFormat = string.Empty;
            switch (displayDateTimeConvention)
            {
                case DateTimeConvention.Default:
                    // Default uses the current culture's general date and time pattern, so the
                    // output changes with the machine's locale.
                    dateTimeFormat = currentDateTime.ToString();
                    break;
                case DateTimeConvention.DateTimeNotationInTheUnitedStates:
                    dateTimeFormat = "";
                    dateTimeFormat += this.GetMonthString(currentDateTime.Month);
                    dateTimeFormat += " ";
                    dateTimeFormat += currentDateTime.Day;
                    dateTimeFormat += ", ";
                    dateTimeFormat += currentDateTime.Year;
                    dateTimeFormat += " ";
                    dateTimeFormat += this.ConvertTime(currentDateTime);
                    break;
            }

            return dateTimeFormat;
        }

        private string GetMonthString(int month)
        {
            string sMonth = "";
            switch (month)
            {
                case (int)MonthsEnum.January:
                    sMonth = "January";
                    break;

                case (int)MonthsEnum.February:
                    sMonth = "February";
                    break;

                case (int)MonthsEnum.March:
                    sMonth = "March";
                    break;

                case (int)MonthsEnum.April:
                    sMonth = "April";
                    break;

                case (int)MonthsEnum.May:
                    sMonth = "May";
                    break;

                case (int)MonthsEnum.June:
                    sMonth = "June";
                    break;

                case (int)MonthsEnum.July:
                    sMonth = "July";
                    break;

                case (int)MonthsEnum.August:
                    sMonth = "August";
                    break;

                case (int)MonthsEnum.September:
                    sMonth = "September";
                    break;

                case (int)MonthsEnum.October:
                    sMonth = "October";
                    break;

                case (int)MonthsEnum.November:
                    sMonth = "November";
                    break;

                case (int)MonthsEnum.December:
                    sMonth = "December";
                    break;

            }
            // Any value outside 1 to 12 gives an empty string; DateTime.Month never produces such
            // a value.
            return sMonth;
        }

        private string ConvertTime(DateTime currentDateTime)
        {
            string timeString = "";
            // Hours are mapped to a 12-hour clock, with minutes padded to two digits and the hour
            // not padded. So 0:07 gives 12:07 a.m., 9:30 gives 9:30 a.m., 12:00 gives 12:00 p.m.
            // and 17:45 gives 5:45 p.m.
            if (currentDateTime.Hour == 0)
            {
                timeString = timeString + "12:" + currentDateTime.Minute.ToString("00") + " a.m.";
            }
            else if (currentDateTime.Hour > 0 && currentDateTime.Hour < 12)
            {
                timeString = timeString + currentDateTime.Hour + ":" + currentDateTime.Minute.ToString("00") + " a.m.";
            }
            else if (currentDateTime.Hour >= 12)
            {
                int hour = currentDateTime.Hour - 12;
                // The subtraction above would turn hour 12 into 0, so noon is set back to 12.
                if (currentDateTime.Hour == 12)
                {
                    hour = 12;
                }
                timeString = timeString + hour + ":" + currentDateTime.Minute.ToString("00") + " p.m.";
            }
            return timeString;

        }
        /// <summary>
        /// Recover Files selected.
        /// This function gets the file Ids of the checked rows of the data grid
        /// </summary>
        /// <param name="dataGridView"></param>
        internal ArrayList getSelectedIds(ref SysDataGridView2 dataGridView)
        {
            ArrayList arrFileIds = new ArrayList();
            try
            {
                #region Get FileId for selected Files

                // Only rows currently on screen are read. The loop runs from the first to the last
                // on-screen index inclusive, so first 10 and last 14 give five rows, 10 to 14.
                // Checked rows scrolled out of view are not returned.
                int iVisibleRow = dataGridView.PrimaryGrid.LastOnScreenRowIndex - dataGridView.PrimaryGrid.FirstOnScreenRowIndex;
                for (int i = 0; i <= (iVisibleRow); i++)
                {
                    GridRow oGridRow = (GridRow)dataGridView.PrimaryGrid.GetRowFromIndex(dataGridView.PrimaryGrid.FirstOnScreenRowIndex + i);
                    // The cells are unboxed as Int64 before the Checked test, so every visible
                    // row, checked or not, must hold boxed long values here. A row that holds
                    // anything else throws, which ends the loop, and only the IDs gathered before
                    // that row are returned.
                    long FileNodeNumber = (Int64)oGridRow["FileNodeNumber"].Value;
                    string ReaderID = (string)oGridRow["ReaderID"].Value;
                    long ParentFolderNodeNumber = (Int64)oGridRow["ParentFolderNodeNumber"].Value;
                    long PartitionID = (Int64)oGridRow["PartitionID"].Value;

                    if (oGridRow.Checked)
                    {
                        // The FileID is rebuilt from the row's cells: the file node number, the
                        // parent folder node number, and a new PartitionId that carries both the
                        // partition value and the reader ID.
                        TORTEZA.FileSystemItems.FileID fid = new FileID();
                        fid.FileNodeNumber = FileNodeNumber;
                        fid.ParentFolderID = new FolderID();
                        fid.ParentFolderID.PartitionID = new PartitionId();
                        fid.ParentFolderID.PartitionID.PartitionIdOrOffset = PartitionID;
                        fid.ParentFolderID.FolderNodeNumber = ParentFolderNodeNumber;
                        fid.ParentFolderID.PartitionID.ReaderId = ReaderID;

                        arrFileIds.Add(fid);
                    }
                }
                #endregion
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrFileIds;
        }

        /// <summary>
        ///  Recover Files selected.
        ///  This function gets the file Ids of the selected rows that are not in the deselected items
        /// </summary>
        /// <param name="p_DicSelectedRows"></param>
        /// <param name="p_lstDeselectedItem"></param>
        internal ArrayList getSelectedIds(Dictionary<string,GridRow> p_DicSelectedRows, List<string> p_lstDeselectedItem)
        {
            ArrayList arrFileIds = new ArrayList();
            try
            {
                #region Get FileId for selected Files
                // Every row in the dictionary is returned unless its CompleteId is in the
                // deselected list. The order follows the dictionary's enumeration, not the grid's
                // display order.
                foreach(string oKey in p_DicSelectedRows.Keys)
                {
                    GridRow oGridRow =p_DicSelectedRows[oKey];
                    long FileNodeNumber = (Int64)oGridRow["FileNodeNumber"].Value;
                    string ReaderID = (string)oGridRow["ReaderID"].Value;
                    long ParentFolderNodeNumber = (Int64)oGridRow["ParentFolderNodeNumber"].Value;
                    long PartitionID = (Int64)oGridRow["PartitionID"].Value;
                    string CompleteId = (string)oGridRow["CompleteId"].Value;
                    TORTEZA.FileSystemItems.FileID fid = new FileID();
                    fid.FileNodeNumber = FileNodeNumber;
                    fid.ParentFolderID = new FolderID();
                    fid.ParentFolderID.PartitionID = new PartitionId();
                    fid.ParentFolderID.PartitionID.PartitionIdOrOffset = PartitionID;
                    fid.ParentFolderID.FolderNodeNumber = ParentFolderNodeNumber;
                    fid.ParentFolderID.PartitionID.ReaderId = ReaderID;
                    // The FileID is built before the deselection test. A row with wrongly typed
                    // cells therefore ends the loop even when that row was deselected.
                    if (!p_lstDeselectedItem.Contains(CompleteId))
                    {
                        arrFileIds.Add(fid);
                    }
                }
                #endregion
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrFileIds;
        }

        /// <summary>
        /// Applies the same selection rule as the dictionary overload of getSelectedIds, but pairs
        /// each FileID with the folder path shown in its row.
        /// </summary>
        internal List<KeyValuePair<FileID, string>> getSelectedIdsAndPath(Dictionary<string, GridRow> p_DicSelectedRows, List<string> p_lstDeselectedItem)
        {
            List<KeyValuePair<FileID, string>> arrFileIds = new List<KeyValuePair<FileID, string>>();
            try
            {
                #region Get FileId for selected Files
                foreach (string oKey in p_DicSelectedRows.Keys)
                {
                    GridRow oGridRow = p_DicSelectedRows[oKey];
                    long FileNodeNumber = (Int64)oGridRow["FileNodeNumber"].Value;
                    string ReaderID = (string)oGridRow["ReaderID"].Value;
                    long ParentFolderNodeNumber = (Int64)oGridRow["ParentFolderNodeNumber"].Value;
                    long PartitionID = (Int64)oGridRow["PartitionID"].Value;
                    string CompleteId = (string)oGridRow["CompleteId"].Value;
                    // The folder path is read by position. It assumes the SuperGrid layout from
                    // AddColsToDataGrid with the selection column present, where index 8 is
                    // FolderPath (0 Selected, 1 Type, 2 IsDeleted, 3 Name, 4 to 6 dates, 7
                    // SizeOnDisk).
                    string strFolderPath = (string)oGridRow.Cells[8].Value;
                    TORTEZA.FileSystemItems.FileID fid = new FileID();
                    fid.FileNodeNumber = FileNodeNumber;
                    fid.ParentFolderID = new FolderID();
                    fid.ParentFolderID.PartitionID = new PartitionId();
                    fid.ParentFolderID.PartitionID.PartitionIdOrOffset = PartitionID;
                    fid.ParentFolderID.FolderNodeNumber = ParentFolderNodeNumber;
                    fid.ParentFolderID.PartitionID.ReaderId = ReaderID;
                    if (!p_lstDeselectedItem.Contains(CompleteId))
                    {
                        arrFileIds.Add(new KeyValuePair<FileID,string>(fid,strFolderPath));
                    }
                }
                #endregion
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrFileIds;
        }
        /// <summary>
        /// This method given a filename extracts its extension and returns the same
        /// </summary>
        /// <param name="p_FileName"></param>
        /// <returns></returns>
        internal string GetExtension(string p_FileName)
        {
            // The result is everything from the last dot, lower-cased. Photo.JPG gives .jpg,
            // archive.tar.gz gives .gz, and a name without a dot gives an empty string. A null
            // name throws inside the try and also yields an empty string.
            string strExt = string.Empty;
            try
            {
                string strDot = ".";
                if (p_FileName.Contains(strDot))
                {
                    int iIndex = p_FileName.LastIndexOf(strDot);
                    strExt = p_FileName.Substring(iIndex);
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return strExt.ToLower();
        }

        /// <summary>
        /// This method checks to see if the file specified is supporting for a preview
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        internal bool IsPreviewSupported(string FileName)
        {
            bool blIsSupported = false;
            try
            {
                string strExt = GetExtension(FileName);
                // A name without a dot gives an empty extension, which is reported as unsupported
                // without building the list.
                if (!string.IsNullOrEmpty(strExt))
                {
                    ArrayList arrPreviewSupport = new ArrayList();
                    arrPreviewSupport.Add(".txt");
                    arrPreviewSupport.Add(".jpg");
                    arrPreviewSupport.Add(".htm");
                    arrPreviewSupport.Add(".ico");
                    arrPreviewSupport.Add(".html");
                    arrPreviewSupport.Add(".log");
                    arrPreviewSupport.Add(".ini");
                    arrPreviewSupport.Add(".xml");
                    arrPreviewSupport.Add(".gif");
                    arrPreviewSupport.Add(".bmp");
                    arrPreviewSupport.Add(".png");
                    arrPreviewSupport.Add(".eml");
                    arrPreviewSupport.Add(".emlx");

                    // This is an exact match against the lower-cased extension from GetExtension,
                    // so the case of letters in the file name does not matter.
                    if (arrPreviewSupport.Contains(strExt))
                    {
                        blIsSupported = true;
                    }
                }

            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blIsSupported;
        }

        internal bool IsImage(string FileName)
        {
            bool blIsSupported = false;
            try
            {
                string strExt = GetExtension(FileName);
                if (!string.IsNullOrEmpty(strExt))
                {
                    // Uses the same list as IsPreviewSupported without .eml and .emlx, so text and
                    // markup extensions such as .txt, .log or .xml also return true.
                    ArrayList arrPreviewSupport = new ArrayList();
                    arrPreviewSupport.Add(".txt");
                    arrPreviewSupport.Add(".jpg");
                    arrPreviewSupport.Add(".htm");
                    arrPreviewSupport.Add(".ico");
                    arrPreviewSupport.Add(".html");
                    arrPreviewSupport.Add(".log");
                    arrPreviewSupport.Add(".ini");
                    arrPreviewSupport.Add(".xml");
                    arrPreviewSupport.Add(".gif");
                    arrPreviewSupport.Add(".bmp");
                    arrPreviewSupport.Add(".png");

                    if (arrPreviewSupport.Contains(strExt))
                    {
                        blIsSupported = true;
                    }
                }

            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blIsSupported;
        }

        /// <summary>
        /// Show saved file based on the give file extension
        /// </summary>
        /// <param name="ExtractedFilePath"></param>
        /// <param name="p_webBrowse"></param>
        internal void ShowSavedFile(string ExtractedFilePath, WebBrowser p_webBrowse)
        {
            try
            {
                // Image files are shown by putting the path into an img tag inside generated HTML.
                // The test ignores case, so PHOTO.PNG matches.
                if (ExtractedFilePath.EndsWith(".jpg", StringComparison.CurrentCultureIgnoreCase) ||
                    ExtractedFilePath.EndsWith(".gif", StringComparison.CurrentCultureIgnoreCase) ||
                    ExtractedFilePath.EndsWith(".bmp", StringComparison.CurrentCultureIgnoreCase) ||
                    ExtractedFilePath.EndsWith(".ico", StringComparison.CurrentCultureIgnoreCase) ||
                    ExtractedFilePath.EndsWith(".jpeg", StringComparison.CurrentCultureIgnoreCase) ||
                    ExtractedFilePath.EndsWith(".png", StringComparison.CurrentCultureIgnoreCase))
                {
                    p_webBrowse.DocumentText = "<html><body><img src= \"" + ExtractedFilePath + "\"></body></html>";
                }
                else if (ExtractedFilePath.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    // XML files are opened by navigating to the path, so the browser renders the
                    // XML document itself.
                    p_webBrowse.Navigate(ExtractedFilePath);
                }
                else
                {
                    // Any other file is read whole as text and set as the document's HTML, so
                    // markup in the file is rendered rather than shown as text. A missing or
                    // unreadable file is only logged.
                    p_webBrowse.DocumentText = System.IO.File.ReadAllText(ExtractedFilePath);
                }

            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// Show the text of the saved file
        /// </summary>
        /// <param name="ExtractedFilePath"></param>
        /// <param name="p_webBrowse"></param>
        internal void ShowFile(string ExtractedFilePath, WebBrowser p_webBrowse)
        {
            try
            {
                // Reads the whole file into memory and hands it to the browser as HTML, whatever
                // its extension.
                p_webBrowse.DocumentText = System.IO.File.ReadAllText(ExtractedFilePath);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// This method removes all the files in the temporary folder that the control maintains.
        /// </summary>
        private void RemoveAllFiles()
        {
            string path = null;
            try
            {
                path = Assembly.GetExecutingAssembly().Location;
                path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));

                path = path + Path.DirectorySeparatorChar + "TempFolder";
                if (Directory.Exists(path))
                {
                    // Only files directly in TempFolder are deleted; subfolders and their contents
                    // stay.
                    string[] filePaths = Directory.GetFiles(path);
                    foreach (string fileName in filePaths)
                    {
                        // Each delete has its own empty catch. A locked or already removed file is
                        // skipped without logging, and the remaining files are still deleted.
                        try
                        {
                            if (File.Exists(fileName))
                            {
                                File.Delete(fileName);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// Check's if selected File is a Valid MBOX file
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="p_strExtractedFilePath"></param>
        internal bool IsMBOXFile(DataGridViewRow Row,out string p_strExtractedFilePath)
        {

            // The out path is set to empty first, so it is defined on every exit. A null row or
            // any exception gives false with an empty path.
            bool blIsMBOXFile = false;
            string ExtractedFilePath = string.Empty;
            p_strExtractedFilePath = ExtractedFilePath;
            try
            {
                if (Row != null)
                {
                    string FileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    string FileName = (string)Row.Cells["Name"].Value;
                    if (!string.IsNullOrEmpty(FileName))
                    {
                        // Names ending in .eml or .emlx return false at once, with an empty path
                        // and no extraction.
                        if (FileName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase) ||
                            FileName.EndsWith(".emlx", StringComparison.OrdinalIgnoreCase))
                        {
                            return blIsMBOXFile;
                        }
                    }

                    string strReaderId = null;

                    // The reader ID is read from the grid's cache table at the row's display
                    // index. The cache must hold one row per grid row, in the same order, or the
                    // reader of another row is used.
                    DataTable dtCacheSource = ((SysDataGridView)Row.DataGridView).m_dtCacheSource;
                    if (dtCacheSource.Columns.Contains("ReaderID"))
                    {
                        strReaderId = dtCacheSource.Rows[Row.Index]["ReaderID"].ToString();
                    }

                    Common.ExtractFileParams oExtractFileParams = null;
                    TORTEZA.FileSystemItems.FileID oFileId = new TORTEZA.FileSystemItems.FileID();
                    oFileId.FileNodeNumber = Convert.ToInt64(FileNodeNumber);
                    oExtractFileParams = new Common.ExtractFileParams();
                    oExtractFileParams.objFileID = oFileId;
                    oExtractFileParams.strFileName = FileName;
                    if (!string.IsNullOrEmpty(strReaderId))
                    {
                        oExtractFileParams.strReaderID = strReaderId;
                    }
                    oExtractFileParams.blExtractAndPreview = true;

                    oExtractFileParams.blIsPartial = true;
                    // The temp folder is emptied before extracting, so the file from an earlier
                    // preview is gone by this point.
                    RemoveAllFiles();
                    // The first extraction is requested with blIsPartial set. eExtractFile is
                    // invoked without a null check, so with no subscriber the call throws and the
                    // method logs and returns false.
                    eExtractFile(oExtractFileParams, out ExtractedFilePath);
                    if (IsMBOXFile(ExtractedFilePath))
                    {
                        try
                        {
                            // When the header test succeeds, the first extracted file is deleted
                            // (a failure there is ignored) before the second extraction.
                            if (File.Exists(ExtractedFilePath))
                            {
                                File.Delete(ExtractedFilePath);
                            }
                        }
                        catch
                        {
                        }
                        // The second extraction clears blIsPartial, and the out path now names the
                        // file from this call.
                        oExtractFileParams.blIsPartial = false;
                        eExtractFile(oExtractFileParams, out ExtractedFilePath);
                        blIsMBOXFile = true;
                    }
                    else
                    {
                        blIsMBOXFile = false;
                    }

                    // For files that fail the header test, the path of the first extraction is
                    // still returned, so callers can reuse that file.
                    p_strExtractedFilePath = ExtractedFilePath;
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blIsMBOXFile;
        }


        /// <summary>
        /// Check's if selected File is a Valid MBOX file
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="p_strExtractedFilePath"></param>
        /// <param name="p_blIsPartial"></param>
        internal bool IsMBOXFile(DataGridViewRow Row, out string p_strExtractedFilePath,bool p_blIsPartial)
        {

            // Unlike the overload above, this one does not skip .eml or .emlx names. It extracts
            // once, without setting blIsPartial, and returns that file's path whatever the header
            // test says.
            bool blIsMBOXFile = false;
            string ExtractedFilePath = string.Empty;
            p_strExtractedFilePath = ExtractedFilePath;
            try
            {
                if (Row != null)
                {
                    string FileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    string FileName = (string)Row.Cells["Name"].Value;
                    string strReaderId = null;
                    
                    DataTable dtCacheSource = ((SysDataGridView)Row.DataGridView).m_dtCacheSource;
                    if (dtCacheSource.Columns.Contains("ReaderID"))
                    {
                        strReaderId = dtCacheSource.Rows[Row.Index]["ReaderID"].ToString();
                    }

                    Common.ExtractFileParams oExtractFileParams = null;
                    TORTEZA.FileSystemItems.FileID oFileId = new TORTEZA.FileSystemItems.FileID();
                    oFileId.FileNodeNumber = Convert.ToInt64(FileNodeNumber);
                    oExtractFileParams = new Common.ExtractFileParams();
                    oExtractFileParams.objFileID = oFileId;
                    oExtractFileParams.strFileName = FileName; 
                    if (!string.IsNullOrEmpty(strReaderId))
                    {
                        oExtractFileParams.strReaderID = strReaderId;
                    }
                    oExtractFileParams.blExtractAndPreview = true;
                    // The temp folder is emptied first, and the event is then invoked without a
                    // null check, as in the other overload.
                    RemoveAllFiles();
                    eExtractFile(oExtractFileParams, out ExtractedFilePath);
                    if (IsMBOXFile(ExtractedFilePath))
                    {
                        blIsMBOXFile = true;
                    }
                    else
                    {
                        blIsMBOXFile = false;
                    }
                    p_strExtractedFilePath = ExtractedFilePath;
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blIsMBOXFile;
        }


        /// <summary>
        /// Gets the properties of the selected file
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="p_objFile"></param>
        internal CustomPropertyGridClass GetProperties(DataGridViewRow Row, SysFile p_objFile)
        {
            // Returns an empty collection when the row or the file is null, or when anything
            // throws. Properties that were already added before an exception stay in the returned
            // collection.
            CustomProperty lCustomProp = null;
            CustomPropertyGridClass dic = new CustomPropertyGridClass();
            try
            {
                if (Row != null && p_objFile != null)
                {
                    TORTEZA.FileSystemItems.FileID fileID = new TORTEZA.FileSystemItems.FileID();
                    string FileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    
                    DataTable dtCacheSource = ((SysDataGridView)Row.DataGridView).m_dtCacheSource;
                    string strReaderId = null;
                    if (dtCacheSource.Columns.Contains("ReaderID"))
                    {
                        strReaderId = dtCacheSource.Rows[Row.Index]["ReaderID"].ToString();
                    }
                    fileID.FileNodeNumber = Convert.ToInt64(FileNodeNumber);

                    // Each CustomProperty repeats its label as the last argument. Values are
                    // converted with ToString, so the timestamps use the current culture's format
                    // and the sizes are raw numbers rather than KB.
                    lCustomProp = new CustomProperty("File Name", p_objFile.Name, true, true, string.Empty, "File Name");
                    dic.Add(lCustomProp);
                    lCustomProp = new CustomProperty("Created Date", p_objFile.Created.ToString(), true, true, string.Empty, "Created Date");
                    dic.Add(lCustomProp);
                    lCustomProp = new CustomProperty("Modified Date", p_objFile.Modified.ToString(), true, true, string.Empty, "Modified Date");
                    dic.Add(lCustomProp);
                    lCustomProp = new CustomProperty("Last Access", p_objFile.LastAccess.ToString(), true, true, string.Empty, "Last Access");
                    dic.Add(lCustomProp);
                    lCustomProp = new CustomProperty("Actual Size", p_objFile.ActualSize.ToString(), true, true, string.Empty, "Actual Size");
                    dic.Add(lCustomProp);
                    lCustomProp = new CustomProperty("Size On Disk", p_objFile.SizeOnDisk.ToString(), true, true, string.Empty, "Size On Disk");
                    dic.Add(lCustomProp);
                    
                    // Only the first FilePath entry is shown, even when the file has several; a
                    // null or empty list adds no path property.
                    if (p_objFile.FilePath != null && p_objFile.FilePath.Count > 0)
                    {
                        lCustomProp = new CustomProperty("File Path", p_objFile.FilePath[0], true, true, string.Empty, "File Path");
                        dic.Add(lCustomProp);
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return dic;
        }

        /// <summary>
        /// Returns true only when a mail file was extracted and shown in the Preview dialog. For
        /// other names that IsPreviewSupported accepts, the file is extracted with
        /// blExtractAndPreview false and false is returned, so the caller handles the display.
        /// Unsupported names are not extracted.
        /// </summary>
        internal bool ShowFilePreview(DataGridViewRow Row)
        {
            bool blHandled = false;
            try
            {
                if (Row != null)
                {
                    string FileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    string FileName = (string)Row.Cells["Name"].Value;
                    string strReaderId = null;

                    DataTable dtCacheSource = ((SysDataGridView)Row.DataGridView).m_dtCacheSource;
                    if (dtCacheSource.Columns.Contains("ReaderID"))
                    {
                        strReaderId = dtCacheSource.Rows[Row.Index]["ReaderID"].ToString();
                    }

                    TORTEZA.FileSystemItems.FileID oFileId = new TORTEZA.FileSystemItems.FileID();
                    string ExtractedFilePath = string.Empty;
                    Common.ExtractFileParams oExtractFileParams = null;
                    oFileId.FileNodeNumber = Convert.ToInt64(FileNodeNumber);
                    oExtractFileParams = new Common.ExtractFileParams();
                    oExtractFileParams.objFileID = oFileId;
                    oExtractFileParams.strFileName = FileName;
                    if (!string.IsNullOrEmpty(strReaderId))
                    {
                        oExtractFileParams.strReaderID = strReaderId;
                    }
                    oExtractFileParams.blExtractAndPreview = false;
                    RemoveAllFiles();
                    if (IsPreviewSupported(FileName))
                    {
                        // Mail files are extracted a second time with blExtractAndPreview set, and
                        // the header mapping then reads the file from that second call.
                        eExtractFile(oExtractFileParams, out ExtractedFilePath);
                        if ((FileName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase) ||
                            FileName.EndsWith(".emlx", StringComparison.OrdinalIgnoreCase)) &&
                             eExtractFile != null)
                        {
                            oExtractFileParams.blExtractAndPreview = true;
                            eExtractFile(oExtractFileParams, out ExtractedFilePath);
                            MailManipulator ObjMail = new MailManipulator();
                            // Attachment filtering is turned off (nothing excluded, in full or in
                            // part) before the mail headers are mapped into m_objMail.
                            AttachFilterOptions Options = new AttachFilterOptions();
                            Options.ExcludeAll = false;
                            Options.ExcludeSpecific = false;
                            ObjMail.MailHeaderPropertiesMapping(ExtractedFilePath, string.Empty, string.Empty, Options);

                            objPreview = new Preview();
                            objPreview.ShowMail(ObjMail.m_objMail);
                            // ShowDialog blocks until the user closes the preview; objPreview
                            // still refers to the closed dialog afterwards.
                            objPreview.ShowDialog();
                            blHandled = true;
                        }
                    }
                    else if (IsPreviewSupported(FileName))
                    {
                        if (FileName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase) ||
                            FileName.EndsWith(".emlx", StringComparison.OrdinalIgnoreCase))
                        {
                            if (eExtractFile != null)
                            {
                                oExtractFileParams.blExtractAndPreview = true;
                                eExtractFile(oExtractFileParams, out ExtractedFilePath);
                                MailManipulator ObjMail = new MailManipulator();
                                AttachFilterOptions Options = new AttachFilterOptions();
                                Options.ExcludeAll = false;
                                Options.ExcludeSpecific = false;
                                ObjMail.MailHeaderPropertiesMapping(ExtractedFilePath, string.Empty, string.Empty, Options);

                                objPreview = new Preview();
                                objPreview.ShowMail(ObjMail.m_objMail);
                                objPreview.ShowDialog();
                                blHandled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blHandled;
        }

        /// <summary>
        /// Preview Selected File in the Datagrid
        /// </summary>
        /// <param name="Row"></param>
        internal bool PreviewSelRows(DataGridViewRow Row, bool p_blIsPropertyView, SysFile f_objSysFile)
        {
            // Returns true when a Preview dialog was shown, either for the file or for the
            // no-preview image. A null row, an oversized file, a missing fallback image or any
            // exception gives false.
            bool blHandled = false;
            try
            {
                if (Row != null)
                {
                    string FileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    string FileName = (string)Row.Cells["Name"].Value;
                    string strReaderId = null;
                    DataTable dtCacheSource = ((SysDataGridView)Row.DataGridView).m_dtCacheSource;
                    // The parent folder cell must hold a FolderID object, as initFilesTable's
                    // column does. That object is copied onto the FileID sent for extraction, so
                    // the handler knows the folder too.
                    FolderID objParentFolderID = (FolderID)Row.Cells["ParentFolderNodeNumber"].Value;

                    if (dtCacheSource.Columns.Contains("ReaderID"))
                    {
                        strReaderId = dtCacheSource.Rows[Row.Index]["ReaderID"].ToString();
                    }

                    TORTEZA.FileSystemItems.FileID oFileId = new TORTEZA.FileSystemItems.FileID();
                    string ExtractedFilePath = string.Empty;
                    Common.ExtractFileParams oExtractFileParams = null;
                    oFileId.FileNodeNumber = Convert.ToInt64(FileNodeNumber);
                    oExtractFileParams = new Common.ExtractFileParams();
                    oExtractFileParams.objFileID = oFileId;
                    oExtractFileParams.objFileID.ParentFolderID = objParentFolderID;
                    oExtractFileParams.strFileName = FileName;
                    if (!string.IsNullOrEmpty(strReaderId))
                    {
                        oExtractFileParams.strReaderID = strReaderId;
                    }
                    RemoveAllFiles();
                    oExtractFileParams.blExtractAndPreview = true;
                    string strOutLookFilePath = null;
                    // The reader ID selects a source file name in Common._readerIdAndFileName.
                    // When there is no entry, or the name does not contain .dmg in any letter
                    // case, the file is extracted through eExtractFile.
                    if (Common._readerIdAndFileName.ContainsKey(strReaderId))
                    {
                        Common._readerIdAndFileName.TryGetValue(strReaderId, out strOutLookFilePath);
                    }

                    if (string.IsNullOrEmpty(strOutLookFilePath) || !strOutLookFilePath.ToLower().Contains(".dmg"))
                    {
                        eExtractFile(oExtractFileParams, out ExtractedFilePath);
                    }
                    else
                    {
                        // Sources with .dmg in the name are not extracted here. The file is
                        // expected under TempFolderPathForCommandLineDMG, in a subfolder named
                        // after the source file and its OlKIdentity folder, and that folder is
                        // joined with the file's first FilePath entry.
                        string strIdentityFolder = Common.TempFolderPathForCommandLineDMG + @"\" + removeInvalidPathChars(Path.GetFileName(strOutLookFilePath)) + @"\OlKIdentity\";
                        ExtractedFilePath = strIdentityFolder + f_objSysFile.FilePath[0];
                        // A combined path that resolves outside the identity folder is cleared.
                        // For example, a FilePath starting with ..\.. leads to the no-preview
                        // image instead of a file elsewhere on disk.
                        if (!IsPathUnderFolder(ExtractedFilePath, strIdentityFolder))
                        {
                            ExtractedFilePath = string.Empty;
                        }
                    }
                    if (!string.IsNullOrEmpty(ExtractedFilePath))
                    {
                        #region do not preview files larger than the allowed size
                        // The size limit is checked only when the file exists. A file over
                        // MaxFileSizeToPreview shows an information alert and returns false
                        // without a preview; a path that does not exist still reaches the Preview
                        // dialog.
                        if (File.Exists(ExtractedFilePath))
                        {
                            long FileSize = new System.IO.FileInfo(ExtractedFilePath).Length;
                            if (FileSize > Common.AppSettings.MaxFileSizeToPreview)
                            {
                                SysUtil.ShowAlert(Common.AppSettings.Company+ " " + Common.AppSettings.Product, Common.Message.PREVIEW_LARGESIZE_MEESAGE, Choice.OK, IconType.Information);
                                return false;
                            }
                        }
                        #endregion

                        objPreview = new Preview();
                        objPreview.ShowPreview(ExtractedFilePath, f_objSysFile);
                        objPreview.ShowDialog();
                        blHandled = true;
                    }
                    else
                    {
                        // CodeBase is a file URI, so the Images folder is turned into a local path
                        // with Uri.LocalPath. The folder is created if it is missing, but the
                        // no-preview image must already be there, or nothing is shown and false is
                        // returned.
                        string ImagesFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase), "Images");
                        ImagesFolder = new Uri(ImagesFolder).LocalPath;
                        if (!Directory.Exists(ImagesFolder))
                        {
                            Directory.CreateDirectory(ImagesFolder);
                        }
                        ImagesFolder = ImagesFolder + Path.DirectorySeparatorChar + Common.NoPrevAvailImageName;
                        if (File.Exists(ImagesFolder))
                        {
                            objPreview = new Preview();
                            objPreview.ShowPreview(ImagesFolder, f_objSysFile);
                            objPreview.ShowDialog();
                            blHandled = true;
                        }
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blHandled;
        }

        /// <summary>
        /// Extracts the selected file in the Datagrid
        /// </summary>
        /// <param name="Row"></param>
        internal bool PreviewSelRows(DataGridViewRow Row, out Control p_objControlToView)
        {
            // Always returns false and leaves p_objControlToView null; its only effect is
            // extracting the row's file through eExtractFile, if a handler is attached.
            // IsEMailFile accepts any non-empty name, so every row that has a name is extracted.
            bool blHandled = false;
            p_objControlToView = null;
            try
            {
                if (Row != null)
                {
                    string FileNodeNumber = (string)Row.Cells["FileNodeNumber"].Value;
                    string FileName = (string)Row.Cells["Name"].Value;

                    TORTEZA.FileSystemItems.FileID oFileId = new TORTEZA.FileSystemItems.FileID();
                    string ExtractedFilePath = string.Empty;
                    Common.ExtractFileParams oExtractFileParams = new Common.ExtractFileParams();
                    oFileId.FileNodeNumber = Convert.ToInt64(FileNodeNumber);
                    oExtractFileParams.objFileID = oFileId;
                    oExtractFileParams.strFileName = FileName;

                    if (IsEMailFile(FileName))
                    {
                        if (eExtractFile != null)
                        {
                            eExtractFile(oExtractFileParams, out ExtractedFilePath);
                        }
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return blHandled;
        }

        /// <summary>
        /// Method to detect if the given file is memory file is a valid mbox file
        /// false - if not valid mbox
        /// true - if valid mbox file            
        /// </summary>
        /// <param name="p_bytMailData"></param>
        /// <returns></returns>
        private bool IsMBOXMarkerFound(ref byte[] p_bytMailData, ref int p_iIndex)
        {
            // Looks for a mail header at p_iIndex. With at least two bytes before it, From
            // followed by a space must begin a line. At index 0 or 1 no newline is needed. If that
            // test fails, isValidEmlx decides the result.
            if (p_iIndex - 2 >= 0)
            {
                // 0x0a and 0x0d are line feed and carriage return, so the byte before the marker
                // must end the previous line.
                if (p_bytMailData[p_iIndex - 1] == 0x0a || p_bytMailData[p_iIndex - 1] == 0x0d)
                {
                    // Bytes are compared left to right and the comparison stops at the first
                    // mismatch. A short buffer only causes an out-of-range read when the leading
                    // bytes all match.
                    if ((p_bytMailData[p_iIndex] == 'F') && (p_bytMailData[p_iIndex + 1] == 'r') &&
                        (p_bytMailData[p_iIndex + 2] == 'o') && (p_bytMailData[p_iIndex + 3] == 'm') &&
                        (p_bytMailData[p_iIndex + 4] == ' '))
                    {
                        //found the marker pattern
                        return true;
                    }
                }
                // When the line-start test fails, isValidEmlx repeats it and, near the start of
                // the data, tries its broader patterns; its answer becomes the result.
                if (isValidEmlx(ref p_bytMailData,ref p_iIndex))
                {
                    return true;
                }
                return false;
            }
            else
            {
                if ((p_bytMailData[p_iIndex] == 'F') && (p_bytMailData[p_iIndex + 1] == 'r') &&
                        (p_bytMailData[p_iIndex + 2] == 'o') && (p_bytMailData[p_iIndex + 3] == 'm') &&
                        (p_bytMailData[p_iIndex + 4] == ' '))
                {
                    //found the marker pattern
                    return true;
                }
                if (isValidEmlx(ref p_bytMailData, ref p_iIndex))
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Method to detect if the given file is memory file is a valid emlx file
        /// false - if not valid emlx
        /// true - if valid emlx file            
        /// </summary>
        /// <param name="p_bytMailData"></param>
        /// <returns></returns>
        private bool isValidEmlx(ref byte[] p_bytMailData, ref int p_iIndex)
        {
            // From index 2 on, this only repeats the line-start From test. Near the start of the
            // data it also accepts Return- at the index, or a From: header or Return- that begins
            // a few bytes later.
            if (p_iIndex - 2 >= 0)
            {
                if (p_bytMailData[p_iIndex - 1] == 0x0a || p_bytMailData[p_iIndex - 1] == 0x0d)
                {
                    if ((p_bytMailData[p_iIndex] == 'F') && (p_bytMailData[p_iIndex + 1] == 'r') &&
                        (p_bytMailData[p_iIndex + 2] == 'o') && (p_bytMailData[p_iIndex + 3] == 'm') &&
                        (p_bytMailData[p_iIndex + 4] == ' '))
                    {
                        //found the marker pattern
                        return true;
                    }
                }
                return false;
            }
            else
            {
                if ((p_bytMailData[p_iIndex] == 'F') && (p_bytMailData[p_iIndex + 1] == 'r') &&
                        (p_bytMailData[p_iIndex + 2] == 'o') && (p_bytMailData[p_iIndex + 3] == 'm') &&
                        (p_bytMailData[p_iIndex + 4] == ' '))
                {
                    //found the marker pattern
                    return true;
                }
                if ((p_bytMailData[p_iIndex] == 'R') && (p_bytMailData[p_iIndex + 1] == 'e') &&
                        (p_bytMailData[p_iIndex + 2] == 't') && (p_bytMailData[p_iIndex + 3] == 'u') &&
                        (p_bytMailData[p_iIndex + 4] == 'r') && (p_bytMailData[p_iIndex + 5] == 'n') &&
                        (p_bytMailData[p_iIndex + 6] == '-'))
                {
                    //found the marker pattern
                    return true;
                }

                #region unknown eml files. try to handle them
                // These checks allow a few leading bytes before the header. With index 0, From:
                // followed by a space at byte 4 or 7, or Return- at byte 5 or 6, is accepted. The
                // farthest byte read is index + 12, which fits the 15-byte buffer from IsMBOXFile.
                if ((p_bytMailData[p_iIndex + 4] == 'F') && (p_bytMailData[p_iIndex + 5] == 'r') &&
                        (p_bytMailData[p_iIndex + 6] == 'o') && (p_bytMailData[p_iIndex + 7] == 'm') &&
                        (p_bytMailData[p_iIndex + 8] == ':') && (p_bytMailData[p_iIndex + 9] == ' '))
                {
                    //found the marker pattern
                    return true;
                }

                if ((p_bytMailData[p_iIndex + 7] == 'F') && (p_bytMailData[p_iIndex + 8] == 'r') &&
                        (p_bytMailData[p_iIndex + 9] == 'o') && (p_bytMailData[p_iIndex + 10] == 'm') &&
                        (p_bytMailData[p_iIndex + 11] == ':') && (p_bytMailData[p_iIndex + 12] == ' '))
                {
                    //found the marker pattern
                    return true;
                }

                if ((p_bytMailData[p_iIndex + 5] == 'R') && (p_bytMailData[p_iIndex + 6] == 'e') &&
                        (p_bytMailData[p_iIndex + 7] == 't') && (p_bytMailData[p_iIndex + 8] == 'u') &&
                        (p_bytMailData[p_iIndex + 9] == 'r') && (p_bytMailData[p_iIndex + 10] == 'n') &&
                        (p_bytMailData[p_iIndex + 11] == '-'))
                {
                    //found the marker pattern
                    return true;
                }

                if ((p_bytMailData[p_iIndex + 6] == 'R') && (p_bytMailData[p_iIndex + 7] == 'e') &&
                        (p_bytMailData[p_iIndex + 8] == 't') && (p_bytMailData[p_iIndex + 9] == 'u') &&
                        (p_bytMailData[p_iIndex + 10] == 'r') && (p_bytMailData[p_iIndex + 11] == 'n') &&
                        (p_bytMailData[p_iIndex + 12] == '-'))
                {
                    //found the marker pattern
                    return true;
                }
                #endregion

                return false;
            }
        }

        /// <summary>
        /// This method is used to check if a given file is memory file is a valid mbox file or not
        /// </summary>
        /// <param name="p_strSourceFile"></param>
        /// <returns></returns>
        internal bool IsMBOXFile(string p_strSourceFile)
        {
            // A null or empty path returns false without touching the disk.
            bool bMBOXFile = false;
            if (string.IsNullOrEmpty(p_strSourceFile))
            {
                return bMBOXFile;
            }
            try
            {
                FileStream FileStreamObj = new FileStream(p_strSourceFile, FileMode.Open, FileAccess.Read);
                BinaryReader BinaryReaderObj = new BinaryReader(FileStreamObj);
                // Only the first 15 bytes are tested, starting at index 0. A shorter file returns
                // fewer bytes, and a pattern test that reads past them throws and is logged,
                // giving false. For example, a 3-byte file abc fails the From test and the Return-
                // test at byte 0, then reads byte 4 and throws.
                byte[] bytMailData = BinaryReaderObj.ReadBytes(15);
                int index = 0;
                // Stream and reader are closed before the marker test, so the file is released
                // while the bytes are examined.
                FileStreamObj.Close();
                BinaryReaderObj.Close();
                bMBOXFile = IsMBOXMarkerFound(ref bytMailData, ref index);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return bMBOXFile;
        }

        /// <summary>
        /// Any non-empty name returns true; the extension is not looked at.
        /// </summary>
        internal bool IsEMailFile(string p_strFileName)
        {
            bool blIsEMail = false;
            if (!string.IsNullOrEmpty(p_strFileName))
            {
                blIsEMail = true;
            }
            return blIsEMail;
        }

        /// <summary>
        /// Gets the system drives
        /// </summary>
        /// <returns></returns>
        internal ArrayList getFixedDrives()
        {
            // Keeps fixed drives that GetMountPoint accepts and stores each name with its
            // backslash removed, so C:\ is added as C:.
            ArrayList arrFixedDrives = new ArrayList();
            try
            {
                DriveInfo[] drives = DriveInfo.GetDrives();
                string strMountPoint=string.Empty;
                foreach (DriveInfo d in drives)
                {
                    strMountPoint = string.Empty;
                    // GetMountPoint returns an empty string when the drive's DOS device target
                    // contains \??\, and such drives are left out.
                    if (d.DriveType == DriveType.Fixed && !string.IsNullOrEmpty(GetMountPoint(d.Name)))
                    {
                        strMountPoint = d.Name.Replace("\\", string.Empty);
                        arrFixedDrives.Add(strMountPoint);
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrFixedDrives;
        }

        /// <summary>
        /// Returns the input unchanged when the path is accepted, an empty string when it is
        /// rejected, and null if an exception occurs.
        /// </summary>
        internal string GetMountPoint(string p_MountPath)
        {
            string strValidMountPath = null;
            try
            {
                StringBuilder sb = new StringBuilder(250);
                string strMountPath = Path.GetPathRoot(p_MountPath).Replace("\\", "");
                // The backslash is stripped because QueryDosDevice expects a device name such as
                // C: rather than C:\. A path with no root skips the query; the builder stays
                // empty, so the input is returned as accepted.
                if (!string.IsNullOrEmpty(strMountPath))
                {
                    // The target is written into the 250-character buffer. The return value is not
                    // checked, so a failed query also leaves the builder empty and counts as
                    // accepted.
                    QueryDosDevice(strMountPath, sb, 250);
                }
                if (sb.ToString().Contains("\\??\\"))
                {
                    strValidMountPath = string.Empty;
                }
                else
                {
                    strValidMountPath = p_MountPath;
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return strValidMountPath;
        }


        /// <summary>
        /// Adds the given system drives to the combo box
        /// </summary>
        /// <param name="ComboBoxPartition"></param>
        internal void addFixedDrivesToComboBox(ref ComboBox ComboBoxPartition, ArrayList p_arrFixedDrives)
        {
            try
            {
                // Each drive is checked again with GetMountPoint before it is added. A null combo
                // box adds nothing and raises no error.
                foreach (String oDrive in p_arrFixedDrives)
                {
                    if(!string.IsNullOrEmpty(GetMountPoint(oDrive)) && ComboBoxPartition != null)
                    {
                        ComboBoxPartition.Items.Add(oDrive);
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary> Parse a double quotted string
        /// Parse a string which is in quotes
        /// </summary>
        /// <param name="p_strToParse"></param>
        /// <returns></returns>
        internal string getDoubleQuottedString(string p_strToParse)
        {
            // Returns the text between the first pair of double quotes. A string with a single
            // quote or none gives an empty string, as does a pair of quotes with nothing between
            // them.
            string strDoubleQuotted = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(p_strToParse))
                {

                    // Get a string enclosed in double quotes

                    string strToFind = "\"";
                    int Startpos = -1;
                    int EndPos = -1;
                    int length = 0;

                    //Will get me the first occurance of char"
                    Startpos = p_strToParse.IndexOf(strToFind);
                    if (-1 != Startpos)
                    {
                        //get the 1st index after the starting double qoute char
                        Startpos++;

                        //get the index of the closing double qoute char
                        EndPos = p_strToParse.IndexOf(strToFind, Startpos);
                        if (-1 != EndPos)
                        {
                            // Startpos has already moved past the opening quote, so length leaves
                            // out both quotes. For a"bc" the opening quote is at 1, Startpos
                            // becomes 2, the closing quote is at 4 and length is 2, giving bc.
                            length = EndPos - Startpos;

                            //This is the value that has to be set                        
                            strDoubleQuotted = p_strToParse.Substring(Startpos, length);
                        }
                    }
                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return strDoubleQuotted;
        }

        /// <summary>
        /// Gets the selected key value from the specified .vmx file
        /// </summary>
        /// <param name="p_VMFolderPath"></param>
        /// <param name="p_Key"></param>
        /// <returns></returns>
        internal string getValueFrmVMX(string p_VMFolderPath, string p_Key)
        {
            // Returns an empty string for any folder and key; no file is read.
            return string.Empty;
        }

        /// <summary>
        /// Walks down the first node of each level until it reaches nodes at p_iNodeLevel, then
        /// returns the children of the node at position p_iNodeIndex there. For level 2 and index 1
        /// it goes from root[0] to its first child, then among that child's children skips index 0
        /// and returns the Nodes of index 1.
        /// </summary>
        internal TreeNodeCollection GetNodeCollectionAt(int p_iNodeLevel, int p_iNodeIndex, ref SysTreeView p_sysTreeView)
        {
            TreeNodeCollection oNodeToReturn = p_sysTreeView.Nodes;
            try
            {
                for (int iIndex = 0; iIndex < oNodeToReturn.Count; iIndex++)
                {
                    TreeNode oNode = oNodeToReturn[iIndex];
                    if (oNode.Level == p_iNodeLevel)
                    {
                        if (iIndex == p_iNodeIndex)
                        {
                            // If the index is past the last sibling, the loop ends and that
                            // level's collection itself is returned. If a first node has no
                            // children before the level is reached, that empty collection is
                            // returned.
                            oNodeToReturn = oNode.Nodes;
                            break;
                        }
                        else
                        {
                            continue;
                        }

                    }
                    else
                    {
                        oNodeToReturn = oNode.Nodes;
                    }
                    // After a descent, setting iIndex to -1 lets the loop's increment restart at 0
                    // in the new collection. continue skips this reset, so scanning siblings at
                    // the target level keeps its place.
                    iIndex = -1;
                }

            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return oNodeToReturn;
        }

        /// <summary>
        /// Get all nodes which are checked from the specified tree view
        /// </summary>
        /// <param name="p_sysTreeView"></param>
        /// <returns></returns>
        internal ArrayList GetSelectedFolderIds(ref SysTreeView p_sysTreeView)
        {
            // Runs the depth-first walk from the root collection; an empty list means no checked
            // folder nodes below the root level, or a failure before any were found.
            ArrayList arrSelFolderIds = new ArrayList();
            try
            {
                findSelectedNodesRecursively(p_sysTreeView.Nodes, ref arrSelFolderIds);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrSelFolderIds;
        }


        /// <summary>
        /// Same walk as GetSelectedFolderIds, but each entry pairs the folder's ID with its path.
        /// </summary>
        internal List<KeyValuePair<FolderID, string>> GetSelectedFolderIdsAndPath(ref SysTreeView p_sysTreeView)
        {
            List<KeyValuePair<FolderID, string>> arrSelFolderIds = new List<KeyValuePair<FolderID, string>>();
            try
            {
                findSelectedNodesRecursively(p_sysTreeView.Nodes, ref arrSelFolderIds);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrSelFolderIds;
        }


        /// <summary>
        /// Find selected nodes in the tree view
        /// </summary>
        /// <param name="SubNodeColl"></param>
        /// <param name="arrSelFolderIds"></param>
        private void findSelectedNodesRecursively(TreeNodeCollection SubNodeColl, ref ArrayList arrSelFolderIds)
        {
            try
            {
                foreach (TreeNode SubNode in SubNodeColl)
                {
                    // Only checked nodes at Level 1 or deeper count; root nodes are skipped even
                    // when checked. Children are visited whether or not their parent is checked,
                    // so a checked folder under an unchecked one is still found.
                    if (SubNode.Tag != null && SubNode.Checked)
                    {
                        if (SubNode.Level >= 1)
                        {
                            // The tag must be a TagProperies whose objTag is exactly SysFolder;
                            // GetType equality excludes subclasses. A tag of another type makes
                            // the cast throw, which ends only this collection's loop; results from
                            // other levels stay, because each call has its own try.
                            TagProperies objTag = (TagProperies)SubNode.Tag;
                            if (objTag != null && objTag.objTag != null &&
                                objTag.objTag.GetType() == typeof(SysFolder))
                            {
                                arrSelFolderIds.Add(((SysFolder)objTag.objTag).FolderID);
                            }
                        }
                    }
                    if (SubNode.Nodes != null && SubNode.Nodes.Count > 0)
                    {
                        // Nodes come out in pre-order, each parent before its descendants, and the
                        // recursion is as deep as the tree.
                        findSelectedNodesRecursively(SubNode.Nodes, ref arrSelFolderIds);
                    }

                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        private void findSelectedNodesRecursively(TreeNodeCollection SubNodeColl, ref List<KeyValuePair<FolderID, string>> listSelectedIdsAndPath)
        {
            try
            {
                foreach (TreeNode SubNode in SubNodeColl)
                {
                    if (SubNode.Tag != null && SubNode.Checked)
                    {
                        if (SubNode.Level >= 1)
                        {
                            TagProperies objTag = (TagProperies)SubNode.Tag;
                            if (objTag != null && objTag.objTag != null &&
                                objTag.objTag.GetType() == typeof(SysFolder))
                            {
                                // Each entry pairs the FolderID with the FolderPath of the same
                                // SysFolder.
                                listSelectedIdsAndPath.Add(new KeyValuePair<FolderID, string>(((SysFolder)objTag.objTag).FolderID, ((SysFolder)objTag.objTag).FolderPath));
                            }
                        }
                    }
                    if (SubNode.Nodes != null && SubNode.Nodes.Count > 0)
                    {
                        findSelectedNodesRecursively(SubNode.Nodes, ref listSelectedIdsAndPath);
                    }

                }
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        internal void AddColsToDataGrid(ref SysDataGridView2 p_dataGrid, out Dictionary<string, int> p_DicColumnNameAndIndex)
        {
            // Builds the SuperGrid columns in a fixed order and records each key's position, so
            // callers can read cells by index. With the selection column, the positions run from 0
            // Selected and 1 Type up to 8 FolderPath, then 9 FileNodeNumber, 10 ReaderID, 11
            // ParentFolderNodeNumber, 12 PartitionID and 13 CompleteId. In VHDX viewer mode each
            // position is one lower.
            p_DicColumnNameAndIndex = new Dictionary<string, int>();
            try
            {
                int i = 0;
                if (!Common.AppSettings.IsViewerVHDX)
                {
                    // The selection column is named with a single space and built as an Image
                    // column, but the map records it under Selected.
                    addColumnsToGrid(ref p_dataGrid, " ", string.Empty, ColumnType.Image, null, true);
                    // i counts only the columns added here, so the map assumes the grid had no
                    // columns before this call. Any earlier columns would shift the real positions
                    // away from the recorded ones.
                    p_DicColumnNameAndIndex.Add("Selected", i++);
                }
                addColumnsToGrid(ref p_dataGrid, "Type", string.Empty, ColumnType.Image, null,true);
                p_DicColumnNameAndIndex.Add("Type", i++);
                addColumnsToGrid(ref p_dataGrid, "IsDeleted", string.Empty, ColumnType.Image, null, false);
                p_DicColumnNameAndIndex.Add("IsDeleted", i++);
                addColumnsToGrid(ref p_dataGrid, "Name", "Name", ColumnType.String, null, true);
                p_DicColumnNameAndIndex.Add("Name", i++);
                addColumnsToGrid(ref p_dataGrid, "Created", "Created Date", ColumnType.DateTime, null, true);
                p_DicColumnNameAndIndex.Add("Created", i++);
                addColumnsToGrid(ref p_dataGrid, "Modified", "Modified Date", ColumnType.DateTime, null, true);
                p_DicColumnNameAndIndex.Add("Modified", i++);
                addColumnsToGrid(ref p_dataGrid, "LastAccess", "Last Accessed Date", ColumnType.DateTime, null, true);
                p_DicColumnNameAndIndex.Add("LastAccess", i++);
                addColumnsToGrid(ref p_dataGrid, "SizeOnDisk", "Size (KB)", ColumnType.Double, null, true);
                p_DicColumnNameAndIndex.Add("SizeOnDisk", i++);
                addColumnsToGrid(ref p_dataGrid, "FolderPath", "File Path", ColumnType.String, null, true);
                p_DicColumnNameAndIndex.Add("FolderPath", i++);
                // The hidden identity columns are not shown to the user; getSelectedIds and
                // getSelectedIdsAndPath read them back by name from each row.
                addColumnsToGrid(ref p_dataGrid, "FileNodeNumber", string.Empty, ColumnType.String, null, false);
                p_DicColumnNameAndIndex.Add("FileNodeNumber", i++);
                addColumnsToGrid(ref p_dataGrid, "ReaderID", string.Empty, ColumnType.String, null, false);
                p_DicColumnNameAndIndex.Add("ReaderID", i++);
                addColumnsToGrid(ref p_dataGrid, "ParentFolderNodeNumber", string.Empty, ColumnType.String, null, false);
                p_DicColumnNameAndIndex.Add("ParentFolderNodeNumber", i++);
                addColumnsToGrid(ref p_dataGrid, "PartitionID", string.Empty, ColumnType.String, null, false);
                p_DicColumnNameAndIndex.Add("PartitionID", i++);
                addColumnsToGrid(ref p_dataGrid, "CompleteId", string.Empty, ColumnType.String, null, false);
                p_DicColumnNameAndIndex.Add("CompleteId", i++);
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
        }

        /// <summary>
        /// Each ColumnType gets its own setup. When a header image is given, the header text is
        /// blanked and the image is aligned left. Types without a case add nothing, and any
        /// exception is swallowed without logging.
        /// </summary>
        private void addColumnsToGrid(ref SysDataGridView2 dataGridView, string p_ColName, string p_ColText, ColumnType p_ColType, Image ColumnImage, bool Visible)
        {
            GridColumn objColumn = null;
            try
            {
                switch (p_ColType)
                {
                    case ColumnType.String:
                        objColumn = new GridColumn();
                        objColumn.DataType = typeof(string);
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Visible;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        // String, DateTime and Double columns fill the remaining width; CheckBox
                        // and Image columns have fixed widths of 40 and 22 and cannot be resized.
                        objColumn.AutoSizeMode = ColumnAutoSizeMode.Fill;
                        objColumn.ReadOnly = true;
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        dataGridView.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    case ColumnType.CheckBox:
                        objColumn = new GridColumn();
                        objColumn.DataType = typeof(bool);
                        // CheckBox columns get a list-style filter editor; the other types keep
                        // the grid's default filter.
                        objColumn.FilterEditType = FilterEditType.List;
                        objColumn.Name = p_ColName;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.Width = 40;
                        objColumn.ResizeMode = ColumnResizeMode.None;
                        objColumn.ReadOnly = true;
                        objColumn.Visible = Visible;
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }

                        dataGridView.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    case ColumnType.Image:
                        objColumn = new GridColumn();
                        objColumn.EditorType = typeof(MyGridImageEditControl);
                        // The two values here become MyGridImageEditControl's constructor
                        // arguments: no image list, and images always centred in the cell.
                        objColumn.EditorParams = new object[] { null, DevComponents.DotNetBar.SuperGrid.ImageSizeMode.CenterAlways };
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Visible;
                        objColumn.Width = 22;
                        objColumn.ResizeMode = ColumnResizeMode.None;
                        objColumn.ReadOnly = true;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.DataType = typeof(Image);
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        dataGridView.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    case ColumnType.DateTime:
                        objColumn = new GridColumn();
                        objColumn.Name = p_ColName;
                        objColumn.HeaderText = p_ColText;
                        objColumn.Visible = Visible;
                        objColumn.AutoSizeMode = ColumnAutoSizeMode.Fill;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.ReadOnly = true;
                        objColumn.DataType = typeof(DateTime);
                        // Date and number cells are aligned left, like the text columns.
                        objColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        dataGridView.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    case ColumnType.Double:
                        objColumn = new GridColumn();
                        objColumn.DataType = typeof(double);
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Visible;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.AutoSizeMode = ColumnAutoSizeMode.Fill;
                        objColumn.ReadOnly = true;
                        objColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        dataGridView.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    default:
                        break;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Extracts the IDs of the records that are not in the deselected items
        /// </summary>
        /// <param name="dt_AllRecords"></param>
        /// <param name="p_lstDeselectedItem"></param>
        /// <returns></returns>
        internal ArrayList getSelectedIds(DataTable dt_AllRecords, List<string> p_lstDeselectedItem)
        {
            // Every table row is returned unless its CompleteId is in the deselected list, so the
            // selection here is all rows minus the deselected ones. Each FileID is built as in the
            // grid overloads.
            ArrayList arrFileIds = new ArrayList();
            try
            {
                #region Get FileId for selected Files
                foreach (DataRow oGridRow in dt_AllRecords.Rows)
                {
                    // The direct casts require these columns to hold long and string values. A
                    // DBNull or a value of another type throws and ends the loop, and only the IDs
                    // built before it are returned.
                    long FileNodeNumber = (Int64)oGridRow["FileNodeNumber"];
                    string ReaderID = (string)oGridRow["ReaderID"];
                    long ParentFolderNodeNumber = (Int64)oGridRow["ParentFolderNodeNumber"];
                    long PartitionID = (Int64)oGridRow["PartitionID"];
                    string CompleteId = (string)oGridRow["CompleteId"];
                    TORTEZA.FileSystemItems.FileID fid = new FileID();
                    fid.FileNodeNumber = FileNodeNumber;
                    fid.ParentFolderID = new FolderID();
                    fid.ParentFolderID.PartitionID = new PartitionId();
                    fid.ParentFolderID.PartitionID.PartitionIdOrOffset = PartitionID;
                    fid.ParentFolderID.FolderNodeNumber = ParentFolderNodeNumber;
                    fid.ParentFolderID.PartitionID.ReaderId = ReaderID;

                    if (!p_lstDeselectedItem.Contains(CompleteId))
                    {
                        arrFileIds.Add(fid);
                    }

                }
                #endregion
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrFileIds;
        }

        /// <summary>
        /// Applies the same all-minus-deselected rule to a DataTable and pairs each FileID with the
        /// folder path of its row.
        /// </summary>
        internal List<KeyValuePair<FileID, string>> getSelectedIdsAndPath(DataTable dt_AllRecords, List<string> p_lstDeselectedItem)
        {
            List<KeyValuePair<FileID, string>> arrFileIds = new List<KeyValuePair<FileID, string>>();
            try
            {
                #region Get FileId for selected Files
                foreach (DataRow oGridRow in dt_AllRecords.Rows)
                {
                    long FileNodeNumber = (Int64)oGridRow["FileNodeNumber"];
                    string ReaderID = (string)oGridRow["ReaderID"];
                    long ParentFolderNodeNumber = (Int64)oGridRow["ParentFolderNodeNumber"];
                    long PartitionID = (Int64)oGridRow["PartitionID"];
                    string CompleteId = (string)oGridRow["CompleteId"];
                    // The folder path is taken from the ninth column by position, so the table's
                    // column order decides which value becomes the path.
                    string strFolderPath = (string)oGridRow.ItemArray[8];
                    TORTEZA.FileSystemItems.FileID fid = new FileID();
                    fid.FileNodeNumber = FileNodeNumber;
                    fid.ParentFolderID = new FolderID();
                    fid.ParentFolderID.PartitionID = new PartitionId();
                    fid.ParentFolderID.PartitionID.PartitionIdOrOffset = PartitionID;
                    fid.ParentFolderID.FolderNodeNumber = ParentFolderNodeNumber;
                    fid.ParentFolderID.PartitionID.ReaderId = ReaderID;

                    if (!p_lstDeselectedItem.Contains(CompleteId))
                    {
                        arrFileIds.Add(new KeyValuePair<FileID, string>(fid, strFolderPath));
                    }

                }
                #endregion
            }
            catch (Exception oExp)
            {
                LogError(oExp);
            }
            return arrFileIds;
        }

        #endregion Services -Visible - DataGridView
        #endregion Services
    }
}
