/*
 * Edits a grid of EFT terminal rows (display name, IP, port, two option flags, terminal ID, ACQ),
 * loads them from tab-separated text or XML, saves them as XML, and reads them from or writes them
 * to a cash register through an FP object. Every device action creates an FP in a using block and
 * calls init, which opens the port and speed chosen in the toolbar and stores them in the
 * registry; the action then sends text commands. The number of rows read or written is 3 or 10,
 * depending on the hardware model found from the factory number. Grid rows and EFT_POSTerminal
 * objects are converted both ways by row2eft and fill_grid. The recent-file list lives in one
 * registry multi-string value, written by add_recent and read when the Open drop-down opens. A
 * hidden tree view, with its handlers, lists and deletes files on the register using repeated
 * listing commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Normevio;
using System.IO.Ports;

namespace EJfman
{
	public partial class FormMain : Form
	{
        #region Parameters

        /// <summary>
        /// Static, so one ErrorProvider is shared by every FormMain instance.
        /// </summary>
        static ErrorProvider ep = new ErrorProvider();

        #endregion

		public FormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            this.Text += " - A. Sample";

            FormInit();

            treeView1.Visible = false;

            // Add returns the index of the new row, so the loop stops once index 9 exists: ten
            // rows (0 to 9), which matches the largest terminal count of 10 used by get and
            // upload.
            int n = 0;
            dataGridView1.Rows.Clear();
            do
            {
                n = dataGridView1.Rows.Add();
            } while (n < 9);

            saveFileDialog1.Filter = "XML files|*.xml";
            // Offers text and XML files; load_config chooses the parser from the file's extension.
            openFileDialog1.Filter = "Text files|*.txt|XML files|*.xml|All supported|*.txt;*.xml";

            // fill_grid and row2eft check each column's Visible flag, so while col_mk stays hidden
            // the master key is never shown in or read from the grid.
            col_acq.Visible = true;
            col_middleware.Visible = true;

            col_mk.Visible = false;
            col_gen.Visible = false;
            col_clear.Visible = false;
            col_test.Visible = false;
            Size size = this.Size;
            // Example: a 900x300 form becomes 730x440.
            this.Size = new Size(size.Width - 170, size.Height + 140);
            // Gives every text cell an empty string and every checkbox false, so the bool casts in
            // row2eft always have a value.
            ClearCells();
        }

        #region Parameters

        /// <summary>
        /// Filled by add_node from the header of the first listing line and shown by _dir in the
        /// status bar.
        /// </summary>
        long disk_size = 0L;
        long disk_free = 0L;

        #endregion

        #region Common

        /// <summary>
        /// Show message when error reported
        /// </summary>
        /// <param name="ex"></param>
        public static void Err(Exception ex)
		{
            // Used by every device and file action as its single error reporter; only the
            // exception message is shown.
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

        /// <summary>
        /// Also called again by find_fp when the port list looks out of date, so it must be safe to
        /// run more than once.
        /// </summary>
        private object FormInit()
        {
            // Version
            System.Diagnostics.FileVersionInfo currentInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            // Shows the product major, minor and build parts, e.g. "Version 1.4.12".
            verToolStripStatusLabel.Text = String.Format("Version {0}.{1}.{2}", currentInfo.ProductMajorPart, currentInfo.ProductMinorPart, currentInfo.ProductBuildPart);

            // serial ports
            string[] list = SerialPort.GetPortNames();
            // The designer's COM1/COM2 entries stay only when the system reports no serial ports.
            if (list.Length > 0)
            {
                portToolStripComboBox.Items.Clear();
                portToolStripComboBox.Items.AddRange(list);
            }

            // Port and speed come back as the values init stored after the last successful open.
            object port = Program.ReadRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, "Port");
            object speed = Program.ReadRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, "Speed");

            if (port == null)
            {
                port = "COM1";
            }
            // A stored port that no longer exists falls back to the first entry in the sorted
            // list.
            int n = portToolStripComboBox.Items.IndexOf(port.ToString());
            if (n == -1)
            {
                n = 0;
            }
            portToolStripComboBox.SelectedIndex = n;

            if (speed == null)
            {
                // With no stored speed the list entry "115200" is selected.
                speed = 115200;
            }
            speedToolStripComboBox.SelectedIndex = speedToolStripComboBox.Items.IndexOf(speed.ToString());

            right_alignToolStripStatusLabel.Text = "";
            status_msg("");

            // The constructor ignores this value; callers rely only on the combo boxes being set.
            return port;
        }

        private void init(FP fp)
        {
            init(fp, false);
        }

        /// <summary>
        /// Fast mode passes an extra argument of 1 to OpenPort; normal mode uses the two-argument
        /// overload.
        /// </summary>
        private void init(FP fp, bool fast)
        {
            toolStripStatusLabel1.ToolTipText = "";
            // Country settings
            fp.Country = Program.country;

            if (fast)
            {
                // fast mode
                fp.OpenPort(portToolStripComboBox.Text, int.Parse(speedToolStripComboBox.Text), 1);
            }
            else
            {
                // normal mode
                fp.OpenPort(portToolStripComboBox.Text, int.Parse(speedToolStripComboBox.Text));
            }

            // save to the registry
            try
            {
                // Written only after OpenPort has returned without throwing, so the registry keeps
                // the last port and speed that could be opened.
                Program.WriteRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, "Port", portToolStripComboBox.Text, Microsoft.Win32.RegistryValueKind.String);
                Program.WriteRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, "Speed", int.Parse(speedToolStripComboBox.Text), Microsoft.Win32.RegistryValueKind.DWord);

                //Get Serial Number
                Program.fp_serial = fp.GetFactoryNumber();
            }
            catch (Exception)
            {
                //nothing
            }
            // Lets the UI repaint between the blocking serial calls.
            Application.DoEvents();
        }

        /// <summary>
        /// A positive size with show set gives a block bar from 0 to size; every other call uses
        /// the marquee style.
        /// </summary>
        private void show_progress(bool show, int size)
        {
            waitToolStripProgressBar.Visible = show;
            if (size > 0 && show)
            {
                waitToolStripProgressBar.Maximum = size;
                waitToolStripProgressBar.Style = ProgressBarStyle.Blocks;
                waitToolStripProgressBar.Value = 0;
            }
            else
            {
                waitToolStripProgressBar.Style = ProgressBarStyle.Marquee;
            }
        }

        private void show_progress(bool show)
        {
            show_progress(show, 0);
        }

        #endregion

        #region Search

        /// <summary>
        /// Each attempt opens and disposes its own FP; success means init did not throw. The
        /// failure text is kept in the status label's Tag so find_fp can show the last error.
        /// </summary>
        private bool find_check()
        {
            try
            {
                using (FP fp = new FP())
                {
                    init(fp, true);
                    return true;
                }
            }
            catch (Exception ex)
            {
                toolStripStatusLabel1.Tag = ex.Message;
            }
            return false;
        }

        private void status_msg(object text)
        {
            // A null text clears the label.
            toolStripStatusLabel1.Text = text != null ? text.ToString() : "";
        }

        /// <summary>
        /// First tries the current port and speed, then every port in list order, and for each port
        /// every speed from the last list entry down to the first, so 115200 is tried before 9600.
        /// </summary>
        private bool find_fp()
        {
            status_msg("Searching...");
            Program.fp_serial = "";
            Application.DoEvents();

            // Reloads the combo boxes when the number of system ports has changed or the speed
            // list holds only one entry.
            if (portToolStripComboBox.Items.Count != SerialPort.GetPortNames().Length
                || speedToolStripComboBox.Items.Count == 1)
            {
                FormInit();
            }

            if (find_check())
            {
                status_msg(Program.fp_serial);
                return true;
            }

            for (int n1 = 0; n1 < portToolStripComboBox.Items.Count; n1++)
            {
                portToolStripComboBox.SelectedIndex = n1;
                for (int n2 = speedToolStripComboBox.Items.Count - 1; n2 >= 0; n2--)
                {
                    // Cleared before each try so that only the error of the latest failed attempt
                    // remains in the Tag.
                    toolStripStatusLabel1.Tag = null;
                    speedToolStripComboBox.SelectedIndex = n2;
                    if (find_check())
                    {
                        status_msg(Program.fp_serial);
                        return true;
                    }
                    // Short pause between attempts before the port is opened again.
                    System.Threading.Thread.Sleep(80);
                }
            }

            // A null Tag becomes an empty string so status_msg shows nothing rather than a stale
            // message.
            if (toolStripStatusLabel1.Tag == null)
            {
                toolStripStatusLabel1.Tag = "";
            }
            status_msg(toolStripStatusLabel1.Tag);

            return false;
        }

        private void findToolStripButton_Click(object sender, EventArgs e)
        {
            if (find_fp())
            {
                status_msg("Device found.");
            }
        }

        #endregion

        #region treeView1

        /// <summary>
        /// Returns the last non-empty '/'-separated part of the node's Tag, cut at the first ':'.
        /// Example: Tag "/d/abc:xyz" gives "abc"; a node without a Tag gives "".
        /// </summary>
        string _name(TreeNode node)
		{
			if(node.Tag != null)
			{
				string[] arr = node.Tag.ToString().Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length > 0)
                {
                    return arr[arr.Length - 1].Split(new char[]{':'})[0];
                }
			}
			return "";
		}

		/// <summary>
		/// Adds one listing line to the tree and returns the file size read from its header, or 0
		/// when there is none.
		/// </summary>
		long add_node(string file)
		{
			long size = 0L;
			string[] str;
			// A line longer than 32 characters may begin with a 32-character header
			// "total;free;size" separated by ';'; the path then starts at position 33, after the
			// header and one separator character.
			if(file.Length > 32)
			{
				str = file.Substring(0, 32).Split(';');
				long.TryParse(str[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out disk_size);
				// The header is used only when it splits into at least three parts and the first
				// part parses as a positive number; otherwise the whole line is treated as the
				// path.
				if(str.Length > 2 && disk_size > 0)
				{
					long.TryParse(str[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out disk_free);
					long.TryParse(str[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out size);
					file = file.Substring(33);
					Path.GetDirectoryName(file).TrimStart(new char[]{'\\'});
				}
			}

			// Example: "/a/b/c.txt" gives ["a","b","c.txt"]; each part is matched against the
			// existing children at its level and added only when missing.
			str = file.TrimStart('/').Split(new char[]{'/', '\\'});
			TreeNode node = treeView1.Nodes[0];
			for(int i = 0; i < str.Length; i++)
			{
				// Skips the empty last part produced by a trailing separator, so "/a/" adds only
				// folder "a".
				if(i != str.Length - 1 || str[i].Length != 0)
				{
					TreeNode sn = node.FirstNode;
					while(sn != null)
					{
						if(sn.Text == str[i])
						{
							node = sn;
							break;
						}
						sn = sn.NextNode;
					}
					if(sn == null)
					{
						node = node.Nodes.Add(str[i]);
						// The last part becomes a document node (image 2) whose Tag is the full
						// path; earlier parts become folder nodes (image 1).
						if(i == str.Length - 1)
						{
							node.ImageIndex = 2;
							node.SelectedImageIndex = 2;
							if(str.Length > 1)
							{
								node.Tag = file;
							}
							// With a known size, any ':' suffix is dropped from the shown text and
							// the formatted size is added, e.g. "log:1" with 2048 bytes shows "log
							// ... (2 KB)"; the exact byte count goes into the tooltip.
							if(size > 0)
							{
								int l = node.Text.IndexOf(':');
								if(l != -1)
								{
									node.Text = node.Text.Substring(0, l);
								}
								node.Text += String.Format(" ... ({0})", _size(size));
								node.ToolTipText = size.ToString();
							}
						}
						else
						{
							node.ImageIndex = 1;
							node.SelectedImageIndex = 1;
							// A folder's Tag is the path without the last part and ends with a
							// separator, e.g. "/a/b/" for "/a/b/c.txt"; first-level folders get no
							// Tag, so they cannot be selected for download or delete.
							if(str.Length > 1 && i > 0)
							{
								node.Tag = file.Substring(0, file.Length - str[str.Length - 1].Length);
							}
						}
					}
				}
			}
			return size;
		}

		/// <summary>
		/// Example: 2048 gives "2 KB", 3145728 gives "3 MB", and 1024 gives "1024" because only
		/// sizes above 1024 are scaled; megabytes keep two decimals and kilobytes are truncated.
		/// </summary>
		string _size(long s)
		{
			if(s > 1024)
			{
				if(s > 1024 * 1024)
				{
					return String.Format("{0} MB", Decimal.Round((Decimal)s / (1024 * 1024), 2));
				}
				return String.Format("{0} KB", s / 1024);
			}
			return s.ToString();
		}

		/// <summary>
		/// Rebuilds the tree from a first listing command followed by repeated follow-up commands,
		/// one line per reply, until a reply is empty or starts with '@'.
		/// </summary>
		private void _dir(FP fp)
		{
            // Reset so the capacity shown afterwards comes only from this listing.
            disk_size = 0;
			clear_tree(treeView1.Nodes[0].FirstNode);

			show_progress(true, 0);
			treeView1.UseWaitCursor = true;
			
			string file = fp.SendCommandGetString("|J0;F;b");
			while(file.Length > 0 && file[0] != '@')
			{
				add_node(file);
				file = fp.SendCommandGetString("|J0;F;n");
			}

			show_progress(false, 0);
            treeView1.UseWaitCursor = false;
            status_msg(String.Format("Capacity of SD card: {0}  ~  Free space: {1}", _size(disk_size), _size(disk_free)));
		}

        /// <summary>
        /// Removes the node, all its descendants and every sibling after it; called with the root's
        /// first child, it empties the root but keeps it.
        /// </summary>
        private void clear_tree(TreeNode node)
        {
            if (node != null)
            {
                if (node.FirstNode != null)
                {
                    clear_tree(node.FirstNode);
                }
                if (node.NextNode != null)
                {
                    clear_tree(node.NextNode);
                }
                node.Remove();
            }
        }

        /// <summary>
        /// In fast mode a failure is added to the tree as a node holding the error text; in normal
        /// mode it is shown in a message box.
        /// </summary>
        private void read_dir(bool fast)
        {
            try
            {
                using (FP fp = new FP())
                {
                    init(fp, fast);
                    _dir(fp);
                }
            }
            catch (Exception ex)
            {
                if (!fast)
                {
                    Err(ex);
                }
                else
                {
                    add_node(ex.Message);
                }
            }

            // Expands the root and its first child so the top of the listing is visible.
            treeView1.Nodes[0].Expand();
            if (treeView1.Nodes[0].FirstNode != null)
            {
                treeView1.Nodes[0].FirstNode.Expand();
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            read_dir(false);
        }

        private void delete()
        {
            // Gets the bare name for the confirmation text and for rebuilding the file path below.
            string name = _name(treeView1.SelectedNode);
            if (MessageBox.Show(String.Format("Delete file: {0}", name), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                try
                {
                    using (FP fp = new FP())
                    {
                        init(fp, true);
                        // Tags ending in '/' are folders and are sent with the 'r' command without
                        // the trailing slash; other tags are sent with the 'e' command.
                        if (treeView1.SelectedNode.Tag.ToString().EndsWith("/"))
                        {
                            fp.SendCommand(true, "|J0;r;b;{0}", treeView1.SelectedNode.Tag.ToString().TrimEnd('/'));
                        }
                        else
                        {
                            string file = treeView1.SelectedNode.Tag.ToString();
                            int n = file.IndexOf(':');
                            if (n != -1)
                            {
                                // Removes the name and the ':' that follows it. Example: Tag
                                // "/d/abc:xyz" with name "abc" has ':' at index 6, so four
                                // characters from index 3 are removed, giving "/d/xyz".
                                file = file.Remove(n - name.Length, name.Length + 1);
                            }
                            fp.SendCommand(true, "|J0;e;b;{0}", file);
                        }
                        // Moves the selection to the parent before removing the node, so the tree
                        // never keeps a removed node selected.
                        treeView1.SelectedNode.Parent.EnsureVisible();
                        TreeNode n2 = treeView1.SelectedNode;
                        treeView1.SelectedNode = treeView1.SelectedNode.Parent;
                        n2.Remove();
                    }
                }
                catch (Exception ex)
                {
                    Err(ex);
                }
            }
        }

        private void deleteToolStripButton_Click(object sender, EventArgs e)
        {
            delete();
        }

        /// <summary>
        /// Download is allowed only for tagged nodes that are not folders, delete for any tagged
        /// node, and the range button only once a serial number has been read.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            bool ok = false;
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.Tag != null)
            {
                ok = true;
            }

            this.downloadToolStripButton.Enabled = ok && !treeView1.SelectedNode.Tag.ToString().EndsWith("/");
            this.deleteToolStripButton.Enabled = ok;

            this.rangeToolStripButton.Enabled = Program.fp_serial.Length > 0;
        }

        /// <summary>
        /// Enter and Delete follow the state of the matching toolbar buttons, so keys cannot act on
        /// nodes the buttons would reject.
        /// </summary>
        private void treeView1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Return:
                    if (downloadToolStripButton.Enabled)
                    {
                        get();
                    }
                    break;
                case Keys.Delete:
                    if (deleteToolStripButton.Enabled)
                    {
                        delete();
                    }
                    break;
            }
        }

        #endregion

        #region UploadToECR

        /// <summary>
        /// Uses the first three characters of the factory number as the key into
        /// Program.ECR_HardwareList; an empty number or an unknown key throws, which stops the
        /// calling read or upload.
        /// </summary>
        ECR_Info GetDeviceInfo(FP fp)
        {
            string snum = "";
            if (fp != null)
            {
                snum = fp.GetFactoryNumber();
            }
            if (snum.Length == 0)
            {
                throw new Exception("ERROR: Device missing.");
            }

            string model = snum.Length >= 3 ? snum.Substring(0, 3) : "";
            if (!Program.ECR_HardwareList.ContainsKey(model))
            {
                throw new Exception("ERROR: Unrecognized device");
            }

            return Program.ECR_HardwareList[model];
        }

        /// <summary>
        /// Sends "ZR;i" for rows 1 to count and splits each reply on ';': number, name, IP, port,
        /// option bits, terminal ID and, optionally, ACQ. Returns null when count is 0.
        /// </summary>
        EFT_POSTerminal[] ReadTerminals(FP fp, int count)
        {
            int value;
            ArrayList items = new ArrayList();

            for (int i = 1; i <= count; i++)
            {
                int option = 0;
                string[] str = fp.SendCommandGetString("ZR;{0}", i).Split(';');
                // Bit 0 of the option field is Var2 and bit 1 is Middleware, e.g. 3 sets both;
                // ProgTerminal writes the same bits back.
                int.TryParse(str[4], out option);
                EFT_POSTerminal eft = new EFT_POSTerminal()
                {
                    Number = (int.TryParse(str[0], out value) ? value : -1),
                    DisplayName = str[1].TrimEnd(' '),
                    IPAddress = str[2],
                    Port = (int.TryParse(str[3], out value) ? value : 0),
                    TID = str[5].TrimEnd(' '),
                    Var2 = option.IsBitSetTo1(0),
                    Middleware = option.IsBitSetTo1(1),
                    MasterKey = string.Empty
                };
                // The seventh field is read only for middleware rows that have one; otherwise ACQ
                // stays empty.
                eft.ACQ = (eft.Middleware && str.Length > 6) ? str[6] : string.Empty;
                items.Add(eft);
            }

            if (items != null && items.Count > 0)
            {
                return (EFT_POSTerminal[])items.ToArray(typeof(EFT_POSTerminal));
            }

            return null;
        }

        /// <summary>
        /// Copies at most as many entries as the grid has rows (ten); extra entries are ignored and
        /// rows beyond the array keep their current values.
        /// </summary>
        void fill_grid(EFT_POSTerminal[] eft)
        {
            int count = eft.Length;
            if (count > dataGridView1.Rows.Count)
            {
                count = dataGridView1.Rows.Count;
            }
            for (int n = 0; n < count; n++)
            {
                dataGridView1[col_name.Name, n].Value = eft[n].DisplayName;
                dataGridView1[col_ip.Name, n].Value = eft[n].IPAddress;
                dataGridView1[col_port.Name, n].Value = eft[n].Port;
                dataGridView1[col_var.Name, n].Value = eft[n].Var2;
                dataGridView1[col_tid.Name, n].Value = eft[n].TID;
                if (col_mk.Visible)
                {
                    dataGridView1[col_mk.Name, n].Value = eft[n].MasterKey;
                }
                if (col_middleware.Visible)
                {
                    (dataGridView1.Rows[n].Cells[col_middleware.Name] as DataGridViewCheckBoxCell).Value = eft[n].Middleware;
                }
                if (col_acq.Visible)
                {
                    (dataGridView1.Rows[n].Cells[col_acq.Name] as DataGridViewTextBoxCell).Value = eft[n].ACQ;
                }
            }
        }

        #endregion

        #region DownloadFromECR

        /// <summary>
        /// Clears the grid first, so a failed read leaves it empty instead of half filled with old
        /// data.
        /// </summary>
        private void get()
        {
            try
            {
                ClearCells();

                using (FP fp = new FP())
                {
                    init(fp, true);
                    // Commits a pending cell edit so fill_grid can write into that cell.
                    dataGridView1.EndEdit();

                    ECR_Info ei = GetDeviceInfo(fp);
                    // The two listed hardware models hold 10 terminal rows; all others hold 3. The
                    // upload handler uses the same rule.
                    int count = (ei.Hardware == ECR_Hardware.TR_A20_07 || ei.Hardware == ECR_Hardware.TR_A21_27) ? 10 : 3;

                    EFT_POSTerminal[] eft = ReadTerminals(fp, count);
                    if (eft != null)
                    {
                        fill_grid(eft);
                    }

                    // Closes the port explicitly before the FP is disposed.
                    if (fp.port != null)
                    {
                        fp.port.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Err(ex);
            }
        }

        private void get2(string cmd1, string cmd2)
        {
            // Unless cmd1 starts with "A", this only opens the port and disposes it again.
            if (!cmd1.StartsWith("A"))
            {
                try
                {
                    using (FP fp = new FP())
                    {
                        init(fp, true);
                    }
                }
                catch (Exception ex)
                {
                    Err(ex);
                }
            }
            else
            {
                saveFileDialog1.Title = String.Format("Save Report");
                saveFileDialog1.FileName = "dept_rep.txt"; 

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        using (FP fp = new FP())
                        {
                            init(fp, true);
                            using (FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                Application.DoEvents();
                                byte[] data = fp.SendCommand(true, "|J0;f;b;{0}", "file");
                                // Reading stops on a reply of one byte or less, or on a reply of
                                // at most three bytes whose second byte is '@'.
                                while (data.Length > 1 && !(data[1] == '@' && data.Length <= 3))
                                {
                                    Application.DoEvents();
                                    if (data.Length > 1)
                                    {
                                        // From offset 10 on, every CR CR pair becomes CR LF:
                                        // "\r\r" is written as "\r\n". The index is advanced past
                                        // the changed byte so it is not tested again.
                                        for (int n = 10; n < data.Length - 1; n++)
                                        {
                                            if (data[n] == 13 && data[n + 1] == 13)
                                            {
                                                data[n + 1] = 10;
                                                n++;
                                            }
                                        }
                                        // The first 9 bytes of each reply are skipped; only the
                                        // data after them goes to the file.
                                        fs.Write(data, 9, data.Length - 9);
                                    }
                                    data = fp.SendCommand(true, "|J0;f;n");
                                }
                            }

                            if (fp.port != null)
                            {
                                fp.port.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Err(ex);
                    }
                    finally
                    {
                        status_msg("");
                    }
                }
            }
        }

        private void downloadToolStripButton_Click(object sender, EventArgs e)
        {
            get();
        }

        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
            if (downloadToolStripButton.Enabled)
            {
                get();
            }
        }

        private void rangeToolStripButton_Click(object sender, EventArgs e)
        {
            using (FormRange fr = new FormRange())
            {
                if (fr.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        using (FP fp = new FP())
                        {
                            init(fp);
                            // Range bounds are padded to five digits, e.g. 42 and 130 become
                            // "00042" and "00130".
                            fp.SendCommand(true, "|J0;N;{0:00000};{1:00000}", Program.start_range, Program.end_range);
                            show_progress(true);

                            using (FileStream fs = new FileStream(fr.saveFileDialog1.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                byte[] CRLF = new byte[2] { 0x0D, 0x0A };
                                while (true)
                                {
                                    Application.DoEvents();
                                    // Replies are read until none arrives or the second byte is
                                    // '@'; each reply is written without its first byte, followed
                                    // by CR LF.
                                    byte[] data = fp.GetResponse(null);
                                    if (data == null || (data.Length > 1 && data[1] == '@'))
                                    {
                                        break;
                                    }
                                    fs.Write(data, 1, data.Length - 1);
                                    fs.Write(CRLF, 0, CRLF.Length);
                                }
                            }

                            FileInfo fi = new FileInfo(fr.saveFileDialog1.FileName);
                            // An empty result file is deleted, so a range with no data leaves no
                            // file behind.
                            if (fi.Length == 0)
                            {
                                File.Delete(fi.FullName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        show_progress(false);
                        Err(ex);
                    }
                    finally
                    {
                        // Runs in every case, so the progress bar is hidden after both success and
                        // failure.
                        show_progress(false);
                    }
                }
            }
        }

        #endregion

        #region radio

        private void FormMain_Shown(object sender, EventArgs e)
        {
            // Pumps pending messages so the form has painted before radio_change runs.
            Application.DoEvents();
            radio_change();
        }

        void radio_change()
        {
            raw_update();
        }

        private void dailyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            radio_change();
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            radio_change();
        }

        void raw_update()
        {
        }

        private void daily_numTextBox_TextChanged(object sender, EventArgs e)
        {
            raw_update();
        }

        private void period_startTextBox_TextChanged(object sender, EventArgs e)
        {
            raw_update();
        }

        private void period_endTextBox_TextChanged(object sender, EventArgs e)
        {
            raw_update();
        }

        private void period_typeTextBox_TextChanged(object sender, EventArgs e)
        {
            raw_update();
        }

        private void buttonGo_Click(object sender, EventArgs e)
        {
        }

        private void startDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
        }

        private void endDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
        }

        #endregion

        // new
        private void newToolStripButton_Click(object sender, EventArgs e)
        {
            // Also clears the status label, which may still show the path of the last loaded file.
            ClearCells();
            status_msg("");
        }

        private void ClearCells()
        {
            // Commits any edit in progress so the cell being edited is cleared like the others.
            dataGridView1.EndEdit();
            for (int n = 0; n < dataGridView1.Rows.Count; n++)
            {
                DataGridViewCellCollection dgvCells = dataGridView1.Rows[n].Cells;
                for (int t = 0; t < dgvCells.Count; t++)
                {
                    if (dgvCells[t] is DataGridViewTextBoxCell)
                    {
                        // Button columns are neither text nor checkbox cells and are left
                        // unchanged.
                        dgvCells[t].Value = string.Empty;
                    }
                    else if (dgvCells[t] is DataGridViewCheckBoxCell)
                    {
                        dgvCells[t].Value = false;
                    }
                }
            }
        }

        private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// The terminal number is the one-based row position, so row 0 is terminal 1 whatever was
        /// loaded into it.
        /// </summary>
        EFT_POSTerminal row2eft(DataGridViewRow r)
        {
            EFT_POSTerminal eft = new EFT_POSTerminal();
            eft.Number = r.Index + 1;
            if (r.Cells[col_name.Name].FormattedValue != null)
            {
                eft.DisplayName = r.Cells[col_name.Name].FormattedValue.ToString();
            }
            if (r.Cells[col_ip.Name].FormattedValue != null)
            {
                eft.IPAddress = r.Cells[col_ip.Name].FormattedValue.ToString();
            }

            int port = 0;
            if (r.Cells[col_port.Name].FormattedValue != null)
            {
                eft.Port = int.TryParse(r.Cells[col_port.Name].FormattedValue.ToString(), out port) ? port : 0;
            }
            if (r.Cells[col_var.Name].Value != null)
            {
                // Relies on ClearCells or fill_grid having stored a bool in the checkbox cell.
                eft.Var2 = (bool)r.Cells[col_var.Name].Value;
            }
            if (r.Cells[col_tid.Name].FormattedValue != null)
            {
                eft.TID = r.Cells[col_tid.Name].FormattedValue.ToString().Trim();
            }

            if (col_mk.Visible && r.Cells[col_mk.Name].FormattedValue != null)
            {
                string mk = r.Cells[col_mk.Name].FormattedValue.ToString();
                // Only a value of exactly 32 characters is taken as the master key; shorter input
                // leaves MasterKey unset.
                if (mk.Length == 32)
                {
                    //32hex
                    eft.MasterKey = mk;
                }
            }

            if (col_middleware.Visible && r.Cells[col_middleware.Name].Value != null)
            {
                eft.Middleware = (bool)r.Cells[col_middleware.Name].Value;
            }

            if (col_acq.Visible && r.Cells[col_acq.Name].FormattedValue != null)
            {
                eft.ACQ = r.Cells[col_acq.Name].FormattedValue.ToString().Trim();
            }

            return eft;
        }

        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            // With no earlier save name, the dialog starts with the name of the last opened file.
            if (saveFileDialog1.FileName.Length == 0)
            {
                saveFileDialog1.FileName = openFileDialog1.FileName;
            }
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    List<EFT_POSTerminal> eft = new List<EFT_POSTerminal>();

                    for (int n = 0; n < dataGridView1.Rows.Count; n++)
                    {
                        EFT_POSTerminal item = row2eft(dataGridView1.Rows[n]);
                        // Rows without a port, IP address or display name are left out; if none
                        // remain, no file is written and the recent list is unchanged.
                        if (item.Number > 0 && item.Port != 0
                            && !string.IsNullOrEmpty(item.IPAddress)
                            && !string.IsNullOrEmpty(item.DisplayName))
                        {
                            eft.Add(item);
                        }
                    }

                    if (eft.Count > 0)
                    {
                        Program.Export2XML<EFT_POSTerminal[]>(eft.ToArray(), saveFileDialog1.FileName);
                        add_recent(saveFileDialog1.FileName);
                    }
                }
                catch (Exception ex)
                {
                    Err(ex);
                }
            }
        }

        /// <summary>
        /// The Random button fills the master key with 16 random bytes in hex: BitConverter gives
        /// "A1-B2-..." and removing the dashes leaves 32 characters, the length row2eft accepts.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView1.Columns[e.ColumnIndex].Name == col_gen.Name)
            {
                byte[] bMK = new byte[16];
                using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                {
                    rng.GetBytes(bMK);
                }
                dataGridView1[col_mk.Name, e.RowIndex].Value = BitConverter.ToString(bMK).Replace("-", "");
            }

            if (dataGridView1.Columns[e.ColumnIndex].Name == col_clear.Name)
            {
                dataGridView1[col_mk.Name, e.RowIndex].Value = string.Empty;
            }
            if (dataGridView1.Columns[e.ColumnIndex].Name == col_test.Name)
            {
                // The Test button writes a fixed 32-character value.
                dataGridView1[col_mk.Name, e.RowIndex].Value = "ABCDEF01234567899876543210ABCDEF";
            }
        }

        /// <summary>
        /// Each non-empty line needs exactly six tab-separated fields (name, IP, port, Var2, TID,
        /// master key); the first line with any other count ends the import and later lines are
        /// ignored.
        /// </summary>
        EFT_POSTerminal[] ImportFromText(string file)
        {
            string[] ts = File.ReadAllLines(file);

            List<EFT_POSTerminal> eft = new List<EFT_POSTerminal>();
            for (int n = 0; n < ts.Length; n++)
            {
                if (!string.IsNullOrEmpty(ts[n]))
                {
                    string[] arr = ts[n].Split('\t');
                    if (arr.Length != 6)
                    {
                        break;
                    }

                    // Number comes from the line position, so skipped blank lines leave gaps; Var2
                    // is true only for "true" in any letter case, and a port that does not parse
                    // becomes 0.
                    int port = 0;
                    eft.Add(new EFT_POSTerminal()
                    {
                        DisplayName = arr[0].TrimEnd(' '),
                        IPAddress = arr[1].TrimEnd(' '),
                        Port = (int.TryParse(arr[2], out port) ? port : 0),
                        Var2 = string.Equals(arr[3].ToLower(), "true"),
                        TID = arr[4].TrimEnd(' '),
                        MasterKey = arr[5].TrimEnd(' '),
                        ACQ = string.Empty,
                        Middleware = false,
                        Number = n + 1
                    });
                }
            }
            return eft.ToArray();
        }

        private void load_config(string file)
        {
            try
            {
                ClearCells();
                // The status label shows the file path; clicking it later opens Explorer on that
                // file.
                status_msg(file);
                EFT_POSTerminal[] eft = null;
                // Names ending in ".txt" use the text importer; every other file is read as XML.
                if (file.EndsWith(".txt"))
                {
                    eft = ImportFromText(file);
                }
                else
                {
                    eft = Program.ImportXML<EFT_POSTerminal[]>(file, true);
                }
                if (eft != null)
                {
                    fill_grid(eft);
                    add_recent(file);
                }
            }
            catch (Exception ex)
            {
                // Also called on failure: add_recent removes the entry and adds it back only if
                // the file still exists.
                add_recent(file);
                Err(ex);
            }
        }

        /// <summary>
        /// Keeps at most nine recent files, newest first, with no duplicates.
        /// </summary>
        void add_recent(string file)
        {
            ArrayList items = new ArrayList();
            object fl = Program.ReadRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, Program.reg_recent);
            if (fl != null && fl.ToString().Length > 0)
            {
                items.AddRange((string[])fl);
                int ix = items.IndexOf(file);
                if (ix != -1)
                {
                    items.RemoveAt(ix);
                }
            }
            // Trims to eight entries before the insert below, so the list never passes nine: nine
            // old entries plus a new file gives nine.
            while (items.Count >= 9)
            {
                items.RemoveAt(8);
            }
            // A missing file is not added again, which drops it from the list.
            if (File.Exists(file))
            {
                if (items.Count > 0)
                {
                    items.Insert(0, file);
                }
                else
                {
                    items.Add(file);
                }
            }
            Program.WriteRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, Program.reg_recent, (string[])items.ToArray(typeof(string)), Microsoft.Win32.RegistryValueKind.MultiString);
        }

        private void openToolStripButton_ButtonClick(object sender, EventArgs e)
        {
            dataGridView1.EndEdit();
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                load_config(openFileDialog1.FileName);
            }
        }

        private void dataGridView1_Validating(object sender, CancelEventArgs e)
        {
            
        }

        /// <summary>
        /// The display name is left-aligned and padded to 16 characters, and the option bits match
        /// ReadTerminals: Var2 alone gives 1, Middleware alone 2, both 3.
        /// </summary>
        private void ProgTerminal(FP fp, EFT_POSTerminal eft)
        {
            if (eft != null)
            {
                int flags = 0;
                if (eft.Var2)
                {
                    flags = flags.SetBitTo1(0);
                }
                if (eft.Middleware)
                {
                    flags = flags.SetBitTo1(1);
                }

                string cmd = string.Format("ZP;{0};{1,-16};{2};{3};{4};{5}", eft.Number, eft.DisplayName, eft.IPAddress, eft.Port, flags, eft.TID);
                // ACQ is added as a seventh field only for middleware rows that have a value.
                if (eft.Middleware && !string.IsNullOrEmpty(eft.ACQ))
                {
                    cmd += ";" + eft.ACQ;
                }
                status_msg(string.Format("Programming the row {0}", eft.Number));
                Application.DoEvents();
                fp.SendCommandGetString("{0}", cmd);
                // Called after each row, with 20000 as its first argument, before the next row is
                // sent.
                fp.WaitIfBusy(20000, true);
            }
        }

        /// <summary>
        /// Empty or null values pass; any non-digit character throws an error naming the field and
        /// row, which stops the whole upload.
        /// </summary>
        private void check_field(string fieldName, string fieldValue, int row)
        {
            if (!string.IsNullOrEmpty(fieldValue))
            {
                for (int i = 0; i < fieldValue.Length; i++)
                {
                    if (!Char.IsDigit(fieldValue[i]))
                    {
                        throw new Exception(string.Format("Invalid value of field '{0}' (row: {1})", fieldName, row));
                    }
                }
            }
        }

        private void uploadToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                status_msg("");
                dataGridView1.EndEdit();

                // Works on the selected rows, or on all rows when none are selected.
                for (int r = 0; r < dataGridView1.Rows.Count; r++)
                {
                    if (dataGridView1.SelectedRows.Count <= 0 || dataGridView1.Rows[r].Selected)
                    {
                        // Checks the first six columns for ';', which separates fields in the ZP
                        // command; the row number in the message is one-based.
                        for (int c = 0; c < 6; c++)
                        {
                            string z = ";";
                            string t = dataGridView1[c, r].FormattedValue.ToString();
                            if (t.Contains(z))
                            {
                                throw new Exception(string.Format("Character \"{1}\" is not allowed (row {2}): {0}", t, z, r + 1));
                            }
                        }
                    }
                }

                using (FP fp = new FP())
                {
                    init(fp, true);

                    ECR_Info ei = GetDeviceInfo(fp);
                    int count = (ei.Hardware == ECR_Hardware.TR_A20_07 || ei.Hardware == ECR_Hardware.TR_A21_27) ? 10 : 3;

                    int write = 0;
                    List<EFT_POSTerminal> checkedRows = new List<EFT_POSTerminal>();
                    for (int r = 0; r < dataGridView1.Rows.Count; r++)
                    {
                        DataGridViewRow dgvr = dataGridView1.Rows[r];
                        if (dataGridView1.SelectedRows.Count <= 0 || dataGridView1.Rows[r].Selected)
                        {
                            // Rows at or beyond the device's terminal count (3 or 10) are skipped
                            // without an error.
                            if (dgvr.Index < count)
                            {
                                EFT_POSTerminal eft = row2eft(dgvr);
                                check_field(col_tid.HeaderText, eft.TID, eft.Number);
                                // Middleware rows need a digits-only ACQ; the error uses the
                                // one-based terminal number.
                                if (eft.Middleware && string.IsNullOrEmpty(eft.ACQ))
                                {
                                    throw new Exception(string.Format("Field '{0}' is required field! (row: {1})",col_acq.HeaderText, eft.Number));
                                }
                                if (eft.Middleware)
                                {
                                    check_field(col_acq.HeaderText, eft.ACQ, eft.Number);
                                }

                                checkedRows.Add(eft);
                            }
                        }
                    }
                    // Every row is checked before the first one is programmed.
                    foreach (EFT_POSTerminal eft in checkedRows)
                    {
                        ProgTerminal(fp, eft);
                        write++;
                    }
                    // The count is shown only when at least one row was written.
                    if(write > 0)
                    {
                        status_msg(string.Format("Programmed {0} row(s).", write));
                    }

                    if (fp.port != null)
                    {
                        fp.port.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Err(ex);
            }
        }

        /// <summary>
        /// Rebuilt each time the menu opens, so it always matches the registry list.
        /// </summary>
        private void openToolStripButton_DropDownOpening(object sender, EventArgs e)
        {
            openToolStripButton.DropDownItems.Clear();
            object ofl = Program.ReadRegistry(Microsoft.Win32.Registry.CurrentUser, Program.reg_base, Program.reg_recent);
            if (ofl != null && ofl.ToString().Length > 0)
            {
                int i = 1;
                string amp = "&";
                foreach (string ofe in (string[])ofl)
                {
                    string file = Path.GetFileName(ofe);
                    // Items are numbered "&1) name" to "&9) name" with keyboard accelerators; '&'
                    // in a file name is doubled so it shows as a literal ampersand.
                    ToolStripItem ti = new ToolStripMenuItem(String.Format("{2}{0}) {1}", i++, file.Replace("&", "&&"), amp));
                    // The counter has already been increased, so after the ninth item later
                    // entries get no accelerator.
                    if (i == 10)
                    {
                        amp = "";
                    }
                    // The full path is kept in the Tag for ti_Click and shown as the tooltip.
                    ti.Tag = ofe;
                    ti.ToolTipText = ofe;
                    ti.Click += new EventHandler(ti_Click);
                    openToolStripButton.DropDownItems.Add(ti);
                }
            }
        }

        // load it
        void ti_Click(object sender, EventArgs e)
        {
            dataGridView1.EndEdit();
            string path = ((ToolStripMenuItem)sender).Tag.ToString();
            load_config(path);
        }

        /// <summary>
        /// Draws the one-based row number right-aligned in the row header, widening the header when
        /// the text plus 20 pixels does not fit; the drawing box is 10 pixels narrower than the
        /// header and centred vertically in the row.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null)
            {
                string rowIdx = (e.RowIndex + 1).ToString();
                SizeF sz = e.Graphics.MeasureString(rowIdx, dgv.DefaultCellStyle.Font);
                if (dgv.RowHeadersWidth < (int)(sz.Width + 20))
                {
                    dgv.RowHeadersWidth = (int)(sz.Width + 20);
                }
                StringFormat sf = new StringFormat() { Alignment = StringAlignment.Far };
                RectangleF rc = new RectangleF(e.RowBounds.Location.X, e.RowBounds.Location.Y + (e.RowBounds.Height - sz.Height) / 2, dgv.RowHeadersWidth - 10, sz.Height);
                Brush b = SystemBrushes.ControlText;
                e.Graphics.DrawString(rowIdx, dgv.DefaultCellStyle.Font, b, rc, sf);
                // Disposes the StringFormat created for this row; the system brush is not
                // disposed.
                sf.Dispose();
            }
        }

        /// <summary>
        /// Turning Middleware on makes the ACQ cell editable with a white background; turning it
        /// off makes it read-only and light gray. An ACQ value that is already there is kept.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null && e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                if (dgv.Columns[e.ColumnIndex].Name == col_middleware.Name || dgv.Columns[e.ColumnIndex].Name == col_acq.Name)
                {
                    DataGridViewTextBoxCell dgvtb = dgv.Rows[e.RowIndex].Cells[col_acq.Name] as DataGridViewTextBoxCell;
                    if (dgv.Columns[e.ColumnIndex].Name == col_middleware.Name)
                    {
                        bool v = (bool)(dgv.Rows[e.RowIndex].Cells[col_middleware.Name] as DataGridViewCheckBoxCell).Value;
                        dgvtb.ReadOnly = !v;
                        dgvtb.Style.BackColor = v ? System.Drawing.Color.White : System.Drawing.Color.LightGray;
                    }
                    dgv.Update();
                }
            }
        }

        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null && dgv.CurrentCell is DataGridViewCheckBoxCell)
            {
                // Commits a checkbox click at once, so CellValueChanged runs immediately instead
                // of when the cell loses focus.
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {
            // The label holds a path only after load_config; any other status text fails the
            // File.Exists test and nothing happens.
            string path = toolStripStatusLabel1.Text;
            if (File.Exists(path))
            {
                // Opens Explorer with the file selected.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe") { Arguments = string.Format("/select,\"{1}\"", Path.GetDirectoryName(path), path) });
            }
        }
    }
}
