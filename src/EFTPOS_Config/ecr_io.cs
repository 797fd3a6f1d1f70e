/*
 * Talks to the cash register through Program.fp. It identifies the model from the first three
 * characters of the serial number, and it reads and writes terminal slots with "f/" commands whose
 * fields are separated by '/'. A terminal's two flags are packed into one number: bit 0 is Var2
 * and bit 1 is Middleware.
 */
using System;
using System.Collections.Generic;
using EvraRia;

namespace EFTPOS_Config
{
	/// <summary>
	/// ECR identifications
	/// </summary>
	public enum ECR_Hardware
	{
		/// <summary>
		/// Values follow declaration order (TR_A03 = 0 … TR_A25 = 12). Inside this namespace this
		/// enum wins over EvraRia.ECR_Hardware.
		/// </summary>
		TR_A03,
		TR_A09,

		TR_A20,
		TR_A20_07,
		TR_A21,
		TR_A21_27,

		TR_A13,
		TR_A13_02,
		TR_A13_08,
		TR_A14,

		TR_A23,
		TR_A23_08,
		TR_A25,
	}

	public static class ecr_io
	{
		/// <summary>
		/// Keyed by the first three characters of a serial number.
		/// </summary>
		private static readonly Dictionary<String, ECR_Info> ECR_HardwareList = new Dictionary<string, ECR_Info> 
		{
			{ "DCH", new ECR_Info() { Hardware = ECR_Hardware.TR_A03, Model = "DCR E-CASH" } },
			{ "FFV", new ECR_Info() { Hardware = ECR_Hardware.TR_A09, Model = "DCR EasyJ-Online" } },

			{ "CFQ", new ECR_Info() { Hardware = ECR_Hardware.TR_A20, Model = "IP CASH" } },
			{ "DRB", new ECR_Info() { Hardware = ECR_Hardware.TR_A20_07, Model = "IP CASH II" } },
			{ "CCV", new ECR_Info() { Hardware = ECR_Hardware.TR_A21, Model = "IP SMART" } },
			{ "DRA", new ECR_Info() { Hardware = ECR_Hardware.TR_A21_27, Model = "IP SMART II" } },

			{ "FFC", new ECR_Info() { Hardware = ECR_Hardware.TR_A13, Model = "Norma EJ Net" } },
			{ "DLZ", new ECR_Info() { Hardware = ECR_Hardware.TR_A13_02, Model = "Norma EJ Net II" } },
			{ "DRC", new ECR_Info() { Hardware = ECR_Hardware.TR_A13_08, Model = "Norma EJ Net III" } },
			{ "CCA", new ECR_Info() { Hardware = ECR_Hardware.TR_A14, Model = "Norma i-Touch" } },

			{ "CFV", new ECR_Info() { Hardware = ECR_Hardware.TR_A23, Model = "Norma Plus" } },
			{ "DRF", new ECR_Info() { Hardware = ECR_Hardware.TR_A23_08, Model = "Norma Plus II" } },
			{ "DSR", new ECR_Info() { Hardware = ECR_Hardware.TR_A25, Model = "Norma Eco" } },
		}; 

		/// <summary>
		/// Throws when no serial number comes back or its prefix is unknown. The returned object is
		/// the dictionary entry itself, so SerialNumber and Max_EFT are written onto that stored
		/// entry.
		/// </summary>
		public static ECR_Info GetDeviceInfo()
		{
			ESD fp = Program.fp;
			string serial_number = fp.ReadSerialNumber();
			if (serial_number.Length == 0) throw new Exception("ERROR: Device missing.");
			string model = serial_number.Length >= 3 ? serial_number.Substring(0, 3) : "";
			if (!ECR_HardwareList.ContainsKey(model)) throw new Exception("ERROR: Unrecognized device");

			ECR_Info hw = ECR_HardwareList[model];
			hw.SerialNumber = serial_number;
			hw.Max_EFT = hw.Hardware == ECR_Hardware.TR_A23_08 ? Program.EFT_MAX_SUPPORT:3;

			return hw;
		}

		public static EFT_POSTerminal ReadTerminal(int Number)
		{
			int num;
			// The reply fields are name, IP, port, flags, TID and an optional ACQ; MasterKey is
			// never read back.
			string[] data = Program.fp.DirectCommand(new string[] { "f/" + Number }).Split('/');
			EFT_POSTerminal ret = new EFT_POSTerminal()
				{
					Number = Number,
					DisplayName = data[0].TrimEnd(' '),
					IPAddress = data[1],
					Port = int.TryParse(data[2], out num) ? num : 0,
					TID = data.Length > 4 ? data[4].TrimEnd(' ') : String.Empty,
					MasterKey = String.Empty
				};
			if (int.TryParse(data[3], out num))
			{
				// A flags value of 3 sets both Var2 and Middleware; a value of 2 sets only
				// Middleware.
				ret.Var2 = (num & 1) != 0;
				ret.Middleware = (num & 2) != 0;
				ret.ACQ = ret.Middleware && data.Length > 5 ? data[5] : String.Empty;
			}

			return ret;
		}

		public static void ProgramTerminal(EFT_POSTerminal pos)
		{
			if (pos != null)
			{
				int data = 0;
				if (pos.Var2) data |= 1;
				if (pos.Middleware) data |= 2;
				// {1,-16} left-aligns the name in 16 characters, so "Shop" is followed by 12
				// spaces. The flags go in the fifth field, and MasterKey is not sent.
				string cmd = String.Format("f/{0}/{1,-16}/{2}/{3}/{4}/{5}", 
					pos.Number, pos.DisplayName, pos.IPAddress, pos.Port, data, pos.TID);
				// ACQ is sent as a seventh field only for middleware terminals that have one.
				if (pos.Middleware && !String.IsNullOrEmpty(pos.ACQ)) cmd += "/" + pos.ACQ;
				Program.fp.DirectCommand(new string[] { cmd });
			}
		}
	}
}
