namespace EJfman
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("ECR");
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openToolStripButton = new System.Windows.Forms.ToolStripSplitButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.downloadToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.uploadToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.rangeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.portToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.speedToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.findToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.right_alignToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.waitToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.verToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.col_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ip = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_port = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_var = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_tid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_mk = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_gen = new System.Windows.Forms.DataGridViewButtonColumn();
            this.col_clear = new System.Windows.Forms.DataGridViewButtonColumn();
            this.col_test = new System.Windows.Forms.DataGridViewButtonColumn();
            this.col_middleware = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_acq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator2,
            this.downloadToolStripButton,
            this.toolStripButton1,
            this.toolStripSeparator4,
            this.toolStripSeparator6,
            this.uploadToolStripButton,
            this.toolStripSeparator3,
            this.deleteToolStripButton,
            this.toolStripSeparator5,
            this.rangeToolStripButton,
            this.toolStripLabel1,
            this.portToolStripComboBox,
            this.toolStripSeparator1,
            this.toolStripLabel2,
            this.speedToolStripComboBox,
            this.findToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(876, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripButton.Image")));
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newToolStripButton.Text = "&Clear";
            this.newToolStripButton.Click += new System.EventHandler(this.newToolStripButton_Click);
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripButton.Image")));
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new System.Drawing.Size(32, 22);
            this.openToolStripButton.Text = "&Open";
            this.openToolStripButton.ButtonClick += new System.EventHandler(this.openToolStripButton_ButtonClick);
            this.openToolStripButton.DropDownOpening += new System.EventHandler(this.openToolStripButton_DropDownOpening);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // downloadToolStripButton
            // 
            this.downloadToolStripButton.Image = global::EJfman.Properties.Resources.FillDownHS;
            this.downloadToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.downloadToolStripButton.Name = "downloadToolStripButton";
            this.downloadToolStripButton.Size = new System.Drawing.Size(79, 22);
            this.downloadToolStripButton.Text = "From ECR";
            this.downloadToolStripButton.ToolTipText = "Download from ECR";
            this.downloadToolStripButton.Click += new System.EventHandler(this.downloadToolStripButton_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::EJfman.Properties.Resources.RefreshDocViewHS;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(45, 22);
            this.toolStripButton1.Text = "DIR";
            this.toolStripButton1.ToolTipText = "Read Directory";
            this.toolStripButton1.Visible = false;
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator4.Visible = false;
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // uploadToolStripButton
            // 
            this.uploadToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("uploadToolStripButton.Image")));
            this.uploadToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.uploadToolStripButton.Name = "uploadToolStripButton";
            this.uploadToolStripButton.Size = new System.Drawing.Size(63, 22);
            this.uploadToolStripButton.Text = "To ECR";
            this.uploadToolStripButton.ToolTipText = "Upload to ECR";
            this.uploadToolStripButton.Click += new System.EventHandler(this.uploadToolStripButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // deleteToolStripButton
            // 
            this.deleteToolStripButton.Image = global::EJfman.Properties.Resources.delete;
            this.deleteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteToolStripButton.Name = "deleteToolStripButton";
            this.deleteToolStripButton.Size = new System.Drawing.Size(60, 22);
            this.deleteToolStripButton.Text = "Delete";
            this.deleteToolStripButton.ToolTipText = "Delete File";
            this.deleteToolStripButton.Visible = false;
            this.deleteToolStripButton.Click += new System.EventHandler(this.deleteToolStripButton_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator5.Visible = false;
            // 
            // rangeToolStripButton
            // 
            this.rangeToolStripButton.Image = global::EJfman.Properties.Resources.CascadeWindowsHS;
            this.rangeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rangeToolStripButton.Name = "rangeToolStripButton";
            this.rangeToolStripButton.Size = new System.Drawing.Size(73, 22);
            this.rangeToolStripButton.Text = "EJ Range";
            this.rangeToolStripButton.ToolTipText = "Download multiple receipts";
            this.rangeToolStripButton.Visible = false;
            this.rangeToolStripButton.Click += new System.EventHandler(this.rangeToolStripButton_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(32, 22);
            this.toolStripLabel1.Text = "Port:";
            // 
            // portToolStripComboBox
            // 
            this.portToolStripComboBox.DropDownWidth = 75;
            this.portToolStripComboBox.Items.AddRange(new object[] {
            "COM1",
            "COM2"});
            this.portToolStripComboBox.MaxDropDownItems = 20;
            this.portToolStripComboBox.Name = "portToolStripComboBox";
            this.portToolStripComboBox.Size = new System.Drawing.Size(75, 25);
            this.portToolStripComboBox.Sorted = true;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(42, 22);
            this.toolStripLabel2.Text = "Speed:";
            // 
            // speedToolStripComboBox
            // 
            this.speedToolStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.speedToolStripComboBox.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.speedToolStripComboBox.Name = "speedToolStripComboBox";
            this.speedToolStripComboBox.Size = new System.Drawing.Size(75, 25);
            // 
            // findToolStripButton
            // 
            this.findToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.findToolStripButton.Image = global::EJfman.Properties.Resources.ZoomHS;
            this.findToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.findToolStripButton.Name = "findToolStripButton";
            this.findToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.findToolStripButton.Text = "Search";
            this.findToolStripButton.Visible = false;
            this.findToolStripButton.Click += new System.EventHandler(this.findToolStripButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.right_alignToolStripStatusLabel,
            this.waitToolStripProgressBar,
            this.verToolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 151);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(876, 22);
            this.statusStrip1.TabIndex = 14;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.IsLink = true;
            this.toolStripStatusLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.toolStripStatusLabel1.LinkColor = System.Drawing.SystemColors.ControlText;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(27, 17);
            this.toolStripStatusLabel1.Text = "F/N";
            this.toolStripStatusLabel1.Click += new System.EventHandler(this.toolStripStatusLabel1_Click);
            // 
            // right_alignToolStripStatusLabel
            // 
            this.right_alignToolStripStatusLabel.Name = "right_alignToolStripStatusLabel";
            this.right_alignToolStripStatusLabel.Size = new System.Drawing.Size(815, 17);
            this.right_alignToolStripStatusLabel.Spring = true;
            this.right_alignToolStripStatusLabel.Text = "(fill)";
            // 
            // waitToolStripProgressBar
            // 
            this.waitToolStripProgressBar.Name = "waitToolStripProgressBar";
            this.waitToolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            this.waitToolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.waitToolStripProgressBar.Visible = false;
            // 
            // verToolStripStatusLabel
            // 
            this.verToolStripStatusLabel.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.verToolStripStatusLabel.Name = "verToolStripStatusLabel";
            this.verToolStripStatusLabel.Size = new System.Drawing.Size(19, 17);
            this.verToolStripStatusLabel.Text = "ver";
            // 
            // treeView1
            // 
            this.treeView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.ItemHeight = 18;
            this.treeView1.Location = new System.Drawing.Point(281, 170);
            this.treeView1.Name = "treeView1";
            treeNode1.Name = "Root";
            treeNode1.Text = "ECR";
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.treeView1.PathSeparator = "/";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.ShowRootLines = false;
            this.treeView1.Size = new System.Drawing.Size(57, 17);
            this.treeView1.TabIndex = 15;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
            this.treeView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "fax.bmp");
            this.imageList1.Images.SetKeyName(1, "XPfolder_closed.bmp");
            this.imageList1.Images.SetKeyName(2, "document.bmp");
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "txt";
            this.saveFileDialog1.Filter = "XML Files|*.xml";
            this.saveFileDialog1.Title = "Save Configuration";
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_name,
            this.col_ip,
            this.col_port,
            this.col_var,
            this.col_tid,
            this.col_mk,
            this.col_gen,
            this.col_clear,
            this.col_test,
            this.col_middleware,
            this.col_acq});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 25);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 50;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.Size = new System.Drawing.Size(876, 126);
            this.dataGridView1.TabIndex = 16;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView1_RowPostPaint);
            this.dataGridView1.Validating += new System.ComponentModel.CancelEventHandler(this.dataGridView1_Validating);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "txt";
            this.openFileDialog1.Filter = "XML Files|*.xml";
            this.openFileDialog1.Title = "Load Configuration";
            // 
            // col_name
            // 
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.col_name.DefaultCellStyle = dataGridViewCellStyle2;
            this.col_name.HeaderText = "Display Name";
            this.col_name.MaxInputLength = 13;
            this.col_name.Name = "col_name";
            this.col_name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_name.Width = 150;
            // 
            // col_ip
            // 
            this.col_ip.HeaderText = "IP Address";
            this.col_ip.MaxInputLength = 15;
            this.col_ip.Name = "col_ip";
            this.col_ip.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // col_port
            // 
            this.col_port.HeaderText = "IP Port";
            this.col_port.MaxInputLength = 5;
            this.col_port.Name = "col_port";
            this.col_port.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_port.Width = 60;
            // 
            // col_var
            // 
            this.col_var.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.col_var.HeaderText = "Var2";
            this.col_var.Name = "col_var";
            this.col_var.ToolTipText = "Protocol Variant 2 (Print EFT receipts)";
            this.col_var.Width = 35;
            // 
            // col_tid
            // 
            this.col_tid.HeaderText = "Terminal ID";
            this.col_tid.MaxInputLength = 8;
            this.col_tid.Name = "col_tid";
            this.col_tid.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_tid.Width = 70;
            // 
            // col_mk
            // 
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.col_mk.DefaultCellStyle = dataGridViewCellStyle3;
            this.col_mk.HeaderText = "MK (Master Key)";
            this.col_mk.MaxInputLength = 32;
            this.col_mk.Name = "col_mk";
            this.col_mk.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_mk.Visible = false;
            this.col_mk.Width = 250;
            // 
            // col_gen
            // 
            this.col_gen.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.col_gen.HeaderText = "New MK";
            this.col_gen.Name = "col_gen";
            this.col_gen.Text = "Random";
            this.col_gen.UseColumnTextForButtonValue = true;
            this.col_gen.Visible = false;
            this.col_gen.Width = 54;
            // 
            // col_clear
            // 
            this.col_clear.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.col_clear.HeaderText = "";
            this.col_clear.Name = "col_clear";
            this.col_clear.Text = "Clear";
            this.col_clear.UseColumnTextForButtonValue = true;
            this.col_clear.Visible = false;
            this.col_clear.Width = 5;
            // 
            // col_test
            // 
            this.col_test.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.col_test.HeaderText = "";
            this.col_test.Name = "col_test";
            this.col_test.Text = "Test";
            this.col_test.UseColumnTextForButtonValue = true;
            this.col_test.Visible = false;
            this.col_test.Width = 5;
            // 
            // col_middleware
            // 
            this.col_middleware.HeaderText = "Middleware";
            this.col_middleware.Name = "col_middleware";
            // 
            // col_acq
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            this.col_acq.DefaultCellStyle = dataGridViewCellStyle4;
            this.col_acq.HeaderText = "ACQ";
            this.col_acq.MaxInputLength = 3;
            this.col_acq.Name = "col_acq";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(876, 173);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EFTPOS Config";
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripComboBox portToolStripComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripComboBox speedToolStripComboBox;
        private System.Windows.Forms.ToolStripButton findToolStripButton;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton downloadToolStripButton;
        private System.Windows.Forms.ToolStripButton deleteToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripStatusLabel right_alignToolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar waitToolStripProgressBar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton rangeToolStripButton;
        private System.Windows.Forms.ToolStripStatusLabel verToolStripStatusLabel;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripSplitButton openToolStripButton;
        private System.Windows.Forms.ToolStripButton newToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton uploadToolStripButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_ip;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_port;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_var;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_tid;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_mk;
        private System.Windows.Forms.DataGridViewButtonColumn col_gen;
        private System.Windows.Forms.DataGridViewButtonColumn col_clear;
        private System.Windows.Forms.DataGridViewButtonColumn col_test;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_middleware;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_acq;
    }
}
