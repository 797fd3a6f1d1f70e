/*
 * Drives EJfman's main window in-process. Each test builds a FormMain after clearing the registry
 * key, finds controls and handlers by name through UI, and passes dialog answers and file names
 * through UI.Answering. Register jobs go over FP, either to the registers on COM2 and COM3 or to
 * Stub processes on local TCP ports. Slots reads back what a job left in the slots. Each test
 * writes its text and XML files into its own temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Normevio;
using Xunit;
using EFT = EJfman.EFT_POSTerminal;

namespace EFTPOS.Tests
{
	/// <summary>
	/// EJfman's jobs through FormMain as Program starts it, and FP over the serial lines COM2 (a
	/// 10-slot register) and COM3 (a 3-slot one) that test.sh links to the stand-in.
	/// </summary>
	public class EJfmanTests : IDisposable
	{
		/// <summary>
		/// A fresh Guid per instance keeps the folders of separate tests apart; xUnit builds one
		/// instance for each test, so Dispose deletes only that test's files.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "ejfman-tests-" + Guid.NewGuid().ToString("N"));
		readonly EJfman.FormMain form;

		public EJfmanTests()
		{
			Directory.CreateDirectory(dir);
			// With false, a missing key raises no error; clearing it lets FormMain start from
			// defaults rather than from a port, speed or recent list stored by an earlier test.
			Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Normevio\ECR", false);
			form = new EJfman.FormMain();
			form.Show();
			// Most tests use the 10-slot register on COM2; tests that need the 3-slot one switch
			// the combo to COM3 themselves.
			Combo("portToolStripComboBox").Text = "COM2";
		}

		public void Dispose()
		{
			form.Dispose();
			Directory.Delete(dir, true);
		}

		DataGridView Grid { get { return UI.Get<DataGridView>(form, "dataGridView1"); } }
		ToolStripComboBox Combo(string name) { return UI.Get<ToolStripComboBox>(form, name); }
		string Status { get { return UI.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel1").Text; } }
		/// <summary>
		/// FormattedValue turns check-box cells into "True" or "False" and empty cells into "", so
		/// every cell compares as a string.
		/// </summary>
		string Cell(int row, string column) { return Grid[column, row].FormattedValue.ToString(); }
		List<string> Names { get { return Enumerable.Range(0, Grid.Rows.Count).Select(r => Cell(r, "col_name")).ToList(); } }

		/// <summary>
		/// The test object itself is the sender; the returned list is compared with expected
		/// message texts, and an empty list is taken as no message.
		/// </summary>
		List<string> Click(string handler, string file = null)
		{
			return UI.Answering(DialogResult.OK, () => UI.Call(form, handler, this, EventArgs.Empty), file);
		}

		string File(string name, params string[] lines)
		{
			string path = Path.Combine(dir, name);
			System.IO.File.WriteAllLines(path, lines);
			return path;
		}

		void Row(int row, string name, string tid = "1", bool middleware = false, string acq = "")
		{
			Grid["col_name", row].Value = name;
			Grid["col_ip", row].Value = "10.0.0." + row;
			Grid["col_port", row].Value = (3000 + row).ToString();
			Grid["col_tid", row].Value = tid;
			Grid["col_middleware", row].Value = middleware;
			Grid["col_acq", row].Value = acq;
		}

		/// <summary>
		/// Opens its own FP at 115200 and sends each ZP; command as given. It then returns the ZR;
		/// replies for slots 1 to 10 whatever the slot count, and the using block closes the port.
		/// </summary>
		static string[] Slots(string port, params string[] program)
		{
			using (FP fp = new FP())
			{
				fp.OpenPort(port, 115200);
				foreach (string cmd in program) fp.SendCommandGetString("ZP;{0}", cmd);
				return Enumerable.Range(1, 10).Select(n => fp.SendCommandGetString("ZR;{0}", n)).ToArray();
			}
		}

		[Fact]
		public void StartShowsTenEmptyRowsThePortAndTheSpeed()
		{
			// Runs the built program under mono as its own process, to check that Main opens the
			// titled window within the wait; the process is killed either way.
			using (var p = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(EJfman.FormMain).Assembly.Location + "\"") { UseShellExecute = false }))
			{
				bool shown = UI.Window("EFTPOS Config - A. Sample", 100);
				p.Kill();
				Assert.True(shown);
			}
			Assert.Equal(10, Grid.Rows.Count);
			Assert.All(Names, n => Assert.Equal("", n));
			Assert.StartsWith("Version ", UI.Get<ToolStripStatusLabel>(form, "verToolStripStatusLabel").Text);
			var ports = Combo("portToolStripComboBox");
			// The next FormMain must take the port and the speed from this key: the last listed
			// port, and 38400 stored as a DWORD.
			using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Normevio\ECR"))
			{
				key.SetValue("Port", ports.Items[ports.Items.Count - 1]);
				key.SetValue("Speed", 38400, RegistryValueKind.DWord);
			}
			using (var f = new EJfman.FormMain())
			{
				Assert.Equal(ports.Items[ports.Items.Count - 1], UI.Get<ToolStripComboBox>(f, "portToolStripComboBox").Text);
				Assert.Equal("38400", UI.Get<ToolStripComboBox>(f, "speedToolStripComboBox").Text);
			}
			// Without the key, the first listed port and 115200 are the defaults.
			Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Normevio\ECR", false);
			using (var f = new EJfman.FormMain())
			{
				Assert.Equal(ports.Items[0], UI.Get<ToolStripComboBox>(f, "portToolStripComboBox").Text);
				Assert.Equal("115200", UI.Get<ToolStripComboBox>(f, "speedToolStripComboBox").Text);
			}
		}

		[Fact]
		public void ClearEmptiesEveryCell()
		{
			Row(0, "A", middleware: true, acq: "12");
			Grid["col_var", 0].Value = true;
			Click("newToolStripButton_Click");
			// The expected values follow the column list; check-box columns come back as "False"
			// and text columns as "".
			Assert.Equal(new[] { "", "", "", "False", "", "False", "" }, new[] { "col_name", "col_ip", "col_port", "col_var", "col_tid", "col_middleware", "col_acq" }.Select(c => Cell(0, c)));
		}

		[Fact]
		public void OpenTextAndXmlAndAFailingFileJoinsTheRecentList()
		{
			// Text lines are tab-separated name, IP, port, Var flag, TID and master key. The blank
			// line adds no row, so Two lands in row 2.
			Assert.Empty(UI.Answering(DialogResult.OK, () => UI.Call(form, "load_config", File("a.txt", "Shop\t10.0.0.1\t2000\ttrue\t11\tMK", "", "Two\t10.0.0.2\t2001\tfalse\t22\t"))));
			Assert.Equal(new[] { "Shop", "Two" }, Names.Take(2));
			Assert.Equal("True", Cell(0, "col_var"));
			string xml = Path.Combine(dir, "b.xml");
			EJfman.Program.Export2XML(new[] { new EFT { Number = 1, DisplayName = "X", IPAddress = "1.2.3.4", Port = 5, Middleware = true, ACQ = "009" } }, xml);
			UI.Call(form, "load_config", xml);
			// Loading the one-terminal XML replaces the grid, so the second row is empty again.
			Assert.Equal(new[] { "X", "" }, Names.Take(2));
			Assert.Equal("009", Cell(0, "col_acq"));

			// A well-formed XML file with another root gives a message naming only the file, yet
			// its path still goes first in RecentFilesEFT.
			string bad = File("c.xml", "<?xml version=\"1.0\"?>", "<Other />");
			Assert.Equal(new[] { "Invalid data on file: c.xml" }, UI.Answering(DialogResult.OK, () => UI.Call(form, "load_config", bad)));
			var recent = (string[])EJfman.Program.ReadRegistry(Registry.CurrentUser, @"SOFTWARE\Normevio\ECR", "RecentFilesEFT");
			Assert.Equal(bad, recent[0]);
		}

		[Fact]
		public void RecentFilesDropDownLoadsOne()
		{
			// After ten loads the drop-down lists nine paths, newest first: f10 down to f2, so f1
			// has fallen off. Item 3 is therefore f7, and clicking it puts N7 in the first row.
			var files = Enumerable.Range(1, 10).Select(i => File("f" + i + ".txt", "N" + i + "\t1\t1\tfalse\t1\t")).ToList();
			foreach (var f in files) UI.Call(form, "load_config", f);
			var open = UI.Get<ToolStripSplitButton>(form, "openToolStripButton");
			Click("openToolStripButton_DropDownOpening");
			Assert.Equal(Enumerable.Range(2, 9).Reverse().Select(i => files[i - 1]), open.DropDownItems.Cast<ToolStripItem>().Select(i => (string)i.Tag));
			open.DropDownItems[3].PerformClick();
			Assert.Equal("N7", Names[0]);
		}

		[Fact]
		public void SaveWritesOnlyRowsWithPortIpAndName()
		{
			// Row 1 has no name and row 2 loses its port, so only row 0 is saved; its port 3000
			// comes from Row(0).
			Row(0, "Full");
			Row(1, "");
			Row(2, "NoPort");
			Grid["col_port", 2].Value = "";
			string xml = Path.Combine(dir, "saved.xml");
			Assert.Empty(Click("saveToolStripButton_Click", xml));
			var saved = EJfman.Program.ImportXML<EFT[]>(xml);
			Assert.Equal(new[] { "Full" }, saved.Select(e => e.DisplayName));
			Assert.Equal(3000, saved[0].Port);
		}

		[Fact]
		public void FromEcrFillsTheSlotCountOfTheModel()
		{
			// Slot 1 gets flags 1 (bit 0, Var) and slot 10 gets flags 2 (bit 1, Middleware) with
			// ACQ 333. The download must land them in rows 1 and 10.
			Slots("COM2", "1;Ten;10.0.0.1;4001;1;111", "10;Last;10.0.0.10;4010;2;222;333");
			Assert.Empty(Click("downloadToolStripButton_Click"));
			Assert.Equal(new[] { "Ten", "Last" }, new[] { Names[0], Names[9] });
			Assert.Equal(new[] { "10.0.0.1", "4001", "True", "111" }, new[] { "col_ip", "col_port", "col_var", "col_tid" }.Select(c => Cell(0, c)));
			Assert.Equal(new[] { "True", "333" }, new[] { Cell(9, "col_middleware"), Cell(9, "col_acq") });

			// COM3 has three slots, so after its download every row past the third stays empty.
			Slots("COM3", "1;Three;1.1.1.1;1;0;1");
			Combo("portToolStripComboBox").Text = "COM3";
			Assert.Empty(Click("downloadToolStripButton_Click"));
			Assert.Equal("Three", Names[0]);
			Assert.All(Names.Skip(3), n => Assert.Equal("", n));
		}

		[Fact]
		public void ToEcrProgramsTheRowsWithinTheSlotCount()
		{
			// On the 3-slot register only three of the four rows are programmed. Row 1 becomes Mid
			// with Middleware, giving flags 2 and a trailing ACQ field; the others get flags 0 and
			// no ACQ.
			Combo("portToolStripComboBox").Text = "COM3";
			for (int r = 0; r < 4; r++) Row(r, "Row" + r, "10" + r);
			Row(1, "Mid", "77", middleware: true, acq: "123");
			Assert.Empty(Click("uploadToolStripButton_Click"));
			Assert.Equal("Programmed 3 row(s).", Status);
			var slots = Slots("COM3");
			// Names come back padded with spaces, so each field is trimmed before comparing.
			Assert.Equal(new[] { "1;Row0;10.0.0.0;3000;0;100", "2;Mid;10.0.0.1;3001;2;77;123", "3;Row2;10.0.0.2;3002;0;102" },
				slots.Take(3).Select(s => string.Join(";", s.Split(';').Select(f => f.TrimEnd()))));
		}

		[Fact]
		public void ChecksStopTheUploadBeforeAnythingIsSent()
		{
			// Slot 1 holds Kept first. Every upload below fails, and the last assert shows slot 1
			// was never rewritten, so all rows are checked before the first ZP is sent.
			Slots("COM2", "1;Kept;1.1.1.1;1;0;1");
			Func<string> upload = () => string.Join("|", Click("uploadToolStripButton_Click"));
			Row(0, "New");
			Row(1, "Semi;colon");
			// Messages count rows from 1, so grid index 1 is row 2.
			Assert.Equal("Character \";\" is not allowed (row 2): Semi;colon", upload());
			Row(1, "B", tid: "12a");
			Assert.Equal("Invalid value of field 'Terminal ID' (row: 2)", upload());
			Row(1, "B", middleware: true);
			Assert.Equal("Field 'ACQ' is required field! (row: 2)", upload());
			Row(1, "B", middleware: true, acq: "1x");
			Assert.Equal("Invalid value of field 'ACQ' (row: 2)", upload());
			Assert.StartsWith("1;Kept;", Slots("COM2")[0]);
		}

		[Fact]
		public void GetDeviceInfo_ModelsAndUnknownRegisters()
		{
			// Each case starts a Stub on its own TCP port with the given serial. A PCR serial maps
			// to TR_A21_27, the two-character serial to an unrecognised device, and the empty one
			// to a missing device.
			foreach (var c in new[] { Tuple.Create(8121, "PCR00000001", "TR_A21_27"), Tuple.Create(8122, "AB", "ERROR: Unrecognized device"), Tuple.Create(8123, "", "ERROR: Device missing.") })
			{
				using (var stub = new Stub(c.Item1, "--serial", c.Item2))
				using (var fp = new FP())
				{
					fp.OpenTCPConnection("127.0.0.1", stub.Port, "");
					// The expected text is either the Hardware name or the message of the
					// exception that GetDeviceInfo throws; the when filter keeps a failed
					// Assert.Equal from being caught and compared again.
					try { Assert.Equal(c.Item3, ((EJfman.ECR_Info)UI.Call(form, "GetDeviceInfo", fp)).Hardware.ToString()); }
					catch (Exception ex) when (!(ex is Xunit.Sdk.XunitException)) { Assert.Equal(c.Item3, ex.Message); }
				}
			}
		}

		[Fact]
		public void ProgTerminalAndReadTerminals_MiddlewareBitAndAcq()
		{
			// Var2 with Middleware gives flags 3 (bits 0 and 1) plus the ACQ. With neither flag
			// set, the flags are 0 and no ACQ is sent even though one was given. Names come back
			// padded to 16 characters.
			using (FP fp = new FP())
			{
				fp.OpenPort("COM2", 115200);
				UI.Call(form, "ProgTerminal", fp, new EFT { Number = 4, DisplayName = "M", IPAddress = "1.1.1.1", Port = 9, Var2 = true, Middleware = true, ACQ = "045", TID = "1" });
				UI.Call(form, "ProgTerminal", fp, new EFT { Number = 5, DisplayName = "N", IPAddress = "1.1.1.1", Port = 9, ACQ = "046", TID = "1" });
				// Slot 6 gets ACQ 047 with flags 0; ReadTerminals reports "" for it, so an ACQ is
				// read only when the Middleware bit is set.
				fp.SendCommandGetString("ZP;6;O;1.1.1.1;9;0;1;047");
				Assert.Equal("4;M               ;1.1.1.1;9;3;1;045", fp.SendCommandGetString("ZR;4"));
				Assert.Equal("5;N               ;1.1.1.1;9;0;1", fp.SendCommandGetString("ZR;5"));
				// Skip(3) leaves slots 4, 5 and 6.
				var read = ((EFT[])UI.Call(form, "ReadTerminals", fp, 6)).Skip(3).ToList();
				Assert.Equal(new[] { true, false, false }, read.Select(e => e.Var2));
				Assert.Equal(new[] { true, false, false }, read.Select(e => e.Middleware));
				Assert.Equal(new[] { "045", "", "" }, read.Select(e => e.ACQ));
			}
		}

		[Fact]
		public void MiddlewareUnlocksAcq()
		{
			// The ACQ cell refuses typing until Middleware is ticked; ticking turns it white and
			// accepts 123, which the upload sends with flags 2.
			Row(0, "Mid", "77");
			var acq = Grid["col_acq", 0];
			Assert.False(UI.Type(acq, "111"));
			UI.Tick(Grid["col_middleware", 0], true);
			Assert.Equal(Color.White, acq.Style.BackColor);
			Assert.True(UI.Type(acq, "123"));
			Assert.Empty(Click("uploadToolStripButton_Click"));
			Assert.Equal("1;Mid;10.0.0.0;3000;2;77;123", string.Join(";", Slots("COM2")[0].Split(';').Select(f => f.TrimEnd())));
			UI.Tick(Grid["col_middleware", 0], false);
			Assert.False(UI.Type(acq, "456"));
			Assert.Equal(Color.LightGray, acq.Style.BackColor);
		}

		[Fact]
		public void StatusLabelAsksExplorerToShowTheOpenedFile()
		{
			// A recording Explorer first on PATH: it appends its arguments to explorer.args.
			string explorer = Path.Combine(dir, "explorer.exe"), record = explorer + ".args", path = Environment.GetEnvironmentVariable("PATH");
			System.IO.File.WriteAllText(explorer, "#!/bin/sh\necho \"$*\" >> \"$0.args\"\n");
			// WaitForExit makes sure the script is executable before any click.
			Process.Start("chmod", "+x \"" + explorer + "\"").WaitForExit();
			var label = UI.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel1");
			// The test folder goes first on PATH so the script named explorer.exe is the one
			// found; finally puts the old PATH back.
			Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
			try
			{
				// A failed load of a missing file comes first; clicking the label after it must
				// start nothing, since the record holds just one line.
				UI.Answering(DialogResult.OK, () => UI.Call(form, "load_config", Path.Combine(dir, "missing.txt")));
				label.PerformClick();
				string file = File("a.txt", "Shop\t10.0.0.1\t2000\ttrue\t11\t");
				UI.Call(form, "load_config", file);
				label.PerformClick();
				// Waits up to five seconds (50 × 100 ms) for the record, then 300 ms more, so a
				// late second call would still show up as an extra line.
				for (int i = 0; i < 50 && !System.IO.File.Exists(record); i++) System.Threading.Thread.Sleep(100);
				System.Threading.Thread.Sleep(300);
				Assert.Equal(new[] { "/select," + file }, System.IO.File.ReadAllLines(record));
			}
			finally { Environment.SetEnvironmentVariable("PATH", path); }
			// With the PATH of stubs/with-ecr.sh, the Explorer stand-in answers and the program goes on.
			label.PerformClick();
		}

		[Fact]
		public void AddNode_AnEntryOrErrorOfUnder33CharactersIsOneNode()
		{
			// A message shorter than 33 characters ends up as the only child text under the first
			// top node.
			UI.Call(form, "add_node", "The serial port is not open.");
			Assert.Equal("The serial port is not open.", UI.Get<TreeView>(form, "treeView1").Nodes[0].FirstNode.Text);
		}

		[Fact]
		public void Row2eft_MasterKeyOnlyWithThirtyTwoCharactersAndAVisibleColumn()
		{
			// Sets col_mk in row 0 and returns the MasterKey that row2eft builds from the row.
			Func<string, string> mk = key =>
			{
				Grid["col_mk", 0].Value = key;
				return ((EFT)UI.Call(form, "row2eft", Grid.Rows[0])).MasterKey;
			};
			string key32 = new string('A', 32);
			// With col_mk hidden, even a 32-character key gives ""; once the column is visible, 32
			// characters are kept and 31 give "".
			Assert.Equal("", mk(key32));
			Grid.Columns["col_mk"].Visible = true;
			Assert.Equal(key32, mk(key32));
			Assert.Equal("", mk(key32.Substring(1)));
		}
	}
}
