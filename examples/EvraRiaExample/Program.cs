using System;
using EvraRia;

namespace EvraRiaExample
{
	/// <summary>
	/// Example of the EvraRia library: connects by TCP to the register at the address given on the
	/// command line, shows what it is, programs an item and sells it on a receipt, then prints a
	/// daily report without zeroing.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			using (ESD ecr = new ESD())
			{
				ecr.OpenTCPConnection(args[0], "");
				DeviceInfoRes info = ecr.GetDeviceInfo();
				Console.WriteLine("Device: {0} ({1}), version {2} build {3}", info.Model, info.SerialNumber, info.Version, info.Build);

				ecr.ProgPLU(1, "COFFEE", 2.50m, "5200000000017", OptionPLUUserPrice.Forbidden, OptionPLUQuantity.No_count, 1, 0, 0m);
				PLURes plu = ecr.ReadPLU(1);
				Console.WriteLine("PLU {0}: {1} at {2}", plu.Number, plu.Name, plu.Price);

				ecr.OpenReceipt();
				ecr.SellPLUfromInternalDB(plu.Number, plu.Price, 1m);
				ecr.PayExact(OptionPaymentType.Cash);
				Console.WriteLine("Receipt paid.");

				ecr.PrintDailyReport(OptionZeroing.Without_Zeroing);
				Console.WriteLine("Daily report printed.");
				ecr.CloseConnection();
			}
		}
	}
}
