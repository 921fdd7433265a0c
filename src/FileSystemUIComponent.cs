/*
 * Main window of the program. The constructors build the designer layout, point a shared presenter
 * at the form, and show or hide the buy, upgrade, extract and checkbox features according to
 * Common.IsDemoVersion; the two-argument constructor first sets that flag from a license type and
 * code. On Load the form sets its title from settings, asks the presenter for its label texts, and
 * swaps the body for a busy control while a BackgroundWorker runs getAllPartitions. It then
 * prepares the explorer tree and clears the Tmp and Out folders beside the entry assembly. The
 * write-only properties let the presenter push localized texts into menus, buttons and labels.
 */
#region NAMESPACES

using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Configuration;
using System.Data;

using TORTEZA.FileSystemUIComponent.Classes;
using TORTEZA.FileSystemUIComponent.View;
using System.ComponentModel;

using System.Resources;


#endregion

namespace TORTEZA.FileSystemUIComponent
{
    public partial class FileSystemUIComponent : Form
    {

        /// <summary>
        ///  Represents details about a file
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            /// <summary>
            /// Managed mirror of the Win32 SHFILEINFO record that SHGetFileInfo fills. Field order
            /// and sizes must match the native layout, and the struct's CharSet.Auto must agree
            /// with the import's CharSet.Auto so both pick the same (wide) variant of the API.
            /// </summary>
            public IntPtr hIcon;
            /// <summary>
            /// Index of the icon in the system image list, filled when SHGFI_SYSICONINDEX is
            /// requested.
            /// </summary>
            public int iIcon;
            /// <summary>
            /// Attribute bits of the item, filled only when SHGFI_ATTRIBUTES is requested.
            /// </summary>
            public uint dwAttributes;
            /// <summary>
            /// 260 characters is the Win32 MAX_PATH buffer, so the marshaller copies a fixed inline
            /// buffer of that length rather than a pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            /// <summary>
            /// Fixed 80-character inline buffer for the type description, filled when
            /// SHGFI_TYPENAME is requested.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        #region GLOBAL VARIABLE DECLARATION

        /// <summary>
        /// Flags for the uFlags argument of SHGetFileInfo, combined with bitwise OR. For example,
        /// SHGFI_ICON | SHGFI_SMALLICON is 0x101 and asks for a small icon handle in hIcon.
        /// </summary>
        public const uint SHGFI_ICON = 0x100;
        public const uint SHGFI_DISPLAYNAME = 0x200;
        public const uint SHGFI_TYPENAME = 0x400;
        public const uint SHGFI_ATTRIBUTES = 0x800;
        public const uint SHGFI_ICONLOCATION = 0x1000;
        public const uint SHGFI_EXETYPE = 0x2000;
        public const uint SHGFI_SYSICONINDEX = 0x4000;
        public const uint SHGFI_LINKOVERLAY = 0x8000;
        public const uint SHGFI_SELECTED = 0x10000;
        public const uint SHGFI_ATTR_SPECIFIED = 0x20000;
        /// <summary>
        /// Because SHGFI_LARGEICON is zero, it cannot be tested for; a large icon is simply what
        /// the call returns when SHGFI_SMALLICON is not set.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x000000000; // /L           Select large icon
        public const uint SHGFI_SMALLICON = 0x000000001; // /s           Select small icon
        public const uint SHGFI_OPENICON = 0x000000002; // /o           Select open icon
        public const uint SHGFI_SHELLICONSIZE = 0x000000004; // /i           Shell icon size
        public const uint SHGFI_PIDL = 0x000000008; // /p  pszPath is ID LIST
        /// <summary>
        /// With this flag the shell uses the attributes passed in dwFileAttributes, such as
        /// FILE_ATTRIBUTE_NORMAL or FILE_ATTRIBUTE_DIRECTORY below, instead of reading the item, so
        /// the path need not exist.
        /// </summary>
        public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010; // /u           Use dwFileAttributes
        public const uint SHGFI_ADDOVERLAYS = 0x000000020; // /V          add shell overlays
        public const uint SHGFI_OVERLAYINDEX = 0x000000040; // /idx        get shell overlay icon index

        /// <summary>
        /// A constant indicates the file being a normal file
        /// </summary>
        private uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        /// <summary>
        /// A constant indicates the file being a directory
        /// </summary>
        private uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

        private bool DEFAULT_NODE_STATE = true;

        Helper m_objHelper = null;

        private ToolTip m_objToolTip;

        private ContextMenuStrip m_objTreeContextMenu;

        // One bold font serves every folder node that holds files.
        private readonly Font m_objBoldNodeFont = new Font(new FontFamily("Segoe UI"), 11, FontStyle.Bold, GraphicsUnit.Pixel);

        /// <summary>
        /// Image list for tree nodes; both constructors add the icon returned by GetFileIcon as its
        /// first image, at index 0.
        /// </summary>
        private ImageList m_imgList = new ImageList();

        private DataTable m_dataTable;
        #region Scan State
        private bool m_bIsGetFldItemsInProgress = false;
        public bool m_blIsScanning = false;
         bool m_StopClick = false;
        bool m_blStopCurrentProcess = false;


        #region For setting partition tobe Scanned
        public string m_strSelPartition = string.Empty;
        #endregion




        #endregion Scan State
        #region For Multilingual
        /// <summary>
        /// Context Menu Strip of Tree View
        /// </summary>

        string _ContextMenuStripClose = string.Empty;
        /// <summary>
        /// Each of these setters only stores the text in its backing field. With no getter, the
        /// stored value can be read only inside this class, for example when the tree context menu
        /// is built.
        /// </summary>
        internal string TreeViewContextMenuClose
        {
            set { _ContextMenuStripClose = value; }
        }

        string _ContextMenuStripCloseAll = string.Empty;
        internal string TreeViewContextMenuCloseAll
        {
            set { _ContextMenuStripCloseAll = value; }
        }

        string _ContextMenuStripExpand = string.Empty;
        internal string TreeViewContextMenuExpand
        {
            set { _ContextMenuStripExpand = value; }
        }

        string _ContextMenuStripExpandAll = string.Empty;
        internal string TreeViewContextMenuExpandAll
        {
            set { _ContextMenuStripExpandAll = value; }
        }

        string _ContextMenuStripCollapse = string.Empty;
        internal string TreeViewContextMenuCollapse
        {
            set { _ContextMenuStripCollapse = value; }
        }

        string _ContextMenuStripCollapseAll = string.Empty;
        internal string TreeViewContextMenuCollapseAll
        {
            set { _ContextMenuStripCollapseAll = value; }
        }


        /// <summary>
        /// File Menu Item
        /// </summary>
        internal string FileToolStripMenuItemText
        {
            // These setters write straight into the designer-created control, so they can only be
            // used after InitializeComponent has run in the constructor.
            set { this.fileToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Scan File Menu Item
        /// </summary>
        internal string ScanFileToolStripMenuItemText
        {
            set { this.scanFileToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Extract Menu Item
        /// </summary>
        internal string ExtractToolStripMenuItemText
        {
            set { this.ExtractToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Extract As Original Menu Item
        /// </summary>
        internal string ExtractAsOriginalToolStripMenuItemText
        {
            set { this.Extract_as_orig_toolStripMnuItem.Text = value; }
        }

        /// <summary>
        /// Buy Menu Item
        /// </summary>
        internal string BuyToolStripMenuItemText
        {
            set { this.BuyToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Exit Menu Item
        /// </summary>
        internal string ExitToolStripMenuItemText
        {
            set { this.exitToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Help Menu Item
        /// </summary>
        internal string HelpToolStripMenuItemText
        {
            set { this.helpToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// About Menu Item
        /// </summary>
        internal string AboutUsToolStripMenuItemText
        {
            set { this.aboutUsToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Help Content Menu Item
        /// </summary>
        internal string HelpContentsToolStripMenuItemText
        {
            set { this.helpContentsToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Activate License Menu Item
        /// </summary>
        internal string ActivateToolStripMenuItemText
        {
            set { this.activateToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Check Prerequisite Menu Item
        /// </summary>
        internal string CheckPreToolStripMenuItemText
        {
            set { this.checkPrerequisiteToolStripMenuItem.Text = value; }
        }

        /// <summary>
        /// Scan Tool Strip Text
        /// </summary>
        internal string ScanToolStripButtonText
        {
            set { this.toolStripBtn_Open.Text = value; }
        }

        /// <summary>
        /// Extract Tool Strip Text
        /// </summary>
        internal string ExtractToolStripButtonText
        {
            set { this.toolStripBtn_Extract.Text = value; }
        }

        /// <summary>
        /// Extract As Original Tool Strip Text
        /// </summary>
        internal string ExtractAsOriginalToolStripButtonText
        {
            set { this.toolStripBtn_ExtractAsOrig.Text = value; }
        }

        /// <summary>
        /// Buy Tool Strip Text
        /// </summary>
        internal string BuyToolStripButtonText
        {
            set { this.toolStrpBtn_Buy.Text = value; }
        }

        /// <summary>
        /// Activate License Tool Strip Text
        /// </summary>
        internal string ActivateToolStripButtonText
        {
            set { this.toolStripBtn_Activate.Text = value; }
        }

        /// <summary>
        /// Exit Tool Strip Text
        /// </summary>
        internal string ExitToolStripButtonText
        {
            set { this.toolStripBtn_Exit.Text = value; }
        }

        /// <summary>
        /// Upgrade to Pro Tool Strip Text
        /// </summary>
        internal string UpgradeToProToolStripButtonText
        {
            set { this.toolStrpBtn_UpgradeToPro.Text = value; }
        }

        /// <summary>
        /// Label Scanning Text
        /// </summary>
        internal string LabelScanning
        {
            get { return this.sysLabelScanning.Text; }
            // Besides changing the label, the setter copies the same text into the tooltip so the
            // two stay in step. It relies on m_objToolTip, which both constructors create after
            // InitializeComponent; a set before that point would throw.
            set
            {
                this.sysLabelScanning.Text = value;
                m_objToolTip.SetToolTip(this.sysLabelScanning, this.sysLabelScanning.Text);
            }

        }

        /// <summary>
        /// Label Current Folder Text
        /// </summary>
        internal string LabelCurrentFolder
        {
            set { this.sysLabelCurrentFolder.Text = value; }
        }
        /// <summary>
        /// Label Found Text
        /// </summary>
        internal string LabelDeleted
        {
            set { this.sysLabelDeleted.Text = value; }
        }

        #endregion For Multilingual
        #endregion GLOBAL VARIABLE DECLARATION

        #region CONSTRUCTOR

        /// <summary>
        /// Replaced by a new instance on every getPartitionView call, after the old one is removed
        /// from panel_Body.
        /// </summary>
        private PartitionViewUsrCntrl m_partView;
        private List<long> m_lstOfFolders;
        /// <summary>
        /// To Handle Events, Functionalities related to Outlook style UI Form
        /// </summary>
        private static FileSystemUIComponentPresenter objFSUICompPresenter;

        internal BackgroundWorker m_objExportWorker;
        internal ExploreUsrCntrl m_objExploreUsrCntrl;
        internal SearchUsrCntrl m_objSrchUsrCntrl;
        private ExportProgressView m_objExportProgress;
        private PromotingView objPromotingView;
        private uint m_uiFileCount;
        private string ReaderID;
        private int m_intXAxis;
        private int m_intYAxis;
        private TORTEZA.FileSystemItems.PartitionInfo[] m_ObjPartInfo;
        private bool m_FormattedScan;
        private TreeNode m_objRootNodeExplorer;
        private TreeNode m_objRootNodesearch;
        public bool m_ObjScanLoadingMode;
        public PartitionViewBusyControl f_objPartBusyCntrl;
        public List<long> m_lstToMakeFolderBold = new List<long>();
        public string m_ObjStrDestPath;
        private string m_strExportReportPath = "Reports\\";
        /// <summary>
        /// Combined with ReportFileExtension this gives the file name "Scan
        /// Report_FailedItems.csv".
        /// </summary>
        public const string FailedScanItemsCSVName = "Scan Report_FailedItems";
        public const string ReportFileExtension = ".csv";
        /// <summary>
        /// Recreated on each getPartitionView call; it runs getAllPartitions off the UI thread.
        /// </summary>
        private BackgroundWorker _bkWorker;
        private BackgroundWorker _displayFolderItems;

        private System.ComponentModel.IContainer components;
        private SysFramework.Tools.SysTableLayout.SysTableLayoutPanel tableLayoutPanel_Main;
        private SysFramework.Tools.SysPanel.SysPanel panel_Body;
        private SysFramework.Widgets.NonFlickerSplitContainer nonFlickerSplitContainer_Navigate;
        private SysFramework.Tools.SysPanel.SysPanel sysPanel_Taskbar;
        private SysFramework.Tools.SysTableLayout.SysTableLayoutPanel sysTableLayoutPanel_Top;
        private SysFramework.Tools.SysPanel.SysPanel panel_Top;
        private SysFramework.Tools.SysMenuStrip.SysMenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem scanFileToolStripMenuItem;
        private ToolStripMenuItem ExtractToolStripMenuItem;
        private ToolStripMenuItem Extract_as_orig_toolStripMnuItem;
        private ToolStripMenuItem BuyToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutUsToolStripMenuItem;
        private ToolStripMenuItem helpContentsToolStripMenuItem;
        private ToolStripMenuItem activateToolStripMenuItem;
        private ToolStripMenuItem checkPrerequisiteToolStripMenuItem;
        private SysFramework.Tools.SysTableLayout.SysTableLayoutPanel sysTableLayoutPanel_Views;
        private SysFramework.Tools.PrinoVextrip.PrinoVextrip prinoVextrip;
        private ToolStripButton toolStripBtn_Open;
        private ToolStripButton toolStripBtn_Extract;
        private ToolStripButton toolStrpBtn_Buy;
        private ToolStripButton toolStripBtn_Activate;
        private ToolStripButton toolStripBtn_Exit;
        private ToolStripButton toolStripBtn_Pro;
        private CG.Controls.NavigationBar.ExNavigationBar exNavigationBar;
        private CG.Controls.NavigationBar.ExNavigationPanel exNavigationPanelSearch;
        private CG.Controls.NavigationBar.ExNavigationPanel exNavigationPanelExplore;
        private SysFramework.Tools.SysTreeView.SysTreeView sysTreeViewSearch;
        private ToolStripButton toolStripBtn_ExtractAsOrig;
        private SysFramework.Tools.SysTableLayout.SysTableLayoutPanel sysTableLayoutPanelBottom;
        private SysFramework.Tools.SysPanel.SysPanel sysPanelBottomPicture;
        private SysFramework.Tools.SysPanel.SysPanel sysPanelBottomDeleted;
        private SysFramework.Tools.SysLabel.SysLabel sysLabelDeleted;
        private SysFramework.Tools.SysLabel.SysLabel sysLabelScanning;
        private SysFramework.Tools.SysLabel.SysLabel sysLabelCurrentFolder;
        private ToolStripMenuItem toolStripMenuItemBuy;
        private SysFramework.Tools.SysTreeView.SysTreeView sysTreeViewExplore;
        private ToolStripButton toolStrpBtn_UpgradeToPro;
        private ToolStripMenuItem closeAltCToolStripMenuItem;
        private ToolStripButton toolStripBtn_Close;
        private ToolStripMenuItem upgradeToolStripMenuItem;
        private ToolStripButton toolStripBtnBack;
        private ToolStripButton toolStripBtnForward;
        private Panel panel1;
        private BackgroundWorker backgroundWorkerScan;
        private ToolStripButton toolStrpBtnRefresh;
        private LogicNP.FolderViewControl.FolderBrowserDialog folderBrowserDialog1;

        /// <summary>
        /// SHGetFileInfo returns a nonzero value on success. When SHGFI_ICON is requested, the
        /// caller owns the returned hIcon and must release it with DestroyIcon to avoid leaking GDI
        /// handles.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", EntryPoint = "DestroyIcon")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Default Constructor
        /// </summary>
        public FileSystemUIComponent()
        {
            // InitializeComponent has to run first, because every step below uses designer-created
            // controls.
            InitializeComponent();
            DoAvoidFliker();
            m_dataTable = new DataTable();
            // Binds the shared presenter back to this form so it can update the form's controls,
            // for example when it reads the form's label texts on Load.
            objFSUICompPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
            objFSUICompPresenter.objFileSystemComponent = this;
            m_objHelper = new Helper();

            // The icon that GetFileIcon returns for the path "hi" becomes the first image of
            // m_imgList.
            Icon fileIcon = GetFileIcon("hi", true);
            m_imgList.Images.Add(fileIcon);
            m_lstOfFolders = new List<long>();
            m_objToolTip = new ToolTip();
            // In full mode the buy and upgrade entries are hidden and the explorer tree gets
            // checkboxes. In demo mode the later assignments win: the Buy toolbar button and the
            // main Buy menu item end up hidden, and toolStripMenuItemBuy ends up shown.
            if (!Common.IsDemoVersion)
            {
                toolStrpBtn_Buy.Visible = false;
                toolStripMenuItemBuy.Visible = false;
                BuyToolStripMenuItem.Visible = false;
                sysTreeViewExplore.CheckBoxes = true;
                toolStrpBtn_UpgradeToPro.Visible = false;
                upgradeToolStripMenuItem.Visible = false;
            }
            else
            {
                ExtractToolStripMenuItem.Visible = true;
                toolStripMenuItemBuy.Visible = false;
                BuyToolStripMenuItem.Visible = false;
                BuyToolStripMenuItem.Visible = false;
                toolStrpBtn_Buy.Visible = false;
                toolStripMenuItemBuy.Visible = true;
                upgradeToolStripMenuItem.Visible = false;
            }
            // Layout adjustments run last, after the license-based visibility above, so the VHDX
            // viewer branch can override those settings, for example by turning the tree
            // checkboxes off again.
            InitializeUI();
        }

        private void InitializeUI()
        {
            this.StartPosition = FormStartPosition.CenterScreen;

            // The navigation pane starts 300 pixels wide.
            nonFlickerSplitContainer_Navigate.SplitterDistance = 300;

            // Applies only in VHDX viewer mode. Close commands are wired up but start disabled,
            // extraction and checkboxes are removed, and the navigation bar is hidden with the
            // explorer tree moved directly into the left split panel.
            if (Common.AppSettings.IsViewerVHDX)
            {
                this.closeAltCToolStripMenuItem.Click += new System.EventHandler(f_ToolStrpMnuItmClose_Click);
                this.toolStripBtn_Close.Click += new System.EventHandler(f_ToolStrpMnuItmClose_Click);
                this.closeAltCToolStripMenuItem.Enabled = false;
                this.toolStripBtn_Close.Enabled = false;
                this.toolStripBtn_Close.Image = Properties.Resources.close2;
                this.closeAltCToolStripMenuItem.Image = Properties.Resources.close2;
                this.sysTreeViewExplore.CheckBoxes = false;

                // This is an exact, case-sensitive comparison, so the search panel is removed only
                // when the setting is exactly "v1.0".
                if (string.Equals(TORTEZA.FileSystemUIComponent.Classes.Settings.GetSettingValue("Version"), "v1.0"))
                {
                    HideOptionsFromNavigationPane();
                }
                this.toolStripBtn_Extract.Visible = false;
                this.ExtractToolStripMenuItem.Visible = false;
                exNavigationBar.PanelsVisible = 0;
                this.exNavigationBar.Visible = false;
                nonFlickerSplitContainer_Navigate.Panel1.Controls.Add(sysTreeViewExplore);
                sysPanelBottomDeleted.Anchor = AnchorStyles.Right;
                sysPanelBottomDeleted.AutoSize = true;
                this.sysLabelDeleted.AutoSize = true;
                this.sysLabelDeleted.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
                sysPanelBottomDeleted.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);

                sysPanelBottomPicture.Anchor = AnchorStyles.Right;
                sysPanelBottomPicture.Size = new Size(24, 17);
                sysPanelBottomPicture.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                sysTableLayoutPanelBottom.AutoSize = true;
                // Narrows the fourth column by 7 units each time it runs; a width of 100 becomes
                // 93. This needs at least four column styles, and it runs once because
                // InitializeUI is called only from the default constructor.
                sysTableLayoutPanelBottom.ColumnStyles[3].Width = sysTableLayoutPanelBottom.ColumnStyles[3].Width - 7;

                sysLabelScanning.Font = new Font(sysLabelScanning.Font, FontStyle.Regular);
                // Applied after all layout changes, so it reaches the controls as they stand at
                // the end, including the explorer tree moved into Panel1.
                Classes.ApplicationFontSettings.Instance().ChangeFont(this);
            }
        }

        /// <summary>
        /// Walks the control tree depth-first and gives the control and every descendant its own
        /// new Segoe UI 9 pt font.
        /// </summary>
        private void ChangeFont(Control currentControl)
        {
            currentControl.Font = new Font("Segoe UI", 9f);
            foreach (Control c in currentControl.Controls)
            {
                ChangeFont(c);
            }
        }


        private void HideOptionsFromNavigationPane()
        {
            exNavigationBar.RemovePanel(exNavigationPanelSearch);
        }

        /// <summary>
        /// Turns on double buffering and full repaint on resize for the form itself, which cuts
        /// flicker while painting. The constructor ignores the returned true.
        /// </summary>
        bool DoAvoidFliker()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            return true;
        }


        /// <summary>
        /// Unlike the default constructor, this one calls neither DoAvoidFliker nor InitializeUI
        /// and does not create m_lstOfFolders. It decides demo or full mode from the arguments, not
        /// from the existing flag.
        /// </summary>
        public FileSystemUIComponent(string p_LiceType, string p_actCode)
        {
            InitializeComponent();
           
            m_dataTable = new DataTable();
            objFSUICompPresenter = FileSystemUIComponentPresenter.GetPresenterInstance();
            objFSUICompPresenter.objFileSystemComponent = this;
            m_objHelper = new Helper();
            Icon fileIcon = GetFileIcon("hi", true);
          
            m_imgList.Images.Add(fileIcon);
            m_objToolTip = new ToolTip();
            // The license type is compared in upper case, so "demo" and "Demo" also match. For any
            // other type, Common.IsDemoVersion keeps whatever value it already had.
            if (p_LiceType.ToUpper() == "DEMO")
            {
                // Only the codes "100" and "101" set the mode; any other code calls
                // CloseAllProcess instead, and the flag is left unchanged.
                if (p_actCode == "100" || p_actCode == "101")
                {
                    Common.IsDemoVersion = true;
                }
                else
                {
                    CloseAllProcess();
                }
            }
            else if (p_LiceType.ToUpper() == "FULL")
            {
                if (p_actCode == "100" || p_actCode == "101")
                {
                    Common.IsDemoVersion = false;
                }
                else
                {
                    CloseAllProcess();
                }
                // This check is separate from the one above, so for a FULL license the code "101"
                // both sets full mode and shows the activation message.
                if (p_actCode == "101")
                {
                    SysFramework.Tools.SysUtil.ShowAlert(Common.AppSettings.Company + " " + Common.AppSettings.Product, "License activated successfully.");
                }
                

            }

            // The mode decided above controls the buy, upgrade and checkbox settings, in the same
            // way as the default constructor's full-mode branch.
            if (Common.IsDemoVersion)
            {
                toolStrpBtn_Buy.Visible = true;
                toolStripMenuItemBuy.Visible = true;
                
            }
            else
            {
                toolStrpBtn_Buy.Visible = false;
                toolStripMenuItemBuy.Visible = false;
                sysTreeViewExplore.CheckBoxes = true;
                toolStrpBtn_UpgradeToPro.Visible = false;
                upgradeToolStripMenuItem.Visible = false;
            }


        }

        /// <summary>
        /// Ends every running process whose name starts with the ExeName setting from app.config.
        /// Any exception, including one from a process that cannot be killed, stops the loop and is
        /// swallowed, so later matching processes may survive.
        /// </summary>
        private void CloseAllProcess()
        {
            try
            {
                string sExeName = System.Configuration.ConfigurationManager.AppSettings["ExeName"];
                Process[] ps = Process.GetProcesses();
                foreach (Process p in ps)
                {
                    if (p.ProcessName.StartsWith(sExeName))
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception)
          { }
           
        }

        #endregion

        #region EVENT HANDLER
        /// <summary>
        /// Load event of the form
        /// </summary>
        /// <param name="sender">System's Object</param>
        /// <param name="e">System's Events</param>
        /// 
        private void FileSystemUIComponent_Load(object sender, EventArgs e)
        {
            string strProjDir = null;
            string strVersion = string.Empty;
            string strVerSuffix = "(Full Version)";
            string strDemoVerSuffix = "(Demo Version)";
            

            // The suffix depends on the demo flag. For example, a Version setting of "v1.0" in
            // demo mode gives "v1.0 (Demo Version)" at the end of the title.
            strVersion = Settings.GetSettingValue("Version");

            if (Common.IsDemoVersion)
            {
                strVersion = strVersion + " " + strDemoVerSuffix;
            }
            else
            {
                strVersion = strVersion + " " + strVerSuffix;
            }

            try
            {
                sysTableLayoutPanel_Top.Refresh();
                string strTitle = Classes.Settings.GetSettingValue("Company") + " " + Classes.Settings.GetSettingValue("Product") + " " + strVersion;
                
                // The Move handler is attached here rather than in the constructor, so it is added
                // each time Load runs.
                this.Move += new EventHandler(FileSystemUIComponent_Move);
                this.Text = strTitle;
                // The instance is discarded right away, so only the effects of Common's
                // constructor matter here.
                new Common();
                // Label texts are loaded before the partition view is built, so the views created
                // below pick up the localized strings.
                objFSUICompPresenter.ReadFormLabelsFromResourceFile();

                // Starts the asynchronous partition listing; Load carries on without waiting for
                // getAllPartitions to finish.
                getPartitionView();
                exNavigationBar_Click(sender, e);

                strProjDir = System.Reflection.Assembly.GetExecutingAssembly().Location;
                strProjDir = strProjDir.Substring(0, strProjDir.LastIndexOf(Path.DirectorySeparatorChar));

               

                strProjDir = strProjDir + Path.DirectorySeparatorChar + @"Images" + Path.DirectorySeparatorChar
                   + Common.WelcomeImageName;
                
                // Created only if nothing has created it yet, before InitializeTreeView runs.
                if (m_objExploreUsrCntrl == null)
                    m_objExploreUsrCntrl = new ExploreUsrCntrl();
                InitializeTreeView();
                SetFormBounds();
                // Runs the presenter's prerequisite check with its flag set to true.
                objFSUICompPresenter.CheckPreRequisiteClick(true);
                
                Common.ReadXmlFile("StorageReader.xml");

                // The Tmp folder beside the entry assembly is deleted with all its contents. A
                // failure is ignored so that the Out folder below is still tried.
                string strDir = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar + "Tmp";
                try
                {
                    if (Directory.Exists(strDir))
                        Directory.Delete(strDir,true);
                }
                catch { }
                // The Out folder is handled the same way, with its own try so that its failure
                // does not skip the temp-folder cleanup that follows.
                strDir = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar + "Out";
                try
                {
                    if (Directory.Exists(strDir))
                        Directory.Delete(strDir,true);
                }
                catch { }
                // to delete the data from tempfolder
                this.DeleteTempFolderContent();
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged rather than rethrown, so the steps
                // after the failing one are skipped but the form still opens.
                LogError(ex);
            }

            // This is outside the try, so it runs even when the setup above fails.
            ValidateLabelScanningText();
        }

         
        /// <summary>
        /// Getting All Partion From System (Visible to User)
        /// </summary>
        private void getPartitionView()
        {
            try
            {
                // A previous partition view is removed before a new one is built, so Refresh does
                // not stack views in panel_Body. The focus it may hold goes back to the body, so
                // that a click on a Scan button of the new view focuses that button.
                if (m_partView != null)
                {
                    this.panel_Body.Controls.Remove(m_partView);
                    this.panel_Body.Focus();
                }

                // While partitions are being read, the busy control fills the body in place of the
                // split container. Extraction, the deleted-count display and navigation are
                // disabled or hidden until the view is ready.
                f_objPartBusyCntrl = new PartitionViewBusyControl();
                toolStripBtn_Extract.Visible = false;
                ExtractToolStripMenuItem.Visible = false;

                this.panel_Body.Controls.Remove(nonFlickerSplitContainer_Navigate);
                f_objPartBusyCntrl.Dock = DockStyle.Fill;
                sysLabelDeleted.Visible = false;
                sysPanelBottomPicture.Visible = false;




                toolStrpBtnRefresh.Enabled = false;
                toolStripBtnBack.Enabled = false;
                toolStripBtnForward.Enabled = false;
                this.panel_Body.Controls.Add(f_objPartBusyCntrl);
                m_partView = new PartitionViewUsrCntrl();
                // On a freshly created control the removals find nothing to remove, so each
                // handler ends up subscribed exactly once.
                m_partView.eGetPartitionForScan -= new PartitionViewUsrCntrl.GetPartitionForScan(m_partView_eGetPartitionForScan);
                m_partView.eGetPartitionFormattedScan -= new PartitionViewUsrCntrl.GetPartitionFormattedScan(m_partView_eGetPartitionFormattedScan);
                m_partView.eGetPartitionForScan += new PartitionViewUsrCntrl.GetPartitionForScan(m_partView_eGetPartitionForScan);
                m_partView.eGetPartitionFormattedScan += new PartitionViewUsrCntrl.GetPartitionFormattedScan(m_partView_eGetPartitionFormattedScan);
                // A new worker is created on each call, so the IsBusy check below is always false
                // for it. getAllPartitions runs on a pool thread, and the completion handler is
                // raised back on the UI thread that started the worker.
                _bkWorker = new System.ComponentModel.BackgroundWorker();
                _bkWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(getAllPartitions);
                _bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackGrndWrkrGetAllPartitionCompleted);
                if (!_bkWorker.IsBusy)//async
                    _bkWorker.RunWorkerAsync();
                
            }
            catch (Exception ex)
            {
                // A failure while building the view is logged. In that case the busy control may
                // stay in place and the navigation buttons stay disabled.
                LogError(ex);
            }
        }
#endregion EVENT HANDLER
    }
}
