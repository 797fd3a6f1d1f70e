/*
 * Hosts the entry point and shared helpers: message boxes, serial port listing, settings under
 * HKCU, and loading and saving terminal lists as tab-separated text or XML. It also selects grid
 * rows for upload. Main reads the product version and the stored port and speed before running
 * FormMain. The static fp object is the single device connection that ecr_io uses for every
 * command.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using EvraRia;
using System.Linq;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace EFTPOS_Config
{
	static class Program
	{
		/// <summary>
		/// Shared device object; ecr_io sends every read and write through it.
		/// </summary>
		public static ESD fp = new ESD() { useDebugOutput = true };

		public static Version ver = null;

		/// <summary>
		/// ecr_io assigns this as Max_EFT for one hardware model; all other models get 3.
		/// </summary>
		public const int EFT_MAX_SUPPORT = 5;

		public static string port_name = "COM1";
		public static int port_speed = 9600;
		public static int[] port_speeds = { 9600, 19200, 38400, 57600, 115200 };

		const string reg_base = "SOFTWARE\\Normevio\\ECR";
		const string reg_port = "Port";
		const string reg_speed = "Speed";
		const string reg_recent = "RecentFilesEFT";

		public static void Info(String Message)
		{
			Info(Message, "Information");
		}

		public static void Info(String Message, String Title)
		{
			MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static void Warn(String Message)
		{
			Warn(Message, "Warning");
		}

		public static void Warn(String Message, String Title)
		{
			MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static bool Question(String Message)
		{
			return Question(Message, "Confirmation");
		}

		public static bool Question(String Message, String Title)
		{
			return MessageBox.Show(Message, Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		public static void Err(Exception ex)
		{
			Err(ex.Message);
		}

		public static void Err(Exception ex, String Title)
		{
			Err(ex.Message, Title);
		}

		public static void Err(String Message)
		{
			Err(Message, "Error");
		}

		public static void Err(String Message, String Title)
		{
			MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static string[] GetPortNames()
		{
			List<string> ports = new List<string> { };
			foreach (string port in SerialPort.GetPortNames())
			{
				// Names that are not exactly COM followed by digits lose their final character.
				ports.Add(Regex.IsMatch(port, @"^COM\d+$") ? port : port.Remove(port.Length - 1, 1));
			}
			return ports.Count > 0 ? ports.ToArray() : new string[0];
		}

		public static void WriteRecentFiles(string[] files)
		{
			WriteRegistry(Registry.CurrentUser, reg_base, reg_recent, files, RegistryValueKind.MultiString);
		}

		public static string[] ReadRecentFiles()
		{
			var res = ReadRegistry(Registry.CurrentUser, reg_base, reg_recent);
			return res as string[];
		}

		/// <summary>
		/// Each value is written only when it differs from the stored one; speed is compared as
		/// text but stored as a DWord.
		/// </summary>
		public static void WritePortAndSpeed(string port, int baudrate)
		{
			var p = ReadRegistry(Registry.CurrentUser, reg_base, reg_port);
			var s = ReadRegistry(Registry.CurrentUser, reg_base, reg_speed);
			if ((p == null) || (p.ToString() != port))
			{
				WriteRegistry(Registry.CurrentUser, reg_base, reg_port, port, RegistryValueKind.String);
			}
			if ((s == null) || (s.ToString() != baudrate.ToString()))
			{
				WriteRegistry(Registry.CurrentUser, reg_base, reg_speed, baudrate, RegistryValueKind.DWord);
			}
		}

		private static void WriteRegistry(RegistryKey root_key, string path, string value_name, object value, RegistryValueKind kind)
		{
			using (RegistryKey rk = root_key.CreateSubKey(path))
			{
				rk.SetValue(value_name, value, kind);
			}
		}

		/// <summary>
		/// Returns "" rather than null when the key or value is missing or any exception occurs, so
		/// callers must test for an empty string.
		/// </summary>
		private static object ReadRegistry(RegistryKey root_key, string path, string value)
		{
			try
			{
				using (RegistryKey rk = root_key.OpenSubKey(path))
				{
					return (rk == null) || (rk.GetValue(value) == null) ? "" : rk.GetValue(value);
				}
			}
			catch { }
			return "";
		}

		public static EFT_POSTerminal[] LoadFromFile(String file)
		{
			// A name ending in ".txt" (case-sensitive) is read as tab-separated text; any other
			// file must hold an XML array of terminals.
			return file.EndsWith(".txt") ? ImportFromText(file) : ImportXML<EFT_POSTerminal[]>(file);
		}

		/// <summary>
		/// Each non-empty line needs six tab-separated fields: name, IP, port, flag, TID and master
		/// key. The first line with any other count ends the import, and earlier terminals are
		/// kept. A non-numeric port becomes 0, and the flag is true only for "true" in any case.
		/// </summary>
		private static EFT_POSTerminal[] ImportFromText(String file)
		{
			String[] lines = File.ReadAllLines(file);
			List<EFT_POSTerminal> ret = new List<EFT_POSTerminal>();
			for (int idx = 0; idx < lines.Length; idx++)
			{
				if (!String.IsNullOrEmpty(lines[idx]))
				{
					String[] data = lines[idx].Split('\t');
					if (data.Length != 6) break;
					int num;
					ret.Add(new EFT_POSTerminal()
					{
						DisplayName = data[0].TrimEnd(' '),
						IPAddress = data[1].TrimEnd(' '), 
						Port = (int.TryParse(data[2], out num)) ? num:0, 
						Var2 = string.Equals(data[3].ToLower(), "true"), 
						TID = data[4].TrimEnd(' '),
						MasterKey = data[5].TrimEnd(' '),
						ACQ = String.Empty,
						Middleware = false,
						Number = idx+1
					});
				}
			}
			return ret.ToArray();
		}

		private static T ImportXML<T>(string filePath, bool throw_err = true) where T : class
		{
			using (StreamReader stream = new StreamReader(filePath))
			using (XmlReader reader = XmlReader.Create(stream))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				if (serializer.CanDeserialize(reader))
				{
					return (T)serializer.Deserialize(reader);
				}
			}
			// Reached only when the serializer cannot read the root element; the message names the
			// file without its folder.
			if (throw_err) throw new Exception(String.Format("Invalid data on file: {0}", Path.GetFileName(filePath)));
			return null;
		}

		/// <summary>
		/// Extension method; a null object writes nothing and creates no file, and output is
		/// indented with tabs.
		/// </summary>
		public static void Export2XML<T>(this T o, string filePath)
		{
			if (o != null)
			{
				using (XmlWriter reader = XmlWriter.Create(filePath, new XmlWriterSettings() { Indent=true, IndentChars="\t" }))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(T));
					serializer.Serialize(reader, o);
				}
			}
		}

		/// <summary>
		/// Returns the rows to upload, sorted by grid index, or null when there are none or the
		/// user declines. Without a selection every row is taken; otherwise only the selected ones.
		/// Either way only indexes below max are kept, so with max 3 and rows 0 to 4 unselected,
		/// rows 0, 1 and 2 are returned.
		/// </summary>
		public static List<DataGridViewRow> GetRows(this DataGridView grid, int max)
		{
			// Commits any cell still being edited so the bound objects hold current values.
			grid.EndEdit();
			List<DataGridViewRow> rows = new List<DataGridViewRow>();
			if (grid.SelectedRows.Count == 0)
				rows.AddRange(from r in grid.Rows.Cast<DataGridViewRow>() where r.Index < max select r);
			else
				rows.AddRange(from r in grid.SelectedRows.Cast<DataGridViewRow>() where r.Index < max select r);
			if (rows.Count > 0)
			{
				bool confirm = false;
				if (grid.SelectedRows.Count > 0) 
				{
					// The selection is rebuilt from the filtered rows so the grid shows exactly
					// what will be uploaded.
					grid.ClearSelection();
					for (int idx = 0; idx < rows.Count; idx++) rows[idx].Selected = true;
					confirm = rows.Count == 1 ? Question("Upload selected row to the ECR?") :
						Question(String.Format("Upload selected {0} rows to the ECR?", rows.Count));
				}
				else
					confirm = Question("Upload all data to the ECR?");
				if (confirm) return (from x in rows orderby x.Index select x).ToList();
			}
			return null;
		}

		/// <summary>
		/// Главная точка входа для приложения.
		/// </summary>
		[STAThread]
		static void Main()
		{
			try
			{
				System.Diagnostics.FileVersionInfo fvinfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
				// A ProductVersion that is not a valid version string throws here and is caught
				// below.
				ver = new Version(fvinfo.ProductVersion);

				var pn = ReadRegistry(Registry.CurrentUser, reg_base, reg_port);
				// An empty stored value or "com0" falls back to COM1.
				port_name = (pn != null) && (pn.ToString().Length > 0) && (pn.ToString() != "com0") ? pn.ToString() : "COM1";

				var ps = ReadRegistry(Registry.CurrentUser, reg_base, reg_speed);
				// With no stored speed the highest listed rate is used, 115200; a non-numeric
				// stored value throws.
				port_speed = (ps == null) || (ps.ToString().Length == 0) ? port_speeds.Last():int.Parse(ps.ToString());

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new FormMain());
			}
			catch (Exception ex)
			{
				// Shows the full exception text for failures in startup and for any that escape
				// the message loop.
				MessageBox.Show(ex.ToString(), "Program.main");
			}
		}
	}
}
