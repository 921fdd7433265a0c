namespace TORTEZA.FileSystemUIComponent.View
{
    partial class AllPreview
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            nonFlickerSplitContainer1 = new SysFramework.Widgets.SysMessagingPreviewList.NonFlickerSplitContainer();
            DataGridView = new SysFramework.Tools.SysDataGridView.SysPropertyGridView();
            ((System.ComponentModel.ISupportInitialize)nonFlickerSplitContainer1).BeginInit();
            nonFlickerSplitContainer1.Panel1.SuspendLayout();
            nonFlickerSplitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridView).BeginInit();
            SuspendLayout();
            // 
            // nonFlickerSplitContainer1
            // 
            nonFlickerSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            nonFlickerSplitContainer1.Location = new System.Drawing.Point(0, 0);
            nonFlickerSplitContainer1.Name = "nonFlickerSplitContainer1";
            nonFlickerSplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // nonFlickerSplitContainer1.Panel1
            // 
            nonFlickerSplitContainer1.Panel1.Controls.Add(DataGridView);
            // 
            // nonFlickerSplitContainer1.Panel2Collapsed
            // 
            nonFlickerSplitContainer1.Panel2Collapsed = true;
            nonFlickerSplitContainer1.Size = new System.Drawing.Size(694, 469);
            nonFlickerSplitContainer1.SplitterDistance = 230;
            nonFlickerSplitContainer1.TabIndex = 0;
            // 
            // dataGridView
            // 
            DataGridView.AllowUserToResizeRows = false;
            DataGridView.AllowUserToAddRows = false;
            DataGridView.AllowUserToDeleteRows = false;
            DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            DataGridView.BackgroundColor = System.Drawing.Color.White;
            DataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            DataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
            DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView.DeletedDTColumnName = ""; 
            DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            DataGridView.EnableHeadersVisualStyles = false;
            DataGridView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            DataGridView.IsMainTainDeletedProperty = false; 
            DataGridView.IsMainTainUnReadProperty = false;
            DataGridView.Location = new System.Drawing.Point(0, 0);
            DataGridView.Name = "DataGridView";
            DataGridView.PagingSize = 0; 
            DataGridView.ReadDTColumnName = ""; 
            DataGridView.ReadOnly = true;
            DataGridView.RowHeadersVisible = false;
            DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DataGridView.Size = new System.Drawing.Size(694, 469);
            DataGridView.TabIndex = 0;          
            DataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridView_CellClick);            
            DataGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(DataGridView_DataBindingComplete);
            DataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(DataGridView_RowsAdded);
            DataGridView.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(DataGridView_RowStateChanged);
            DataGridView.MouseClick += DataGridView_MouseClick;
            // 
            // AllPreview
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(nonFlickerSplitContainer1);
            Name = "AllPreview";
            Size = new System.Drawing.Size(694, 469);
            nonFlickerSplitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)nonFlickerSplitContainer1).EndInit();
            nonFlickerSplitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridView).EndInit();
            ResumeLayout(false);

        }

        #endregion
        
		private SysFramework.Widgets.SysMessagingPreviewList.NonFlickerSplitContainer nonFlickerSplitContainer1;
        private SysFramework.Tools.SysDataGridView.SysPropertyGridView DataGridView;
    }
}
