using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EcrStub
{
	/// <summary>
	/// ECR device stand-in: the state of one register (its serial number, terminal slots, items,
	/// customers and last Z report) and its answers to the commands that EvraRia.ESD and
	/// Normevio.FP send. It is no rebuild of a register's firmware: commands that only print
	/// (receipts, payments, reports) are accepted and written to the output.
	/// </summary>
	public class Register
	{
		// Device error codes, as EvraRia.ESDError names them.
		public const int SUCCESS = 0x00;
		public const int FIELD_RANGE_OR_TYPE_CHECK_FAIL = 0x05;
		public const int BAD_REQUEST_CODE = 0x06;
		public const int PLU_NOT_FOUND = 0x07;
		public const int DEPARTMENT_NOT_FOUND = 0x08;
		public const int CUSTOMER_NOT_FOUND = 152;

		const string Version = "1.0.0/1";
		const int Departments = 16;
		static readonly string[] PrintingCommands = { "w", "z", "X", "{", "3", "6", "5", "+", "x" };

		readonly string serial;
		readonly string[][] slots;
		readonly Dictionary<int, string[]> plus = new Dictionary<int, string[]>();
		readonly Dictionary<int, string[]> customers = new Dictionary<int, string[]>();
		readonly string[] vatRates = { "24.00", "13.00", "6.00", "0.00", "0.00" };
		DateTime lastZ = DateTime.Now;
		int zNumber = 0, receiptNumber = 0;

		public Register(string serial, int slotCount)
		{
			this.serial = serial;
			slots = new string[slotCount][];
		}

		/// <summary>
		/// Answers one command; the result is the device error code and the reply's data.
		/// </summary>
		public int Execute(string command, out string data)
		{
			lock (this)
			{
				data = "";
				string[] f = command.Split('/');
				switch (f[0])
				{
					case "a":
						// ReadSerialNumber joins the third field and the first.
						int cut = Math.Min(3, serial.Length);
						data = string.Join("/", serial.Substring(cut), Version.Split('/')[0], serial.Substring(0, cut));
						return SUCCESS;
					case "v":
						data = Version;
						return SUCCESS;
					case "t":
						data = DateTime.Now.ToString("ddMMyy/HHmmss", CultureInfo.InvariantCulture);
						return SUCCESS;
					case "e":
						data = string.Join("/", vatRates);
						return SUCCESS;
					case "i":
						data = string.Join("/", lastZ.ToString("ddMMyy/HHmmss", CultureInfo.InvariantCulture), zNumber, receiptNumber, "0.00/0.00/0.00/0.00");
						return SUCCESS;
					case "d":
						int dep;
						if (f.Length < 2 || !int.TryParse(f[1], out dep) || dep < 0 || dep >= Departments) return DEPARTMENT_NOT_FOUND;
						// name, VAT class, settings, price, max price, two unused, quantity, turnover,
						// category, tax definition, revenue type, exemption, changes, storno quantity
						// and storno turnover
						data = string.Join("/", "DEPARTMENT " + dep, "1", "00000000", "0.00", "999999.99", "0", "0",
							"0.000", "0.00", "0", "0", "0", "0", "0.00", "0.000", "0.00");
						return SUCCESS;
					case "f":
						return Terminal(f, '/', out data);
					case "P":
						// number, barcode, name, department, tax, price, max price, stock, options,
						// quantity option, category
						if (f.Length != 12) return FIELD_RANGE_OR_TYPE_CHECK_FAIL;
						plus[int.Parse(f[1])] = f.Skip(1).ToArray();
						return SUCCESS;
					case "p":
						string[] p;
						if (f.Length < 2 || !plus.TryGetValue(ParseOr(f[1], -1), out p)) return PLU_NOT_FOUND;
						data = string.Join("/", p[1], p[2], p[3], p[4], p[8], p[0], p[5], p[6], p[7], "0.000", "0.00", p[9], p[10]);
						return SUCCESS;
					case ">":
						if (f.Length != 9) return FIELD_RANGE_OR_TYPE_CHECK_FAIL;
						customers[int.Parse(f[1])] = f.Skip(1).ToArray();
						return SUCCESS;
					case "<":
						string[] c;
						if (f.Length < 2 || !customers.TryGetValue(ParseOr(f[1], -1), out c)) return CUSTOMER_NOT_FOUND;
						data = string.Join("/", c);
						return SUCCESS;
				}
				if (command.StartsWith("ZR;") || command.StartsWith("ZP;"))
					return Terminal(command.Split(';'), ';', out data);
				if (PrintingCommands.Contains(f[0]))
				{
					Console.WriteLine("PRINT: " + command);
					if (command.StartsWith("z/")) receiptNumber++;
					if (command == "x/7/1/20")
					{
						lastZ = DateTime.Now;
						zNumber++;
					}
					return SUCCESS;
				}
				return BAD_REQUEST_CODE;
			}
		}

		/// <summary>
		/// Reads a terminal slot (command and number alone) or stores one (number, name, IP, port,
		/// flags, TID and an optional ACQ). The ZR reply starts with the slot number, the f reply
		/// does not.
		/// </summary>
		int Terminal(string[] f, char separator, out string data)
		{
			data = "";
			int n = f.Length > 1 ? ParseOr(f[1], 0) : 0;
			if (n < 1 || n > slots.Length) return FIELD_RANGE_OR_TYPE_CHECK_FAIL;
			if (f.Length == 2)
			{
				string[] s = slots[n - 1] ?? new[] { "", "", "0", "0", "" };
				data = string.Join(separator.ToString(), s.Where((v, i) => i < 5 || v.Length > 0));
				if (f[0] == "ZR") data = n + ";" + data;
				return SUCCESS;
			}
			if (f.Length < 7 || f.Length > 8) return FIELD_RANGE_OR_TYPE_CHECK_FAIL;
			slots[n - 1] = f.Skip(2).ToArray();
			return SUCCESS;
		}

		static int ParseOr(string s, int fallback)
		{
			int v;
			return int.TryParse(s, out v) ? v : fallback;
		}
	}
}
