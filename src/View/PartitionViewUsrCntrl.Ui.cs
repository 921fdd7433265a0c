/*
 * Shows a set of partitions as large icons in a list split into hard disk, removable storage and
 * network groups, with a Scan and a Formatted Scan button laid over each item and a property grid
 * showing the selected partition. initialiZePartitions stores the array in m_PartInfo and builds
 * the items. Scroll, resize and key handlers dispose every button and recreate it from the current
 * item positions, which keeps both button lists in the same order as driveLstView.Items. A button
 * click, the right-click Scan entry or a double-click turns the item text back into a drive letter
 * through getSinglePartition. It then raises eGetPartitionForScan or eGetPartitionFormattedScan
 * with the matching partition, or with null when none matches. Most methods catch their own
 * exceptions and log the message and stack trace rather than rethrowing.
 */
using TORTEZA.FileSystemItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
namespace TORTEZA.FileSystemUIComponent.View
{
    public partial class PartitionViewUsrCntrl : UserControl
    {
        /// <summary>
        /// The item under the pointer at the last mouse press, or null when that press hit no item;
        /// read by the Scan menu entry and by double-click.
        /// </summary>
        private System.Windows.Forms.ListViewItem m_Item;
        /// <summary>
        /// Four 125x125 images; their indices 0 to 3 are the image indices passed when items are
        /// created (C: partition, other fixed partition, removable, network).
        /// </summary>
        public ImageList f_ImgList;
        /// <summary>
        /// The array last passed to initialiZePartitions; getSinglePartition searches it by drive
        /// letter, so lookups find nothing useful before it is set.
        /// </summary>
        public PartitionInfo[] m_PartInfo;
        internal List<string> m_ObjPropList;
        /// <summary>
        /// Win32 SendMessage, used by ListViewItem_SetSpacing to send a message directly to the
        /// list view's window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        private PropertyGrid m_objPropertyGrid;
        private Button m_ObjBtn;
        /// <summary>
        /// Set true while initialiZePartitions runs and reset in its finally block, even when the
        /// rebuild fails.
        /// </summary>
        private bool m_blCurrentProcess;
        /// <summary>
        /// Scan buttons, one per list item after a rebuild, in driveLstView.Items order;
        /// getDriveText maps a button's index to the item at the same index.
        /// </summary>
        private List<Button> m_listButton;
        /// <summary>
        /// Formatted Scan buttons, kept parallel to driveLstView.Items in the same way and read by
        /// getFromattedDriveText.
        /// </summary>
        private List<Button> m_FormateddScanButtonList;

        public PartitionViewUsrCntrl()
        {
            // InitializeComponent must run first because setPropertyGridView adds to
            // pnlPropertyView and fillImageList assigns to driveLstView, both created there; the
            // grid must also exist before setPropertyGridView docks it.
            InitializeComponent();
            this.m_objPropertyGrid = new PropertyGrid();
            setPropertyGridView();
            fillImageList();
            m_ObjPropList = new List<string>();
            addPropList();
            m_listButton = new List<Button>();
            m_FormateddScanButtonList = new List<Button>();
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Read when the window handle is created, so the extra extended style bit applies
                // to every handle this control gets.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }
        public int MakeLong(short lowPart, short highPart)
        {
            // The low part is cast to ushort so a negative value is not sign-extended into the
            // high word; for example 190 and 190 give 190 | (190 << 16) = 12452030.
            return (int)(((ushort)lowPart) | (uint)(highPart << 16));
        }
        public void ListViewItem_SetSpacing(ListView listview, short leftPadding, short topPadding)
        {
            try
            {
                // Reading Handle creates the list view's window if needed; the SendMessage result
                // is ignored, so only thrown exceptions reach the log.
                SendMessage(listview.Handle, 4149, IntPtr.Zero, (IntPtr)MakeLong(leftPadding, topPadding));
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }

        }

        private void setPropertyGridView()
        {
            try
            {
                this.m_objPropertyGrid.Dock = DockStyle.Fill;
                // The only place the property grid joins the control tree; it fills the right-hand
                // panel.
                this.pnlPropertyView.Controls.Add(this.m_objPropertyGrid);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void ActiveControl_MouseClick(object sender, MouseEventArgs e)
        {

        }
        public delegate void GetPartitionForScan(PartitionInfo p_PartInfo);
        /// <summary>
        /// Subscribers receive the partition found by getSinglePartition, which is null when the
        /// clicked text holds no matching letter.
        /// </summary>
        public event GetPartitionForScan eGetPartitionForScan;

        public delegate void GetPartitionFormattedScan(PartitionInfo p_PartInfo);
        public event GetPartitionFormattedScan eGetPartitionFormattedScan;

        public void initialiZePartitions(PartitionInfo[] p_ObjPartInfo)
        {
            try
            {
                m_blCurrentProcess = true;
                // Old buttons are disposed before the lists are cleared; clearing first would drop
                // them without disposing them or their fonts.
                releaseButtonList();
                m_listButton.Clear();
                m_FormateddScanButtonList.Clear();
                driveLstView.Clear();
                // A null array is only logged here; the foreach below then throws, and the catch
                // ends the rebuild with the list left empty.
                if (p_ObjPartInfo != null)
                {
                    Common.LogFile.Error("Count :" + p_ObjPartInfo.Length);
                }
                else
                {
                    Common.LogFile.Error("Count : is Zero");
                }

                // Kept so later clicks can map item text back to a PartitionInfo.
                m_PartInfo = p_ObjPartInfo;

                // Groups are addressed by index below: 0 for hard disks, 1 for removable storage,
                // 2 for network locations.
                driveLstView.Groups.Add(new System.Windows.Forms.ListViewGroup("Hard Disk Drives", HorizontalAlignment.Left));
                driveLstView.Groups.Add(new System.Windows.Forms.ListViewGroup("Devices With Removable Storage", HorizontalAlignment.Left));
                driveLstView.Groups.Add(new System.Windows.Forms.ListViewGroup("Network Location", HorizontalAlignment.Left));
                ListViewGroup lsvg = null;

                foreach (PartitionInfo info in p_ObjPartInfo)
                {
                    LogPartitionInfo(info);

                    // Media types and labels are compared exactly and case-sensitively; a
                    // partition whose type matches none of the five strings gets no item.
                    if (string.Equals(info.DeviceMediaType, "Fixed hard disk media") || string.Equals(info.DeviceMediaType, "Solid State Drive"))
                    {
                        if (!string.Equals(info.PartitionLabel, "System Reserved"))
                        {
                            lsvg = driveLstView.Groups[0];
                            ListViewItem item = null;
                            // Image 0 marks the C: partition, in either letter case since the
                            // letter is upper-cased first; other lettered fixed partitions use
                            // image 1.
                            if (!string.IsNullOrEmpty(info.PartitionLetter) && info.PartitionLetter.ToUpper() == "C:")
                            {
                                item = new ListViewItem(info.PartitionLabel + " (" + info.PartitionLetter + ")", 0, lsvg);
                                item.ToolTipText = "Right-click a partition to scan";
                            }
                            else if (!string.IsNullOrEmpty(info.PartitionLetter))
                            {
                                item = new ListViewItem(info.PartitionLabel + " (" + info.PartitionLetter + ")", 1, lsvg);
                                item.ToolTipText = "Right-click a partition to scan";
                            }
                            else
                            {
                                // no partition letter then ignore the drive e.g : system reserved
                                continue;
                            }

                            // Only the colour changes; the item still gets both buttons and can be
                            // scanned.
                            if (string.Equals(info.PartitionLabelWMI, "Lost-Partition"))
                            {
                                item.ForeColor = Color.Red;
                            }

                            driveLstView.Items.Add(item);
                            // Sent again after every add with 190 for both values, which MakeLong
                            // packs to 12452030.
                            this.ListViewItem_SetSpacing(this.driveLstView, 190, 190);
                            // These buttons are placed from the item's position at this moment;
                            // the full rebuild at the end of the method replaces them.
                            this.AddButtonToListView(item);
                            this.SetFormattedScanButtonStyle(item);
                        }
                    }
                    else if (String.Equals(info.DeviceMediaType, "Removable Media") || String.Equals(info.DeviceMediaType, "External hard disk media"))
                    {
                        // This changes the label on the object itself, which m_PartInfo also
                        // holds, so the property grid and event subscribers see the WMI label too.
                        if (!string.IsNullOrEmpty(info.PartitionLabelWMI))
                            info.PartitionLabel = info.PartitionLabelWMI;

                        lsvg = driveLstView.Groups[1];
                        ListViewItem item = null;

                        if (!string.IsNullOrEmpty(info.PartitionLetter))
                        {
                            item = new ListViewItem(info.PartitionLabel + " (" + info.PartitionLetter + ")", 2, lsvg);
                            item.ToolTipText = "Right-click a partition to scan";
                        }
                        else if (!string.IsNullOrEmpty(info.PartitionLabel))
                        {
                            // This branch runs only when PartitionLetter is empty, so the text
                            // is the label alone. getSinglePartition matches by letter, so it
                            // cannot match any partition for this item.
                            item = new ListViewItem(info.PartitionLabel, 2, lsvg);
                            item.ToolTipText = "Right-click a partition to scan";
                        }
                        else
                        {
                            // This text has no "(", so getSinglePartition takes its first two
                            // characters "Pa", finds no partition and the scan events receive
                            // null.
                            item = new ListViewItem("Partition", 2, lsvg);
                            item.ToolTipText = "Right-click a partition to scan";
                        }
                        driveLstView.Items.Add(item);
                        this.ListViewItem_SetSpacing(this.driveLstView, 190, 190);
                        this.AddButtonToListView(item);
                        this.SetFormattedScanButtonStyle(item);
                    }
                    else if (String.Equals(info.DeviceMediaType, "Network Media"))
                    {
                        lsvg = driveLstView.Groups[2];
                        // Network partitions without a letter get no item, and lettered ones get
                        // no buttons or tooltip here, though the rebuild at the end gives them
                        // both buttons.
                        if (!string.IsNullOrEmpty(info.PartitionLetter))
                        {
                            driveLstView.Items.Add(new ListViewItem(info.PartitionLabel + " (" + info.PartitionLetter + ")", 3, lsvg));
                        }
                    }
                }
                driveLstView.View = System.Windows.Forms.View.LargeIcon;
                // Needs at least one item in the hard disk group; otherwise this throws, the catch
                // logs it and the property display, refresh and button rebuild below are skipped.
                driveLstView.Groups[0].Items[0].Selected = true;
                this.showPartitionProperties(driveLstView.Groups[0].Items[0].Text);
                driveLstView.Refresh();
                // Rebuilds both button sets from driveLstView.Items in order, so button index i
                // matches item index i, which the click handlers rely on.
                this.driveLstView_Resize(null, null);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
            finally
            {
                m_blCurrentProcess = false;
            }

        }

        /// <summary>
        /// LogPartitionInfo
        /// </summary>
        /// <param name="info"></param>
        private void LogPartitionInfo(PartitionInfo info)
        {
            try
            {
                // Only non-empty fields are written, each on its own line and all at Error level.
                if (!string.IsNullOrEmpty(info.DeviceMediaType))
                {
                    Common.LogFile.Error("Media Type :" + info.DeviceMediaType);
                }
                if (!string.IsNullOrEmpty(info.PartitionLabel))
                {
                    Common.LogFile.Error("PartitionLabel :" + info.PartitionLabel);
                }
                if (!string.IsNullOrEmpty(info.PartitionLabelWMI))
                {
                    Common.LogFile.Error("PartitionLabelWMI :" + info.PartitionLabelWMI);
                }
                if (!string.IsNullOrEmpty(info.PartitionLetter))
                {
                    Common.LogFile.Error("PartitionLetter :" + info.PartitionLetter);
                }
                if (!string.IsNullOrEmpty(info.DeviceModel))
                {
                    Common.LogFile.Error("DeviceModel :" + info.DeviceModel);
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// AddButtonToListView
        /// </summary>
        /// <param name="f_Item"></param>
        internal void AddButtonToListView(ListViewItem f_Item)
        {
            try
            {
                Point pt = f_Item.Position;
                Button buttonItem = new Button();
                // For an item at (10, 5) with position 0 the button lands at (-10, 150); being 50
                // wide it ends at X + 30, exactly where the Formatted Scan button starts.
                buttonItem.Location = new Point(pt.X - 20, pt.Y + 145 - driveLstView.position);
                buttonItem.Text = "Scan";
                buttonItem.FlatStyle = FlatStyle.Flat;
                // Each button gets its own bold font, which releaseButtonList disposes along with
                // the button.
                buttonItem.Font = new Font(buttonItem.Font, FontStyle.Bold);
                buttonItem.BackColor = Color.Green;
                buttonItem.ForeColor = Color.White;
                buttonItem.Size = new Size(50, 23);
                buttonItem.Click += new EventHandler(btnScan_Click);
                // Added to the list view's own controls so it moves with the list's client area
                // and sits above the item after BringToFront.
                this.driveLstView.Controls.Add(buttonItem);
                buttonItem.BringToFront();
                m_listButton.Add(buttonItem);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }

        }

        private void SetFormattedScanButtonStyle(ListViewItem f_Item)
        {
            try
            {
                Point pt = f_Item.Position;
                Button buttonItem = new Button();
                // Starts at X + 30, right after the 50-pixel Scan button, on the same row.
                buttonItem.Location = new Point(pt.X + 30, pt.Y + 145 - driveLstView.position);
                buttonItem.Text = "Formatted Scan";
                buttonItem.FlatStyle = FlatStyle.Flat;
                buttonItem.Font = new Font(buttonItem.Font, FontStyle.Bold);
                buttonItem.BackColor = Color.Tomato;
                buttonItem.ForeColor = Color.White;
                buttonItem.Size = new Size(107, 23);
                buttonItem.Click += new EventHandler(btnFormattedScan_Click);
                this.driveLstView.Controls.Add(buttonItem);
                buttonItem.BringToFront();
                m_FormateddScanButtonList.Add(buttonItem);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }

        }

        private void btnFormattedScan_Click(object sender, EventArgs e)
        {
            PartitionInfo f_objDriveInfo = null;
            try
            {
                // Clicking a button focuses it before Click fires, so the focused button
                // identifies which item was clicked.
                string f_strLabel = this.getFromattedDriveText();
                if (driveLstView.ContextMenuStrip != null && driveLstView.ContextMenuStrip.Items.Count > 0)
                {
                    driveLstView.ContextMenuStrip.Items.Clear();
                }
                // Null when the text holds no matching letter; subscribers are still called with
                // that null.
                f_objDriveInfo = getSinglePartition(ref f_strLabel);
                if (null != m_ObjBtn)
                {
                    m_ObjBtn.Dispose();
                }
                // Raised only when at least one handler is attached.
                if (null != eGetPartitionFormattedScan)
                {
                    eGetPartitionFormattedScan(f_objDriveInfo);
                }
            }
            catch (Exception E)
            {
                Common.LogFile.Error(E.Message);
                Common.LogFile.Error(E.StackTrace);
            }
        }

        private void fillImageList()
        {
            try
            {
                f_ImgList = new ImageList();
                // Images are added in index order 0 to 3, matching the image indices used in
                // initialiZePartitions.
                f_ImgList.ImageSize = new Size(125, 125);
                f_ImgList.Images.Add(TORTEZA.FileSystemUIComponent.Properties.Resources.CDriveImage);
                f_ImgList.Images.Add(TORTEZA.FileSystemUIComponent.Properties.Resources.DiskDrive);
                f_ImgList.Images.Add(TORTEZA.FileSystemUIComponent.Properties.Resources.removableDisk);
                f_ImgList.Images.Add(TORTEZA.FileSystemUIComponent.Properties.Resources.networkDrive);
                this.driveLstView.LargeImageList = f_ImgList;
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            PartitionInfo f_objDriveInfo = null;
            try
            {
                // When no Scan button is focused this is empty; getSinglePartition then computes
                // Substring(0, 2) on "", throws, logs and returns null, and the event still fires
                // with null.
                string f_strLabel = this.getDriveText();
                if (driveLstView.ContextMenuStrip != null && driveLstView.ContextMenuStrip.Items.Count > 0)
                {
                    driveLstView.ContextMenuStrip.Items.Clear();
                }
                f_objDriveInfo = getSinglePartition(ref f_strLabel);
                if (null != m_ObjBtn)
                {
                    m_ObjBtn.Dispose();
                }
                if (null != eGetPartitionForScan)
                {
                    eGetPartitionForScan(f_objDriveInfo);
                }
            }
            catch (Exception E)
            {
                Common.LogFile.Error(E.Message);
                Common.LogFile.Error(E.StackTrace);
            }
        }

        private string getDriveText()
        {
            string f_strVal = string.Empty;
            try
            {
                for (int i = 0; i < m_listButton.Count; i++)
                {
                    // Index i is used on driveLstView.Items directly, so this depends on the
                    // button list being in item order.
                    if (m_listButton[i].Focused)
                    {
                        f_strVal = driveLstView.Items[i].Text;
                    }
                }

            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
            return f_strVal;
        }

        private string getFromattedDriveText()
        {
            string f_strVal = string.Empty;
            try
            {
                for (int i = 0; i < m_FormateddScanButtonList.Count; i++)
                {
                    if (m_FormateddScanButtonList[i].Focused)
                    {
                        f_strVal = driveLstView.Items[i].Text;
                    }
                }

            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
            return f_strVal;
        }

        private void f_ObjToolStrip_Click(object sender, EventArgs e)
        {
            PartitionInfo f_objDriveInfo = null;
            try
            {
                // m_Item is set by driveLstView_MouseDown. When no item was hit, this throws and
                // the catch logs it without raising the event.
                string f_strLabel = m_Item.Text;
                // Clearing the entries leaves the menu attached; the next right-button press
                // replaces it.
                if (driveLstView.ContextMenuStrip != null && driveLstView.ContextMenuStrip.Items.Count > 0)
                {
                    driveLstView.ContextMenuStrip.Items.Clear();
                }
                f_objDriveInfo = getSinglePartition(ref f_strLabel);
                if (null != m_ObjBtn)
                {
                    m_ObjBtn.Dispose();
                }
                if (null != eGetPartitionForScan)
                {
                    eGetPartitionForScan(f_objDriveInfo);
                }
            }
            catch (Exception E)
            {
                Common.LogFile.Error(E.Message);
                Common.LogFile.Error(E.StackTrace);
            }
        }

        /// <summary>
        /// Removes m_ObjBtn from the list's controls without disposing it, then empties any context
        /// menu entries.
        /// </summary>
        private void DriveLstView_Click(object sender, EventArgs e)
        {
            try
            {
                if (null != m_ObjBtn)
                {
                    driveLstView.Controls.Remove(m_ObjBtn);
                }
                if (driveLstView.ContextMenuStrip != null && driveLstView.ContextMenuStrip.Items.Count > 0)
                {
                    driveLstView.ContextMenuStrip.Items.Clear();
                }
            }
            catch (Exception E)
            {
                Common.LogFile.Error(E.Message);
                Common.LogFile.Error(E.StackTrace);
            }
        }

        private void showPartitionProperties(string p_strVal)
        {
            PartitionInfo f_objPartInfo = null;
            try
            {
                f_objPartInfo = this.getSinglePartition(ref p_strVal);
                // A null partition leaves the grid with no selected object, so it shows no
                // properties.
                this.m_objPropertyGrid.SelectedObject = f_objPartInfo;
                m_objPropertyGrid.ToolbarVisible = true;
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private PartitionInfo getSinglePartition(ref string strVal)
        {
            PartitionInfo f_objPartInfo = null;
            try
            {
                // Takes the two characters after the last "("; for "Data (D:)" that is index 5, so
                // Substring(6, 2) gives "D:", which also replaces the caller's string through ref.
                strVal = strVal.Substring(strVal.LastIndexOf("(") + 1, 2);
                // If m_PartInfo is null this throws, the catch logs it and null is returned.
                foreach (PartitionInfo Info in m_PartInfo)
                {
                    // Exact, case-sensitive comparison; the first matching partition wins.
                    if (!string.IsNullOrEmpty(Info.PartitionLetter) && Info.PartitionLetter == strVal)
                    {
                        f_objPartInfo = Info;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }

            return f_objPartInfo;
        }

        private void addPropList()
        {
            // Filled once from the constructor, in this fixed order.
            m_ObjPropList.Add("FileSystemType");
            m_ObjPropList.Add("DeviceModel");
            m_ObjPropList.Add("DeviceMediaType");
            m_ObjPropList.Add("DeviceModel");
            m_ObjPropList.Add("DeviceSize");
            m_ObjPropList.Add("FreeSpace");
            m_ObjPropList.Add("TotalSpace");
            m_ObjPropList.Add("BytesPerCluster");
            m_ObjPropList.Add("BytesPerSectors");
            m_ObjPropList.Add("SectorsPerCluster");
            m_ObjPropList.Add("PartitionLetter");
        }

        /// <summary>
        /// Disposing a button also removes it from driveLstView.Controls, but does not free the
        /// bold font each button was given, so that font is disposed after it. The lists themselves
        /// are cleared by the rebuild methods that follow.
        /// </summary>
        private void releaseButtonList()
        {
            try
            {
                // An exception on one button ends both loops; the catch logs it and the rest stay
                // undisposed.
                for (int i = 0; i < m_listButton.Count; i++)
                {
                    Font f_Font = m_listButton[i].Font;
                    m_listButton[i].Dispose();
                    f_Font.Dispose();
                }
                for (int i = 0; i < m_FormateddScanButtonList.Count; i++)
                {
                    Font f_Font = m_FormateddScanButtonList[i].Font;
                    m_FormateddScanButtonList[i].Dispose();
                    f_Font.Dispose();
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void driveLstView_Resize(object sender, EventArgs e)
        {
            try
            {
                // Release must come first: the rebuild methods clear the lists before refilling
                // them, so reversing the order would lose the old buttons without disposing them.
                releaseButtonList();
                SetButtonStyle();
                SetFormattedScanButtonStyle();
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void driveLstView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Reuses the Scan menu action, which reads m_Item set by the MouseDown that came
                // before the double-click.
                f_ObjToolStrip_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void driveLstView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Mono raises MouseMove over the list while its menu is open, so an open menu keeps
                // its entry.
                if (driveLstView.ContextMenuStrip != null && !driveLstView.ContextMenuStrip.Visible && driveLstView.ContextMenuStrip.Items.Count > 0)
                {
                    driveLstView.ContextMenuStrip.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void driveLstView_MouseDown(object sender, MouseEventArgs e)
        {
            string f_strVal;
            try
            {
                if (null != m_ObjBtn)
                {
                    driveLstView.Controls.Remove(m_ObjBtn);
                }
                // Null when the press hits empty space.
                m_Item = driveLstView.GetItemAt(e.X, e.Y);
                if (driveLstView.ContextMenuStrip != null && driveLstView.ContextMenuStrip.Items.Count > 0)
                {
                    driveLstView.ContextMenuStrip.Items.Clear();
                }
                if (MouseButtons.Right == e.Button)
                {
                    // A new menu holding one Scan entry is created on each right button press and
                    // attached to the list before Mono shows it. Mouse movement while it is closed
                    // or the next click clears its items. The menu it replaces is disposed, once
                    // closed if it is still shown.
                    ContextMenuStrip f_ObjContextMenu = new ContextMenuStrip();
                    ToolStripMenuItem f_ObjToolStrip = new ToolStripMenuItem("Scan");
                    f_ObjToolStrip.Image = TORTEZA.FileSystemUIComponent.Properties.Resources.scan;
                    f_ObjToolStrip.Click += new EventHandler(f_ObjToolStrip_Click);
                    ContextMenuStrip f_ObjOldMenu = driveLstView.ContextMenuStrip;
                    if (f_ObjOldMenu != null && f_ObjOldMenu.Visible)
                    {
                        f_ObjOldMenu.Closed += delegate { f_ObjOldMenu.Dispose(); };
                    }
                    else if (f_ObjOldMenu != null)
                    {
                        f_ObjOldMenu.Dispose();
                    }
                    this.driveLstView.ContextMenuStrip = f_ObjContextMenu;
                    driveLstView.ContextMenuStrip.Items.Add(f_ObjToolStrip);
                }
                // With no item under the pointer this throws, the catch logs it and the property
                // grid keeps its previous partition, though any new right-click menu is already
                // attached.
                f_strVal = m_Item.Text;
                this.showPartitionProperties(f_strVal);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void driveLstView_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                releaseButtonList();
                SetButtonStyle();
                SetFormattedScanButtonStyle();
                // Processes pending window messages so the new buttons are handled before the
                // handler returns.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void SetButtonStyle()
        {

            try
            {
                // Clears without disposing, so callers run releaseButtonList first.
                m_listButton.Clear();
                foreach (ListViewItem f_Item in driveLstView.Items)
                {
                    Point pt = f_Item.Position;
                    Button buttonItem = new Button();
                    // Same offsets as AddButtonToListView, recomputed from each item's current
                    // position.
                    buttonItem.Location = new Point(pt.X - 20, pt.Y + 145 - driveLstView.position);
                    buttonItem.Text = "Scan";
                    buttonItem.FlatStyle = FlatStyle.Flat;
                    buttonItem.Font = new Font(buttonItem.Font, FontStyle.Bold);
                    buttonItem.BackColor = Color.Green;
                    buttonItem.ForeColor = Color.White;
                    buttonItem.Size = new Size(50, 23);
                    buttonItem.Click += new EventHandler(btnScan_Click);
                    this.driveLstView.Controls.Add(buttonItem);
                    buttonItem.BringToFront();
                    m_listButton.Add(buttonItem);
                }

            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void SetFormattedScanButtonStyle()
        {
            try
            {
                m_FormateddScanButtonList.Clear();
                foreach (ListViewItem f_Item in driveLstView.Items)
                {
                    Point pt = f_Item.Position;
                    Button buttonItem = new Button();
                    // Same offsets as the single-item version, placed beside each item's Scan
                    // button.
                    buttonItem.Location = new Point(pt.X + 30, pt.Y + 145 - driveLstView.position);
                    buttonItem.Text = "Formatted Scan";
                    buttonItem.FlatStyle = FlatStyle.Flat;
                    buttonItem.Font = new Font(buttonItem.Font, FontStyle.Bold);
                    buttonItem.BackColor = Color.Tomato;
                    buttonItem.ForeColor = Color.White;
                    buttonItem.Size = new Size(107, 23);
                    buttonItem.Click += new EventHandler(btnFormattedScan_Click);
                    this.driveLstView.Controls.Add(buttonItem);
                    buttonItem.BringToFront();
                    m_FormateddScanButtonList.Add(buttonItem);
                }

            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        private void driveLstView_KeyUp(object sender, KeyEventArgs e)
        {
            // Key presses can move the selection and scroll the list, so both button sets are
            // recreated at their new positions.
            releaseButtonList();
            SetButtonStyle();
            SetFormattedScanButtonStyle();
            driveLstView.Refresh();
        }

        private void driveLstView_KeyDown(object sender, KeyEventArgs e)
        {
            // Does the same rebuild as KeyUp, so each key press rebuilds the buttons twice.
            releaseButtonList();
            SetButtonStyle();
            SetFormattedScanButtonStyle();
            driveLstView.Refresh();
        }
    }
}
