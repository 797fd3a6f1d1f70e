/*
 * Drives EFTPOS_Config's main window in-process. Program's static fields (ver, port_name,
 * port_speed, fp) and handlers are reached by name through UI, and dialog answers and file names
 * go in through UI.Answering. ecr_io calls run after a connection is opened on Fp, to the
 * registers on COM1 and COM3 or to Stub processes on TCP ports. The grid is bound to
 * EFT_POSTerminal objects, so tests read and change rows through them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using EFTPOS_Config;
using EvraRia;
using Microsoft.Win32;
using Xunit;

namespace EFTPOS.Tests
{
	/// <summary>
	/// EFTPOS_Config's jobs through FormMain as Program starts it; the register jobs over the serial
	/// line COM1 (a 5-slot register) and COM3 (a 3-slot one) that test.sh links to the stand-in.
	/// </summary>
	public class EftposConfigTests : IDisposable
	{
		/// <summary>
		/// Program is found by full name in FormMain's assembly; Fp reads its static fp field anew
		/// on each use.
		/// </summary>
		static readonly Type ProgramType = typeof(FormMain).Assembly.GetType("EFTPOS_Config.Program");
		static ESD Fp { get { return UI.Get<ESD>(ProgramType, "fp"); } }
		readonly string dir = Path.Combine(Path.GetTempPath(), "eftpos-tests-" + Guid.NewGuid().ToString("N"));
		readonly FormMain form;

		public EftposConfigTests()
		{
			Directory.CreateDirectory(dir);
			// Cleared so the port, speed and recent files start from defaults.
			Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Normevio\ECR", false);
			// Main reads the version before it creates the window.
			UI.Set(ProgramType, "ver", new Version(1, 0, 0));
			form = new FormMain();
			form.Show();
			// COM1 is the 5-slot register; Port also sets the speed to 115200.
			Port("COM1");
		}

		public void Dispose()
		{
			// Closes whatever connection a test left on Fp before the form is disposed.
			Fp.CloseConnection();
			form.Dispose();
			Directory.Delete(dir, true);
		}

		DataGridView Grid { get { return UI.Get<DataGridView>(form, "gridEFT"); } }
		/// <summary>
		/// DataBoundItem gives the EFT_POSTerminal behind each row; changing its properties changes
		/// what save, upload and check_rows work on, without typing in cells.
		/// </summary>
		List<EFT_POSTerminal> Rows { get { return Grid.Rows.Cast<DataGridViewRow>().Select(r => (EFT_POSTerminal)r.DataBoundItem).ToList(); } }
		string Status { get { return UI.Get<ToolStripStatusLabel>(form, "labelSerial").Text; } }

		void Port(string name)
		{
			UI.Get<ToolStripComboBox>(form, "portToolStripComboBox").Text = name;
			UI.Get<ToolStripComboBox>(form, "speedToolStripComboBox").Text = "115200";
		}

		string File(string name, params string[] lines)
		{
			string path = Path.Combine(dir, name);
			System.IO.File.WriteAllLines(path, lines);
			return path;
		}

		/// <summary>
		/// Yes is the default answer, so upload and delete confirmations go ahead unless a test
		/// passes No.
		/// </summary>
		List<string> Click(string handler, DialogResult answer = DialogResult.Yes, string file = null)
		{
			return UI.Answering(answer, () => UI.Call(form, handler, this, EventArgs.Empty), file);
		}

		List<string> Load(string path)
		{
			return UI.Answering(DialogResult.OK, () => UI.Call(form, "load_file", path));
		}

		static void ProgramSlots(params EFT_POSTerminal[] terminals)
		{
			// Writes each terminal into the slot of its Number over COM1, then closes the port
			// again.
			Fp.OpenSerialPortConnection("COM1", 115200);
			foreach (var t in terminals) ecr_io.ProgramTerminal(t);
			Fp.ClosePort();
		}

		static EFT_POSTerminal Terminal(int number, string name, bool var2 = false, bool middleware = false, string acq = "")
		{
			return new EFT_POSTerminal { Number = number, DisplayName = name, IPAddress = "10.0.0." + number, Port = 2000 + number, TID = "1234567" + number, Var2 = var2, Middleware = middleware, ACQ = acq };
		}

		[Fact]
		public void StartShowsPortSpeedVersionAndFiveEmptyRows()
		{
			// Main as the README starts it: its window opens, and no error box.
			using (var p = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(FormMain).Assembly.Location + "\"") { UseShellExecute = false }))
			{
				// The window must appear within the wait, and no box titled Program.main may show
				// up.
				bool shown = UI.Window("EFTPOS Config - NORMA", 100);
				bool failed = UI.Window("Program.main", 1);
				p.Kill();
				Assert.True(shown && !failed);
			}
			// The window with the values that Main takes from the registry.
			UI.Set(ProgramType, "port_name", "COM7");
			// A new FormMain shows these two values in the toolbar, the version from ver set in
			// the constructor, the five speeds and five empty rows.
			UI.Set(ProgramType, "port_speed", 19200);
			using (var f = new FormMain())
			{
				f.Show();
				var grid = UI.Get<DataGridView>(f, "gridEFT");
				Assert.Equal(new[] { "COM7", "19200", "9600,19200,38400,57600,115200", "Version: 1.0.0", "5" }, new[] {
					UI.Get<ToolStripComboBox>(f, "portToolStripComboBox").Text, UI.Get<ToolStripComboBox>(f, "speedToolStripComboBox").Text,
					string.Join(",", UI.Get<ToolStripComboBox>(f, "speedToolStripComboBox").Items.Cast<string>()),
					UI.Get<Label>(f, "lblVersion").Text, grid.Rows.Count.ToString() });
				Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("", ((EFT_POSTerminal)r.DataBoundItem).DisplayName));
			}
		}

		[Fact]
		public void ClearGoesBackToFiveEmptyRows()
		{
			// Six lines give six rows, one more than a new grid has; Clear goes back to exactly
			// five rows, numbered 1 to 5 and empty.
			Load(File("a.txt", "Shop\t10.0.0.1\t2000\ttrue\t111\tMK", "B\t10.0.0.2\t2001\tfalse\t222\t", "C\t1\t1\tfalse\t3\t", "D\t1\t1\tfalse\t4\t", "E\t1\t1\tfalse\t5\t", "F\t1\t1\tfalse\t6\t"));
			Assert.Equal(6, Rows.Count);
			Click("newToolStripButton_Click");
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Rows.Select(r => r.Number));
			Assert.All(Rows, r => Assert.True(r.DisplayName == "" && r.IPAddress == "" && r.Port == 0 && !r.Var2 && r.TID == ""));
		}

		[Fact]
		public void OpenTextAndXmlFilesAndRefuseOthers()
		{
			// The 14-character name is cut to 13. The blank line adds no row but still counts, so
			// B gets Number 3. Port x reads as 0, and the grid is filled up to five rows.
			Assert.Empty(Load(File("list.txt", "A fourteen chr\t10.0.0.1\t2000\tTrue\t111\tMK", "", "B\t10.0.0.2\tx\tfalse\t222\t")));
			Assert.Equal(new[] { "A fourteen ch", "B", "", "", "" }, Rows.Select(r => r.DisplayName));
			Assert.Equal(3, Rows[1].Number);
			Assert.True(Rows[0].Var2);
			Assert.Equal("MK", Rows[0].MasterKey);
			Assert.Equal(0, Rows[1].Port);

			string xml = Path.Combine(dir, "list.xml");
			// Written with the same serializer type that Load reads back, including the Middleware
			// terminal with ACQ 123.
			using (var stream = System.IO.File.Create(xml))
				new XmlSerializer(typeof(EFT_POSTerminal[])).Serialize(stream, new[] { Terminal(1, "X"), Terminal(2, "Y", middleware: true, acq: "123") });
			Assert.Empty(Load(xml));
			Assert.Equal(new[] { "X", "Y", "", "", "" }, Rows.Select(r => r.DisplayName));
			Assert.Equal("123", Rows[1].ACQ);

			// Not a terminal list: the grid stays as it was.
			Assert.Empty(Load(File("other.txt", "just one column")));
			// An XML file with another root gives a message naming it, and a missing file gives
			// one message; after all three loads the grid still holds X and Y.
			Assert.Equal(new[] { "Invalid data on file: other.xml" }, Load(File("other.xml", "<?xml version=\"1.0\"?>", "<Other />")));
			Assert.Single(Load(Path.Combine(dir, "missing.txt")));
			Assert.Equal(new[] { "X", "Y", "", "", "" }, Rows.Select(r => r.DisplayName));
		}

		[Fact]
		public void RecentFilesNewestFirstAtMostNineAndMissingOnesDropped()
		{
			// Eleven loads, then f4 again. f4 moves to the front instead of appearing twice, f11
			// to f5 and f3 follow, and the list stops at nine, so f2 and f1 are gone.
			var files = Enumerable.Range(1, 11).Select(i => File("f" + i + ".txt", "N" + i + "\t1\t1\tfalse\t1\t")).ToList();
			foreach (var f in files) Load(f);
			Load(files[3]);
			var open = UI.Get<ToolStripSplitButton>(form, "openToolStripButton");
			UI.Call(form, "openToolStripButton_DropDownOpening", open, EventArgs.Empty);
			Assert.Equal(new[] { 4, 11, 10, 9, 8, 7, 6, 5, 3 }.Select(i => files[i - 1]), open.DropDownItems.Cast<ToolStripItem>().Select(i => (string)i.Tag));
			Assert.Equal("&1) f4.txt", open.DropDownItems[0].Text);

			// f11 is deleted, so clicking its item gives one message, while item 2 (f10) still
			// loads; reopening lists eight entries, f10 first and no f11.
			System.IO.File.Delete(files[10]);
			Assert.Single(UI.Answering(DialogResult.OK, () => open.DropDownItems[1].PerformClick()));
			open.DropDownItems[2].PerformClick();
			Assert.Equal("N10", Rows[0].DisplayName);
			UI.Call(form, "openToolStripButton_DropDownOpening", open, EventArgs.Empty);
			Assert.Equal(new[] { 10, 4, 9, 8, 7, 6, 5, 3 }.Select(i => files[i - 1]), open.DropDownItems.Cast<ToolStripItem>().Select(i => (string)i.Tag));
		}

		[Fact]
		public void SaveWritesAllRowsThatOpenReadsBack()
		{
			// One text line, padded to five rows; row 2 gets Middleware and ACQ 007 on its bound
			// object.
			Load(File("in.txt", "Shop\t10.0.0.1\t2000\ttrue\t111\tMK"));
			Rows[1].Middleware = true;
			Rows[1].ACQ = "007";
			string xml = Path.Combine(dir, "saved.xml");
			Assert.Empty(Click("saveToolStripButton_Click", file: xml));
			Click("newToolStripButton_Click");
			Load(xml);
			// All five rows come back, empty ones included, and the saved file becomes the newest
			// recent file.
			Assert.Equal(5, Rows.Count);
			Assert.Equal(new object[] { "Shop", "10.0.0.1", 2000, true, "111", "MK" }, new object[] { Rows[0].DisplayName, Rows[0].IPAddress, Rows[0].Port, Rows[0].Var2, Rows[0].TID, Rows[0].MasterKey });
			Assert.True(Rows[1].Middleware);
			Assert.Equal("007", Rows[1].ACQ);
			Assert.Equal(xml, RecentFiles()[0]);
		}

		static string[] RecentFiles()
		{
			return (string[])UI.Call(ProgramType, "ReadRecentFiles");
		}

		[Fact]
		public void FromEcrReadsTheSlotsAndStoresPortAndSpeed()
		{
			// Slots 1, 2 and 5 are filled, so rows 3 and 4 come back empty. Row 1 gets Var from
			// bit 0, and row 2 gets its ACQ along with the Middleware bit.
			ProgramSlots(Terminal(1, "First", var2: true), Terminal(2, "Second", middleware: true, acq: "042"), Terminal(5, "Fifth"));
			Assert.Empty(Click("downloadToolStripButton_Click"));
			Assert.Equal("Norma Plus II (DRF00000001)", Status);
			Assert.Equal(new[] { "First", "Second", "Fifth" }, Rows.Where((r, i) => i != 2 && i != 3).Select(r => r.DisplayName));
			Assert.Equal(new object[] { "10.0.0.1", 2001, true, "12345671" }, new object[] { Rows[0].IPAddress, Rows[0].Port, Rows[0].Var2, Rows[0].TID });
			Assert.Equal("042", Rows[1].ACQ);
			Assert.Equal(Color.White, Grid.Rows[1].Cells["col_acq"].Style.BackColor);
			// The download stores the port and speed it used under the key, and leaves Fp closed.
			using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Normevio\ECR"))
				Assert.Equal(new object[] { "COM1", 115200 }, new[] { key.GetValue("Port"), key.GetValue("Speed") });
			Assert.False(Fp.IsPortOpen());
		}

		[Fact]
		public void FromToAndDeleteShowAnErrorWithoutARegister()
		{
			// No register answers on COM9. Download and upload each give one box and delete gives
			// two, and the window stays open.
			Port("COM9");
			Assert.Single(Click("downloadToolStripButton_Click"));
			Assert.Single(Click("uploadToolStripButton_Click"));
			Assert.Equal(2, Click("deleteToolStripButton_Click").Count);
			Assert.True(form.Visible);
		}

		[Fact]
		public void ToEcrProgramsTheSelectedRowsWithinTheSlotCount()
		{
			// Rows 1, 2 and 6 are selected, but COM1 has five slots, so the question counts two
			// rows. Slot 5 keeps OldFive, while slot 2 takes Two with ACQ 321 and TID 222.
			ProgramSlots(Terminal(2, "Old"), Terminal(5, "OldFive"));
			Load(File("up.txt", "One\t10.0.0.1\t2001\ttrue\t111\t", "Two\t10.0.0.2\t2002\tfalse\t222\t", "Three\t1\t3\tfalse\t3\t",
				"Four\t1\t4\tfalse\t4\t", "Five\t1\t5\tfalse\t5\t", "Six\t1\t6\tfalse\t6\t"));
			Grid.Rows[1].Cells["col_middleware"].Value = true;
			Grid.Rows[1].Cells["col_acq"].Value = "321";
			Grid.Rows[0].Selected = true;
			Grid.Rows[1].Selected = true;
			Grid.Rows[5].Selected = true;
			Assert.Equal(new[] { "Upload selected 2 rows to the ECR?" }, Click("uploadToolStripButton_Click"));

			Fp.OpenSerialPortConnection("COM1", 115200);
			var read = Enumerable.Range(1, 5).Select(ecr_io.ReadTerminal).ToList();
			Assert.Equal(new[] { "One", "Two", "OldFive" }, read.Where((t, i) => i != 2 && i != 3).Select(t => t.DisplayName));
			Assert.True(read[0].Var2);
			Assert.Equal("321", read[1].ACQ);
			Assert.Equal("222", read[1].TID);
		}

		[Fact]
		public void ToEcrRefusesBadRowsBeforeAnythingIsSent()
		{
			// The question comes before the check here; the row with "/" stops the upload, so slot
			// 1 keeps Kept.
			ProgramSlots(Terminal(1, "Kept"));
			Load(File("bad.txt", "One/Two\t10.0.0.1\t2001\ttrue\t111\t"));
			Assert.Equal(new[] { "Upload all data to the ECR?", "Character \"/\" is not allowed (row 1): One/Two" }, Click("uploadToolStripButton_Click"));
			Fp.OpenSerialPortConnection("COM1", 115200);
			Assert.Equal("Kept", ecr_io.ReadTerminal(1).DisplayName);
		}

		[Fact]
		public void CheckRows_AcqRules()
		{
			// Runs check_rows on row 1 alone after setting its Middleware and ACQ, and returns
			// "ok" or the exception message.
			Func<bool, string, string> check = (middleware, acq) =>
			{
				Rows[0].Middleware = middleware;
				Rows[0].ACQ = acq;
				try { UI.Call(form, "check_rows", Grid.Rows.Cast<DataGridViewRow>().Take(1).ToList()); return "ok"; }
				catch (Exception ex) { return ex.Message; }
			};
			// With Middleware, an ACQ is required and must be three digits; "1/2" gets the slash
			// message rather than the digit one. Without Middleware, any ACQ passes.
			Assert.Equal("Field 'ACQ' is required field! (row: 1)", check(true, ""));
			Assert.Equal("The 'ACQ' field should be 3 digits! (row: 1)", check(true, "12"));
			Assert.Equal("Invalid value of field 'ACQ' (row: 1)", check(true, "1a2"));
			Assert.Equal("Character \"/\" is not allowed (row 1): 1/2", check(true, "1/2"));
			Assert.Equal("ok", check(true, "123"));
			Assert.Equal("ok", check(false, "x"));
		}

		[Fact]
		public void CancelledConfirmationSendsNothing()
		{
			// Answering No leaves one message, the question, and slot 1 still holds Kept.
			ProgramSlots(Terminal(1, "Kept"));
			Load(File("up.txt", "New\t10.0.0.1\t2001\ttrue\t111\t"));
			Assert.Single(Click("uploadToolStripButton_Click", DialogResult.No));
			Fp.OpenSerialPortConnection("COM1", 115200);
			Assert.Equal("Kept", ecr_io.ReadTerminal(1).DisplayName);
		}

		[Fact]
		public void DeleteEftEmptiesEverySlotAndReadsTheListBack()
		{
			// Delete empties the slots and reads them back: all five rows come back empty, and the
			// status names the register again.
			ProgramSlots(Terminal(1, "A"), Terminal(3, "C", middleware: true, acq: "111"));
			Assert.Single(Click("deleteToolStripButton_Click"));
			Assert.All(Rows, r => Assert.True(r.DisplayName == "" && r.IPAddress == "" && r.Port == 0 && !r.Middleware));
			Assert.Equal(5, Rows.Count);
			Assert.Equal("Norma Plus II (DRF00000001)", Status);
		}

		[Fact]
		public void MiddlewareUnlocksAcqAndBadValuesAreRefused()
		{
			// The ACQ cell stays locked until Middleware is ticked; the typed 456 reaches slot 1
			// with the upload.
			var acq = Grid.Rows[0].Cells["col_acq"];
			Assert.False(UI.Type(acq, "111"));
			UI.Tick(Grid.Rows[0].Cells["col_middleware"], true);
			Assert.Equal(Color.White, acq.Style.BackColor);
			Assert.True(UI.Type(acq, "456"));
			Assert.Equal(new[] { "Upload all data to the ECR?" }, Click("uploadToolStripButton_Click"));
			Fp.OpenSerialPortConnection("COM1", 115200);
			Assert.Equal("456", ecr_io.ReadTerminal(1).ACQ);
			UI.Tick(Grid.Rows[0].Cells["col_middleware"], false);
			Assert.False(UI.Type(acq, "789"));
			Assert.Equal(Color.LightGray, acq.Style.BackColor);

			// A non-numeric port gives the IP Port message, with rows counted from 1, and the
			// bound value keeps 25.
			Rows[0].Port = 25;
			var texts = UI.Answering(DialogResult.OK, () => UI.Type(Grid.Rows[0].Cells["portDataGridViewTextBoxColumn"], "abc"));
			Assert.Equal(new[] { "Invalid value of field 'IP Port' (row: 1)" }, texts);
			Assert.Equal(25, Rows[0].Port);
		}

		[Fact]
		public void PortAndSpeedTypedInTheToolbarAreUsed()
		{
			Port("COM3");
			// An unparseable speed leaves port_speed at 115200 and the download still works; the
			// grid keeps five rows although COM3 has three slots.
			UI.Get<ToolStripComboBox>(form, "speedToolStripComboBox").Text = "fast";
			Assert.Equal(115200, UI.Get<int>(ProgramType, "port_speed"));
			Assert.Empty(Click("downloadToolStripButton_Click"));
			Assert.Equal("Norma EJ Net (FFC00000003)", Status);
			Assert.Equal(5, Rows.Count);
		}

		[Fact]
		public void GetDeviceInfo_SlotsByModelAndUnknownRegisters()
		{
			// Max_EFT follows the model: 3 on COM3 and 5 on COM1. Serials AB and XYZ0001 run Stubs
			// on ports 8112 and 8117, and both throw a plain Exception.
			Fp.OpenSerialPortConnection("COM3", 115200);
			Assert.Equal(3, ecr_io.GetDeviceInfo().Max_EFT);
			Fp.OpenSerialPortConnection("COM1", 115200);
			Assert.Equal(5, ecr_io.GetDeviceInfo().Max_EFT);
			foreach (var serial in new[] { "AB", "XYZ0001" })
			{
				using (var stub = new Stub(8110 + serial.Length, "--serial", serial))
				{
					Fp.OpenTCPConnection("127.0.0.1", stub.Port, "");
					Assert.Equal("ERROR: Unrecognized device", Assert.Throws<Exception>(() => ecr_io.GetDeviceInfo()).Message);
					Fp.CloseConnection();
				}
			}
		}

		[Fact]
		public void ProgramTerminal_FlagBitsAndAcqTravelBothWays()
		{
			// The raw f/ replies show names padded to 16 characters. Var2 gives flags 1, and
			// Middleware gives flags 2 with the ACQ. N gets flags 0 and no ACQ despite 999;
			// ReadTerminal turns these back into the flags and ACQ.
			ProgramSlots(Terminal(1, "V", var2: true), Terminal(2, "M", middleware: true, acq: "555"), Terminal(3, "N", acq: "999"));
			Fp.OpenSerialPortConnection("COM1", 115200);
			Assert.Equal("V               /10.0.0.1/2001/1/12345671", Fp.DirectCommand("f/1"));
			Assert.Equal("M               /10.0.0.2/2002/2/12345672/555", Fp.DirectCommand("f/2"));
			Assert.Equal("N               /10.0.0.3/2003/0/12345673", Fp.DirectCommand("f/3"));
			var read = Enumerable.Range(1, 3).Select(ecr_io.ReadTerminal).ToList();
			Assert.Equal(new[] { true, false, false }, read.Select(t => t.Var2));
			Assert.Equal(new[] { false, true, false }, read.Select(t => t.Middleware));
			Assert.Equal(new[] { "", "555", "" }, read.Select(t => t.ACQ));
		}
	}
}
