/*
 * Edits a list of EFT-POS terminal records in a grid bound through a BindingSource, and moves that
 * list between files, the ECR over a serial port, and the grid. listEFT is the shared state:
 * InitGrid, load_file and Read_EFT each clear it, refill it, pad it to MIN_TERMINALS blank entries
 * and call FillGrid to rebind and recolour the ACQ cells. The toolbar writes port name and speed
 * straight into Program's static fields, which OpenPort reads. Each ECR action opens the port,
 * reads device info, does its work and closes the port in a finally block. Uploads pass check_rows
 * before FormProgressIO writes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using EFTPOS_Config.Dialogs;


namespace EFTPOS_Config {
	public partial class FormMain : Form {

		#region vars
		/// <summary>
		/// Backing list for the grid; it is refilled in place, and only FillGrid's rebinding makes
		/// the grid show the new contents.
		/// </summary>
		private List<EFT_POSTerminal> listEFT = new List<EFT_POSTerminal>();
		/// <summary>
		/// Assigned as the last step of the constructor, so it stays null if construction throws
		/// earlier.
		/// </summary>
		public static FormMain frmMain = null;

		/// <summary>
		/// Caps ACQ input length and is also the exact length check_rows demands when Middleware is
		/// set.
		/// </summary>
		const int ACQ_LEN = 3;
		/// <summary>
		/// Caps typed display names and truncates longer names read from a file in load_file.
		/// </summary>
		const int DISPLAY_NAME_LEN = 13;
		/// <summary>
		/// The grid always shows at least this many rows; shorter lists are padded with blank
		/// terminals numbered on from the last one, e.g. 3 loaded gives blanks 4 and 5.
		/// </summary>
		const int MIN_TERMINALS = 5;
		#endregion

		public FormMain() {
			try {
				
				InitializeComponent();
				
				loadPorts();

				portToolStripComboBox.Text = Program.port_name;
				speedToolStripComboBox.Text = Program.port_speed.ToString();

				Text += " - NORMA";

				Size size = this.Size;
				// The border is FixedSingle with MaximizeBox off, so this 135 px reduction from
				// the designer height is the size the user keeps.
				this.Size = new Size(size.Width, size.Height-135);

				// Reapplies the column limits from the constants so input limits and validation
				// use the same values.
				col_mk.Visible = false;
				col_acq.MaxInputLength = ACQ_LEN;
				col_display_name.MaxInputLength = DISPLAY_NAME_LEN;

				lblVersion.Text = string.Format("Version: {0}.{1}.{2}", Program.ver.Major, Program.ver.Minor, Program.ver.Build);

				labelSerial.Text = string.Empty;

				frmMain = this;

			} catch (Exception e) {
				// Any exception is only shown as a warning, so the form can still open partly
				// initialised.
				Program.Warn(e.ToString(), "FORM INIT");
			}
		}

		#region init / events functions
		private void FormMain_Load(object sender, EventArgs e) {
			try {
				InitGrid();
			} catch (Exception ex) {
				Program.Warn(ex.ToString(), "FORM LOAD");
			}
		}

		/// <summary>
		/// Resets to MIN_TERMINALS blank terminals numbered 1 to 5 and clears the status label;
		/// used on load and by the Clear button.
		/// </summary>
		private void InitGrid() {
			listEFT.Clear();
			gridEFT.Rows.Clear();

			labelSerial.Text = string.Empty;

			for (int i = 0; i < MIN_TERMINALS; i++) {
				listEFT.Add(
					new EFT_POSTerminal() {
						Number = i + 1,
					}
				);
			}
			FillGrid();
			
		}

		private void FillGrid() {

			// A plain List raises no change events, so both sources are nulled first to force the
			// grid to rebuild its rows from listEFT.
			this.eFTPOSTerminalBindingSource.DataSource = null;
			this.gridEFT.DataSource = null;

			this.eFTPOSTerminalBindingSource.DataSource = listEFT;
			this.gridEFT.DataSource = this.eFTPOSTerminalBindingSource;

			//row color ACQ
			for (int i = 0; i < gridEFT.Rows.Count; i++) {
				var row = gridEFT.Rows[i].DataBoundItem as EFT_POSTerminal;
				var cell = gridEFT.Rows[i].Cells[col_acq.Name] as DataGridViewTextBoxCell;
				// ACQ is editable only where Middleware is set; other rows get a read-only grey
				// cell.
				cell.ReadOnly = !row.Middleware;
				cell.Style.BackColor = row.Middleware ? Color.White : Color.LightGray;
			}
		}

		private void loadPorts() {
			portToolStripComboBox.Items.Clear();
			speedToolStripComboBox.Items.Clear();

			portToolStripComboBox.Items.AddRange(Program.GetPortNames());
			// Speeds are shown as strings; speedToolStripComboBox_TextChanged parses them back.
			speedToolStripComboBox.Items.AddRange(Program.port_speeds.Select(i => i.ToString()).ToArray());
		}
		#endregion


		#region toolbar events
		private void portToolStripComboBox_TextChanged(object sender, EventArgs e) {
			var c = sender as ToolStripComboBox;
			if (c == null)return;

			// Fires on every keystroke, so partly typed text also reaches Program.port_name.
			if (Program.port_name != c.Text) {
				Program.port_name = c.Text;
			}
		}

		private void speedToolStripComboBox_TextChanged(object sender, EventArgs e) {
			int i = 0;
			var c = sender as ToolStripComboBox;
			if (c == null)return;

			// Unparsable text leaves port_speed unchanged; NumberStyles.Any with invariant culture
			// also accepts thousands separators, so "9,600" gives 9600.
			if (int.TryParse(c.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out i)) {
				if (i != Program.port_speed) {
					Program.port_speed = i;
				}
			}
		}
		#endregion

		#region grid events
		private void gridEFT_DataError(object sender, DataGridViewDataErrorEventArgs e) {

			DataGridView grid = sender as DataGridView;
			if (grid == null) return;

			var value = grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			// Reports the column header and the 1-based row number.
			Program.Warn(msg.msg_invalid_value(grid.Columns[e.ColumnIndex].HeaderText, e.RowIndex + 1));
			grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = value;

		}

		private void gridEFT_CellValueChanged(object sender, DataGridViewCellEventArgs e) {

			var grid = sender as DataGridView;
			if (grid == null)return;

			if (e.ColumnIndex < 0 || e.RowIndex < 0)return;

			if (grid.Columns[e.ColumnIndex].Name == col_middleware.Name || grid.Columns[e.ColumnIndex].Name == col_acq.Name) {
				var cell = grid.Rows[e.RowIndex].Cells[col_acq.Name] as DataGridViewTextBoxCell;

				// Both columns pass the outer test, but only a Middleware change toggles the ACQ
				// cell; ACQ edits do nothing more here.
				if (grid.Columns[e.ColumnIndex].Name == col_middleware.Name) {
					var enabled = (bool)(grid.Rows[e.RowIndex].Cells[col_middleware.Name] as DataGridViewCheckBoxCell).Value;
					cell.ReadOnly = !enabled;
					cell.Style.BackColor = enabled ? Color.White : Color.LightGray;
				}
			}
		}

		/// <summary>
		/// A checkbox edit otherwise commits only when the cell loses focus; committing here makes
		/// CellValueChanged run on the click, so the ACQ cell locks or unlocks at once.
		/// </summary>
		private void gridEFT_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
			var grid = sender as DataGridView;
			if (grid == null)return;

			//send event imediatly when cell dirty
			if ((grid.CurrentCell is DataGridViewCheckBoxCell))
				grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// Draws the 1-based row number right-aligned in the row header, leaving 10 px on the
		/// right.
		/// </summary>
		private void gridEFT_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e) {
			var grid = sender as DataGridView;
			if (grid == null)return;

			SizeF sizeSerie = e.Graphics.MeasureString((e.RowIndex + 1).ToString(), grid.DefaultCellStyle.Font);
			// Grows the header to the text width plus 20 px when a longer number such as 100 needs
			// it; it never shrinks.
			if (grid.RowHeadersWidth < (int)(sizeSerie.Width + 20))
				grid.RowHeadersWidth = (int)(sizeSerie.Width + 20);

			StringFormat stringFormat = new StringFormat() {
				Alignment = StringAlignment.Far
			};

			RectangleF rectFSerie = new RectangleF(
				e.RowBounds.Location.X,
				e.RowBounds.Location.Y + (e.RowBounds.Height - sizeSerie.Height) / 2f,
				grid.RowHeadersWidth - 10,
				sizeSerie.Height
			);

			Brush brushSerieFont = SystemBrushes.ControlText;
			e.Graphics.DrawString((e.RowIndex + 1).ToString(), grid.DefaultCellStyle.Font, brushSerieFont, rectFSerie, stringFormat);
			stringFormat.Dispose();
		}
		#endregion


		//FileMenu
		#region toolbar menu
		private void newToolStripButton_Click(object sender, EventArgs e) {
			try {
				InitGrid();

			} catch (Exception ex) {
				Program.Warn(ex.ToString(), "INIT");
			}
		}

		private void openToolStripButton_ButtonClick(object sender, EventArgs e) {
			using (var ofd = new OpenFileDialog()) {
				ofd.RestoreDirectory = true;
				ofd.Filter = "Text files|*.txt|" +
							 "XML files|*.xml|" +
							 "All supported|*.txt;*.xml";
				// FilterIndex is 1-based, so 3 selects "All supported".
				ofd.FilterIndex = 3;
				if (ofd.ShowDialog() != DialogResult.OK)
					return;

				load_file(ofd.FileName);
			}
		}

		private void load_file(string file) {
			try {
				// Set before loading, so the path stays shown even when loading fails.
				labelSerial.Text = file;
				var Eft = Program.LoadFromFile(file);
				// An empty or missing result returns early and leaves the current grid untouched.
				if (Eft == null || Eft.Length == 0)
					return;

				for (int i = 0; i < Eft.Length; i++) {
					if (Eft[i].DisplayName.Length > DISPLAY_NAME_LEN)
						Eft[i].DisplayName = Eft[i].DisplayName.Substring(0, DISPLAY_NAME_LEN);
				}

				listEFT.Clear();
				gridEFT.Rows.Clear();
				listEFT.AddRange(Eft);
				
				if (listEFT.Count < MIN_TERMINALS) {
					for (int i = listEFT.Count; i < MIN_TERMINALS; i++) {
						listEFT.Add(
							new EFT_POSTerminal() {
								Number = i + 1,
							}
						);
					}
				}
				FillGrid();

				AddRecent(file);
			} catch (Exception ex) {
				// A file that no longer exists leaves the recent list here.
				AddRecent(file);
				Program.Err(ex);
			}
		}

		/// <summary>
		/// Moves file to the front of the recent list and keeps at most 9 entries.
		/// </summary>
		private void AddRecent(string file) {
			ArrayList recent = new ArrayList();
			string[] recentFiles = Program.ReadRecentFiles();
			if (recentFiles != null && recentFiles.Length != 0) {
				recent.AddRange(recentFiles);
				// An existing entry is removed first so the path never appears twice; matching is
				// exact and case-sensitive.
				int selInd = recent.IndexOf(file);
				if (selInd != -1)
					recent.RemoveAt(selInd);
			}
			// Trims to 8 so the insert below gives at most 9; with 9 stored and a new file, entry
			// 9 is dropped.
			while (recent.Count >= 9)
				recent.RemoveAt(8);

			// A path that no longer exists has already been removed above and is not re-added.
			if (File.Exists(file)) {
				if (recent.Count > 0)
					recent.Insert(0, file);
				else
					recent.Add(file);
			}

			Program.WriteRecentFiles((string[])recent.ToArray(typeof(string)));
		}

		private void openToolStripButton_DropDownOpening(object sender, EventArgs e) {
			string[] recentFiles = Program.ReadRecentFiles();
			openToolStripButton.DropDownItems.Clear();
			if (recentFiles != null && recentFiles.Length != 0) {
				int i = 1;
				var amp = "&";
				foreach (string item in recentFiles) {
					// Items 1 to 9 get an access key; i is incremented before the check, so after
					// the ninth item amp is cleared and later items have none. A literal "&" in a
					// file name is doubled so it shows as text.
					ToolStripItem bsi = new ToolStripMenuItem(string.Format("{2}{0}) {1}", i++, Path.GetFileName(item).Replace("&", "&&"), amp));
					if (i == 10) amp = "";
					bsi.Tag = item;
					bsi.ToolTipText = item;
					bsi.Click += (snd, args) => {
						load_file(((ToolStripMenuItem)snd).Tag.ToString());
					};
					openToolStripButton.DropDownItems.Add(bsi);
				}
			}
		}

		private void saveToolStripButton_Click(object sender, EventArgs e) {
			using (var sfd = new SaveFileDialog()) {
				sfd.RestoreDirectory = true;
				sfd.Filter = "XML files|*.xml";
				if (sfd.ShowDialog() != DialogResult.OK)
					return;

				var list = new List<EFT_POSTerminal>();
				for (int i = 0; i < gridEFT.Rows.Count; i++) {
					var eft = gridEFT.Rows[i].DataBoundItem as EFT_POSTerminal;
					//remove nulls valures
					foreach (var prop in eft.GetType().GetProperties()) {
						if (prop.PropertyType == typeof(System.String)) {
							var value = prop.GetValue(eft, null);
							if (value == null) {
								prop.SetValue(eft, string.Empty, null);
							}
						}
					}
					list.Add(eft);
				}
				if (list.Count > 0) {
					Program.Export2XML<EFT_POSTerminal[]>(list.ToArray(), sfd.FileName);
					AddRecent(sfd.FileName);
				} else {
					Program.Info("There is no data to export.");
				}
			}
		}



		private void OpenPort() {
			// Uses whatever port and speed the toolbar last wrote into Program.
			Program.fp.OpenSerialPortConnection(Program.port_name, Program.port_speed);
		}

		private void downloadToolStripButton_Click(object sender, EventArgs e) {
			try {
				OpenPort();
				var sys = ecr_io.GetDeviceInfo();

				labelSerial.Text = string.Format("{0} ({1})", sys.Model, sys.SerialNumber);
				// Lets the status label repaint before the blocking reads.
				Application.DoEvents();

				Read_EFT(sys.Max_EFT);

			} catch (Exception ex) {
				Program.Err(ex);
			} finally {
				try { Program.fp.ClosePort(); } catch { }
			}
		}

		private void Read_EFT(int max) {
			// Terminals are read 1 to max; a failing read throws before listEFT is cleared,
			// leaving the grid unchanged and port settings unsaved.
			var EFTdata = new EFT_POSTerminal[max];
			for (int i = 0; i < EFTdata.Length; i++)
				EFTdata[i] = ecr_io.ReadTerminal(i + 1);

			listEFT.Clear();
			gridEFT.Rows.Clear();
			listEFT.AddRange(EFTdata);
			Program.WritePortAndSpeed(Program.port_name, Program.port_speed);

			//add empty terminals up to the minimum count
			if (listEFT.Count < MIN_TERMINALS) {
				for (int i = listEFT.Count; i < MIN_TERMINALS; i++) {
					listEFT.Add(
						new EFT_POSTerminal() {
							Number = i + 1,
						}
					);
				}
			}

			FillGrid();
		}

		/// <summary>
		/// Throws on the first problem, so nothing is written to the ECR. No string property may
		/// contain '/', and with Middleware set ACQ must be exactly 3 digits: "12" fails on length,
		/// "1a2" on digits.
		/// </summary>
		private void check_rows(List<DataGridViewRow> rows) {

			char forbidden = '/';

			for (int i = 0; i < rows.Count; i++) {
				var row = rows[i].DataBoundItem as EFT_POSTerminal;
				foreach (var prop in row.GetType().GetProperties()) {
					if (prop.PropertyType == typeof(System.String)) {
						var value = prop.GetValue(row, null);
						if (value != null && ((string)value).Contains(forbidden)) {
							throw new Exception(msg.msg_forbidden_char(forbidden, value, rows[i].Index + 1));
						}
					}
				}
				if (row.Middleware && string.IsNullOrEmpty(row.ACQ))
					throw new Exception(msg.msg_required_field(col_acq.HeaderText, rows[i].Index + 1));

				if (row.Middleware && row.ACQ.Length != ACQ_LEN)
					throw new Exception(msg.msg_required_length(col_acq.HeaderText, ACQ_LEN, rows[i].Index + 1));

				if (row.Middleware)
					check_field(col_acq.HeaderText, row.ACQ, rows[i].Index + 1);
			}
		}

		private void check_field(string fieldName, string fieldValue, int row) {
			// Null or empty passes; char.IsDigit also accepts Unicode digits from other scripts.
			if (!string.IsNullOrEmpty(fieldValue)) {
				var chars = fieldValue.ToCharArray();
				foreach (var c in chars) {
					if (!char.IsDigit(c)) {
						throw new Exception(msg.msg_invalid_value(fieldName, row));
					}
				}
			}
		}

		private void uploadToolStripButton_Click(object sender, EventArgs e) {
			try {

				OpenPort();
				var sys = ecr_io.GetDeviceInfo();

				labelSerial.Text = string.Format("{0} ({1})", sys.Model, sys.SerialNumber);
				Application.DoEvents();


				// Only the rows Program.GetRows returns for the device's terminal count are
				// checked and sent; none means no write.
				var dr = Program.GetRows(gridEFT, sys.Max_EFT);
				if (dr != null && dr.Count > 0) {
					check_rows(dr);

					using (var progress = new FormProgressIO(dr)) {
						progress.Text = "Programing terminals in ECR";
						if (progress.ShowFormIO() == DialogResult.OK) {
							// Port and speed are saved only when the whole write finishes with OK.
							Program.WritePortAndSpeed(Program.port_name, Program.port_speed);
						}
					}
				}

			} catch (Exception ex) {
				Program.Err(ex);
			} finally {
				try { Program.fp.ClosePort(); } catch { }
			}
		}
		//Del All
		private void deleteToolStripButton_Click(object sender, EventArgs e) {
			try {
				// After confirmation, writes Max_EFT blank terminals with Port 0, numbered 1 to
				// Max_EFT, then re-reads the ECR on success while the port is still open, so the
				// grid shows the result.
				if (Program.Question("Please confirm with \"Yes\" if you wish to delete all EFT-POS terminals from ECR")) {

					OpenPort();
					var sys = ecr_io.GetDeviceInfo();

					labelSerial.Text = string.Format("{0} ({1})", sys.Model, sys.SerialNumber);
					Application.DoEvents();

					var emptyList = new List<EFT_POSTerminal>();
					for (int i = 0; i < sys.Max_EFT; i++) {
						emptyList.Add(new EFT_POSTerminal() { Port = 0, Number = i + 1 });
					}
					using (var progress = new FormProgressIO(emptyList)) {
						progress.Text = "Deleting terminals from ECR";
						if (progress.ShowFormIO() == DialogResult.OK) {
							Read_EFT(sys.Max_EFT);
						}
					}
				}
			} catch (Exception ex) {
				Program.Err(ex);
			} finally {
				try { Program.fp.ClosePort(); } catch { }
			}
		}

		#endregion
	}
}
