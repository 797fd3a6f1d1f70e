namespace EFTPOS_Config {
	partial class FormMain {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.openToolStripButton = new System.Windows.Forms.ToolStripSplitButton();
			this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.downloadToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.uploadToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.portToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.speedToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.findToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.gridEFT = new System.Windows.Forms.DataGridView();
			this.numberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_display_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.iPAddressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.portDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.var2DataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.col_tid = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_mk = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_middleware = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.col_acq = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.eFTPOSTerminalBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.labelSerial = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblVersion = new System.Windows.Forms.Label();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridEFT)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.eFTPOSTerminalBindingSource)).BeginInit();
			this.statusStrip1.SuspendLayout();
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
			this.toolStripSeparator6,
			this.uploadToolStripButton,
			this.toolStripSeparator3,
			this.deleteToolStripButton,
			this.toolStripLabel1,
			this.portToolStripComboBox,
			this.toolStripSeparator1,
			this.toolStripLabel2,
			this.speedToolStripComboBox,
			this.findToolStripButton});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(693, 25);
			this.toolStrip1.TabIndex = 1;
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
			this.downloadToolStripButton.Image = global::EFTPOS_Config.Properties.Resources.FillDownHS;
			this.downloadToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.downloadToolStripButton.Name = "downloadToolStripButton";
			this.downloadToolStripButton.Size = new System.Drawing.Size(79, 22);
			this.downloadToolStripButton.Text = "From ECR";
			this.downloadToolStripButton.ToolTipText = "Download from ECR";
			this.downloadToolStripButton.Click += new System.EventHandler(this.downloadToolStripButton_Click);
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
			this.deleteToolStripButton.Image = global::EFTPOS_Config.Properties.Resources.DeleteHS;
			this.deleteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.deleteToolStripButton.Name = "deleteToolStripButton";
			this.deleteToolStripButton.Size = new System.Drawing.Size(81, 22);
			this.deleteToolStripButton.Text = "Delete EFT";
			this.deleteToolStripButton.ToolTipText = "Deleting EFT-POS terminals from ECR";
			this.deleteToolStripButton.Click += new System.EventHandler(this.deleteToolStripButton_Click);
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
			this.portToolStripComboBox.MaxDropDownItems = 20;
			this.portToolStripComboBox.Name = "portToolStripComboBox";
			this.portToolStripComboBox.Size = new System.Drawing.Size(75, 25);
			this.portToolStripComboBox.Sorted = true;
			this.portToolStripComboBox.TextChanged += new System.EventHandler(this.portToolStripComboBox_TextChanged);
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
			this.speedToolStripComboBox.Name = "speedToolStripComboBox";
			this.speedToolStripComboBox.Size = new System.Drawing.Size(75, 25);
			this.speedToolStripComboBox.TextChanged += new System.EventHandler(this.speedToolStripComboBox_TextChanged);
			// 
			// findToolStripButton
			// 
			this.findToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.findToolStripButton.Image = global::EFTPOS_Config.Properties.Resources.search_ic;
			this.findToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.findToolStripButton.Name = "findToolStripButton";
			this.findToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.findToolStripButton.Text = "Search";
			this.findToolStripButton.Visible = false;
			// 
			// gridEFT
			// 
			this.gridEFT.AllowUserToAddRows = false;
			this.gridEFT.AllowUserToDeleteRows = false;
			this.gridEFT.AllowUserToResizeColumns = false;
			this.gridEFT.AllowUserToResizeRows = false;
			this.gridEFT.AutoGenerateColumns = false;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridEFT.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridEFT.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.numberDataGridViewTextBoxColumn,
			this.col_display_name,
			this.iPAddressDataGridViewTextBoxColumn,
			this.portDataGridViewTextBoxColumn,
			this.var2DataGridViewCheckBoxColumn,
			this.col_tid,
			this.col_mk,
			this.col_middleware,
			this.col_acq});
			this.gridEFT.DataSource = this.eFTPOSTerminalBindingSource;
			this.gridEFT.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridEFT.Location = new System.Drawing.Point(0, 25);
			this.gridEFT.Name = "gridEFT";
			this.gridEFT.RowHeadersWidth = 50;
			this.gridEFT.Size = new System.Drawing.Size(693, 303);
			this.gridEFT.TabIndex = 2;
			this.gridEFT.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridEFT_CellValueChanged);
			this.gridEFT.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridEFT_CurrentCellDirtyStateChanged);
			this.gridEFT.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridEFT_DataError);
			this.gridEFT.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.gridEFT_RowPostPaint);
			// 
			// numberDataGridViewTextBoxColumn
			// 
			this.numberDataGridViewTextBoxColumn.DataPropertyName = "Number";
			this.numberDataGridViewTextBoxColumn.HeaderText = "Number";
			this.numberDataGridViewTextBoxColumn.Name = "numberDataGridViewTextBoxColumn";
			this.numberDataGridViewTextBoxColumn.Visible = false;
			// 
			// col_display_name
			// 
			this.col_display_name.DataPropertyName = "DisplayName";
			this.col_display_name.HeaderText = "Display Name";
			this.col_display_name.MaxInputLength = 13;
			this.col_display_name.Name = "col_display_name";
			this.col_display_name.Width = 150;
			// 
			// iPAddressDataGridViewTextBoxColumn
			// 
			this.iPAddressDataGridViewTextBoxColumn.DataPropertyName = "IPAddress";
			this.iPAddressDataGridViewTextBoxColumn.HeaderText = "IP Address";
			this.iPAddressDataGridViewTextBoxColumn.MaxInputLength = 15;
			this.iPAddressDataGridViewTextBoxColumn.Name = "iPAddressDataGridViewTextBoxColumn";
			this.iPAddressDataGridViewTextBoxColumn.Width = 110;
			// 
			// portDataGridViewTextBoxColumn
			// 
			this.portDataGridViewTextBoxColumn.DataPropertyName = "Port";
			this.portDataGridViewTextBoxColumn.HeaderText = "IP Port";
			this.portDataGridViewTextBoxColumn.MaxInputLength = 5;
			this.portDataGridViewTextBoxColumn.Name = "portDataGridViewTextBoxColumn";
			this.portDataGridViewTextBoxColumn.Width = 60;
			// 
			// var2DataGridViewCheckBoxColumn
			// 
			this.var2DataGridViewCheckBoxColumn.DataPropertyName = "Var2";
			this.var2DataGridViewCheckBoxColumn.HeaderText = "Var2";
			this.var2DataGridViewCheckBoxColumn.Name = "var2DataGridViewCheckBoxColumn";
			this.var2DataGridViewCheckBoxColumn.ToolTipText = "Protocol Variant 2 (Print EFT receipts)";
			this.var2DataGridViewCheckBoxColumn.Width = 50;
			// 
			// col_tid
			// 
			this.col_tid.DataPropertyName = "TID";
			this.col_tid.HeaderText = "Terminal ID";
			this.col_tid.MaxInputLength = 8;
			this.col_tid.Name = "col_tid";
			this.col_tid.Width = 75;
			// 
			// col_mk
			// 
			this.col_mk.DataPropertyName = "MasterKey";
			this.col_mk.HeaderText = "MK (Master Key)";
			this.col_mk.Name = "col_mk";
			this.col_mk.Visible = false;
			// 
			// col_middleware
			// 
			this.col_middleware.DataPropertyName = "Middleware";
			this.col_middleware.HeaderText = "Middleware";
			this.col_middleware.Name = "col_middleware";
			this.col_middleware.Width = 90;
			// 
			// col_acq
			// 
			this.col_acq.DataPropertyName = "ACQ";
			this.col_acq.HeaderText = "ACQ";
			this.col_acq.MaxInputLength = 3;
			this.col_acq.Name = "col_acq";
			this.col_acq.Width = 80;
			// 
			// eFTPOSTerminalBindingSource
			// 
			this.eFTPOSTerminalBindingSource.DataSource = typeof(EFTPOS_Config.EFT_POSTerminal);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.labelSerial});
			this.statusStrip1.Location = new System.Drawing.Point(0, 306);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(693, 22);
			this.statusStrip1.TabIndex = 3;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// labelSerial
			// 
			this.labelSerial.Name = "labelSerial";
			this.labelSerial.Size = new System.Drawing.Size(64, 17);
			this.labelSerial.Text = "label_serial";
			// 
			// lblVersion
			// 
			this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblVersion.AutoSize = true;
			this.lblVersion.Location = new System.Drawing.Point(602, 311);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(72, 13);
			this.lblVersion.TabIndex = 4;
			this.lblVersion.Text = "Version: 1.2.3";
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(693, 328);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.gridEFT);
			this.Controls.Add(this.toolStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Name = "FormMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EFTPOS Config";
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridEFT)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.eFTPOSTerminalBindingSource)).EndInit();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton newToolStripButton;
		private System.Windows.Forms.ToolStripSplitButton openToolStripButton;
		private System.Windows.Forms.ToolStripButton saveToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton downloadToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton uploadToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripComboBox portToolStripComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripComboBox speedToolStripComboBox;
		private System.Windows.Forms.ToolStripButton findToolStripButton;
		private System.Windows.Forms.DataGridView gridEFT;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.BindingSource eFTPOSTerminalBindingSource;
		private System.Windows.Forms.ToolStripStatusLabel labelSerial;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.ToolStripButton deleteToolStripButton;
		private System.Windows.Forms.DataGridViewTextBoxColumn numberDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_display_name;
		private System.Windows.Forms.DataGridViewTextBoxColumn iPAddressDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn portDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewCheckBoxColumn var2DataGridViewCheckBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_tid;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_mk;
		private System.Windows.Forms.DataGridViewCheckBoxColumn col_middleware;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_acq;
	}
}
