/*
 * Runs the ESD client from the EvraRia library end to end. Each test opens a link, either over the
 * serial line COM1 or over TCP to a Stub process on a fixed port of its own (8131 to 8139), then
 * checks replies, thrown errors or the exact command frames sent. Sent collects frames through the
 * static ESD.PortLog event. SlowRegister and the inline listener in ErrorsBecomeESDException are
 * bare TCP peers that hold back the ENQ acknowledgement or answer a frame with chosen bytes, which
 * forces retries, NAK, checksum and timeout errors. The ping test also needs the socat tool to
 * build its pseudo-terminal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EvraRia;
using Xunit;

namespace EFTPOS.Tests
{
	/// <summary>
	/// The library's jobs against the ECR stand-in: by TCP to a stand-in of each test's own, and over
	/// the serial line COM1 that test.sh links to one.
	/// </summary>
	public class EvraRiaTests
	{
		static ESD Tcp(Stub stub, string password = "")
		{
			// The password defaults to empty, so tests that pass no password connect to a Stub
			// started without one.
			ESD ecr = new ESD();
			ecr.OpenTCPConnection("127.0.0.1", stub.Port, password);
			return ecr;
		}

		/// <summary>
		/// The commands that the action sends, as PortLog sees them, without their CC.
		/// </summary>
		static List<string> Sent(Action action)
		{
			var sent = new List<string>();
			// Only Write events are kept, and the last three characters are cut so that assertions
			// compare command bodies alone.
			ESD.LogEventHandler log = (data, type) => { if (type == LogEventType.Write) sent.Add(data.Substring(0, data.Length - 3)); };
			ESD.PortLog += log;
			// PortLog is static, so the handler must come off even when the action throws;
			// otherwise later tests would keep filling this list.
			try { action(); }
			finally { ESD.PortLog -= log; }
			return sent;
		}

		/// <summary>
		/// A register that acknowledges every ENQ but those numbered in silent (from 0), as one still
		/// busy printing leaves them. Returns its TCP port.
		/// </summary>
		static int SlowRegister(params int[] silent)
		{
			// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint once
			// the listener has started.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				using (var peer = listener.AcceptTcpClient())
				using (var s = peer.GetStream())
				{
					// enq counts every ENQ byte (0x05) received, so silent names them in arrival
					// order; for example, SlowRegister(0) leaves only the first one without an ACK
					// (0x06).
					int b, enq = 0;
					while ((b = s.ReadByte()) != -1)
						if (b == 0x05 && !silent.Contains(enq++)) s.WriteByte(0x06);
				}
				// The listener serves one client and stops after that client closes the stream.
				listener.Stop();
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		[Fact]
		public void ConnectBySerialAndTcpPingAndFindDevice()
		{
			using (ESD ecr = new ESD())
			{
				ecr.OpenSerialPortConnection("COM1", 57600);
				Assert.Equal(ESDError.SUCCESS, ecr.Ping(false));
				ecr.CloseConnection();
				Assert.False(ecr.ConnectionOpened());
				string port;
				int speed;
				// FindDevice is expected to report the same port and speed that were opened above.
				Assert.True(ecr.FindDevice(out port, out speed));
				Assert.Equal(new object[] { "COM1", 57600 }, new object[] { port, speed });
			}
			using (var stub = new Stub(8131))
			using (ESD ecr = Tcp(stub))
			{
				Assert.True(ecr.ConnectionOpened());
				Assert.Equal(ESDError.SUCCESS, ecr.Ping(true, 1));
				ecr.CloseConnection();
				// On a closed socket, Ping returns an error code instead of throwing.
				Assert.Equal(ESDError.SOCKET_NOT_OPEN, ecr.Ping(false));
			}
		}

		[Fact]
		public void PingAndWaitOutlastASlowRegister()
		{
			// Over serial (a pty linked to the register by socat), the port's own read timeout is a
			// miss that the next try makes good, and the read timeout is restored.
			File.Delete("COM9");
			using (var socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,link=COM9,raw,echo=0 tcp:127.0.0.1:{0}", SlowRegister(0))) { UseShellExecute = false }))
			using (ESD ecr = new ESD())
			{
				// This waits up to 100 × 100 ms, ten seconds, for socat to create the link.
				for (int i = 0; i < 100 && !File.Exists("COM9"); i++) Thread.Sleep(100);
				ecr.OpenSerialPortConnection("COM9", 115200);
				// The timeout is read before the ping so the test can check that the retry path
				// puts it back.
				int timeout = ecr.port.ReadTimeout;
				Assert.Equal(ESDError.SUCCESS, ecr.Ping(false));
				Assert.Equal(timeout, ecr.port.ReadTimeout);
				socat.Kill();
			}
			// Over TCP, pings that time out are polled on.
			using (ESD ecr = new ESD())
			{
				// ENQs numbered 2 and 3 go unanswered. The test has no assertion, so it passes
				// when wait_response returns rather than throws despite retries being 1.
				ecr.OpenTCPConnection("127.0.0.1", SlowRegister(2, 3), "");
				ecr.retries = 1;
				ecr.wait_response();
			}
		}

		[Fact]
		public void TcpPasswordHandshake()
		{
			using (var stub = new Stub(8132, "--password", "secret"))
			{
				using (ESD ecr = Tcp(stub, "secret"))
					Assert.Equal("DRF00000001", ecr.ReadSerialNumber());
				// A wrong password and an empty password each fail with a plain Exception and
				// their own message.
				Assert.Equal("Wrong connection password.", Assert.Throws<Exception>(() => Tcp(stub, "guess")).Message);
				Assert.Equal("Please enter a password!", Assert.Throws<Exception>(() => Tcp(stub)).Message);
				using (ESD ecr = new ESD())
				{
					// A failed handshake closes the socket, so the same call tries it again.
					for (int i = 0; i < 2; i++)
						Assert.Equal("Wrong connection password.", Assert.Throws<Exception>(() => ecr.OpenTCPConnection("127.0.0.1", stub.Port, "guess")).Message);
					Assert.False(ecr.ConnectionOpened());
				}
			}
		}

		[Fact]
		public void IdentityClockAndLastZReport()
		{
			using (var stub = new Stub(8133, "--serial", "CFV12345678"))
			using (ESD ecr = Tcp(stub))
			{
				DeviceInfoRes info = ecr.GetDeviceInfo();
				// The two Stubs differ only in their serial number, and that alone changes the
				// reported hardware and model.
				Assert.Equal(new object[] { "CFV12345678", EvraRia.ECR_Hardware.TR_A23, "Norma Plus", "1.0.0", 1 }, new object[] { info.SerialNumber, info.Hardware, info.Model, info.Version, info.Build });
				Assert.InRange(ecr.ReadDateTime(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
				FiscalDataRes before = ecr.ReadLastFiscalData();
				// A zeroing Z report must raise LastZNumber by exactly one and, on a Stub with no
				// sales, leave Grand_VAT_A at zero.
				ecr.PrintDailyReport(OptionZeroing.Zeroing);
				FiscalDataRes after = ecr.ReadLastFiscalData();
				Assert.Equal(before.LastZNumber + 1, after.LastZNumber);
				Assert.True(after.LastZDate >= before.LastZDate);
				Assert.Equal(0m, after.Grand_VAT_A);
			}
			using (var stub = new Stub(8134, "--serial", "QQQ1"))
			using (ESD ecr = Tcp(stub))
			{
				DeviceInfoRes info = ecr.GetDeviceInfo();
				Assert.Equal(new object[] { EvraRia.ECR_Hardware.UNKNOWN, "" }, new object[] { info.Hardware, info.Model });
			}
		}

		[Fact]
		public void ItemsCustomersAndDepartmentsReadBack()
		{
			using (var stub = new Stub(8135))
			using (ESD ecr = Tcp(stub))
			{
				ecr.ProgPLU(12, "TEA", 1.25m, "123", OptionPLUUserPrice.Limited, OptionPLUQuantity.Forbid_Negative, 3, 4, 10.5m);
				PLURes plu = ecr.ReadPLU(12);
				Assert.Equal(new object[] { 12, "TEA", 1.25m, "123", OptionPLUUserPrice.Limited, OptionPLUQuantity.Forbid_Negative, 3, 4, 10.5m },
					new object[] { plu.Number, plu.Name, plu.Price, plu.Barcode, plu.OptionUserPrice, plu.OptionQuantity, plu.Department, plu.Category, plu.QuantityInStock });
				ecr.ProgPLU(13, "MILK", 1m, "", OptionPLUUserPrice.Allowed, OptionPLUQuantity.No_count, 1, 0, 0m);
				Assert.Equal(OptionPLUUserPrice.Allowed, ecr.ReadPLU(13).OptionUserPrice);
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				// de-DE writes 2.50 as "2,50". The price and stock must still round-trip, so the
				// library's number formatting and parsing must not follow the thread culture.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				try
				{
					ecr.ProgPLU(14, "SUGAR", 2.50m, "", OptionPLUUserPrice.Forbidden, OptionPLUQuantity.No_count, 1, 0, 7.5m);
					PLURes sugar = ecr.ReadPLU(14);
					Assert.Equal(new[] { 2.50m, 7.5m }, new[] { sugar.Price, sugar.QuantityInStock });
				}
				finally { Thread.CurrentThread.CurrentCulture = culture; }

				ecr.ProgCustomer(7, "ACME", "Trade", "Athens A", "John", "123456789", "Main St 1", "");
				CustomerRes c = ecr.ReadCustomer(7);
				Assert.Equal(new[] { "ACME", "Trade", "Athens A", "John", "123456789", "Main St 1", "" }, new[] { c.CompanyName, c.Profession, c.TaxOffice, c.CustomerName, c.VatNumber, c.Address, c.CitizenCard });
				Assert.Equal(7, c.CustomerNumber);

				DepartmentRes d = ecr.ReadDepartment(2);
				// Department 2 is never programmed here, so these are the Stub's own defaults.
				Assert.Equal(new object[] { 2, "DEPARTMENT 2", OptionVATClass.VAT_Class_A, 999999.99m }, new object[] { d.Number, d.Name, d.OptionVATClass, d.MaxPrice });
				Assert.Equal(24.00m, ecr.ReadDepVATRate(2));
			}
		}

		[Fact]
		public void ReceiptCommands()
		{
			using (var stub = new Stub(8136))
			using (ESD ecr = Tcp(stub))
			{
				var sent = Sent(() =>
				{
					ecr.OpenReceipt();
					ecr.SellPLUfromInternalDB(5, 1.5m, 2m);
					ecr.VoidPLUfromInternalDB(5, 1.5m, 1m);
					ecr.RefundPLUfromInternalDB(5, 1.5m, 1m);
					ecr.SellPLUfromExternalDB("BREAD", 0.8m, 1m, 1);
					ecr.Payment(OptionPaymentType.Card, 1m);
					ecr.PayExact(OptionPaymentType.Cash);
					ecr.OpenInvoiceReceipt("ACME", "John", "1", "Main", "Trade", "", "Athens");
					ecr.CancelReceipt();
					ecr.OpenCitizenCardInvoiceReceipt("42");
					ecr.OpenStornoReceipt(OptionStornoType.Storno_Type_1, 17);
					ecr.ReceiveOnAccount(5m);
					ecr.PaidOut(2m);
				});
				// Fields are padded to fixed widths. For example, PLU 5, quantity 2m and price
				// 1.5m become "00005/2.000/1.50". Some calls send several frames: ReceiveOnAccount
				// sends "6/0", then a payment of 5, then an exact cash payment.
				Assert.Equal(new[] { "z/0", "{/S/00005/2.000/1.50", "{/V/00005/1.000/1.50", "{/R/00005/1.000/1.50", "d/1", "e",
					"3/S/BREAD               //1.000/0.80/1/24.00", "5/2/1//1/PAY", "5/1/0.00//1/PAY",
					"z/1/ACME                          /John                          /1           /Main                          /Trade                         /                   /Athens              ",
					"+", "z/2/42                 ", "X/1/00000017", "6/0", "5/1/5//1/PAY", "5/1/0.00//1/PAY", "6/1", "5/1/2//1/PAY", "5/1/0.00//1/PAY" }, sent);
				// Storno_Type_2 requires a receipt number, and leaving it out fails with a plain
				// Exception.
				Assert.Equal("ReceiptNumber missing.", Assert.Throws<Exception>(() => ecr.OpenStornoReceipt(OptionStornoType.Storno_Type_2)).Message);
			}
		}

		[Fact]
		public void ReportCommands()
		{
			using (var stub = new Stub(8137))
			using (ESD ecr = Tcp(stub))
			{
				var day = new DateTime(2026, 12, 1);
				var sent = Sent(() =>
				{
					ecr.PrintDailyReport(OptionZeroing.Without_Zeroing);
					ecr.ConfirmReport(ConfirmDailyReport.Yes);
					ecr.PrintDailyReportDublicate();
					ecr.PrintFmReportByZReportBlock(1, 5, OptionFMReport.Brief);
					ecr.PrintFmReportByDate(day, day.AddDays(1), OptionFMReport.Detailed);
					ecr.PrintPeriodicalDepReport(day, day, OptionDepartmentReport.Brief);
					ecr.PrintZReportFromSDCard(3, 2026);
					ecr.PrintArticleReport(OptionZeroingPLU.Zeroing);
					ecr.PrintOperatorReport();
					ecr.PrintDepartmentReport();
					ecr.PrintPaymentReport();
					ecr.PrintDailyEKLreport();
					ecr.PrintDailyEKLreport(1, 2);
					ecr.PrintDuplicate();
					ecr.ForceSendingReport();
					ecr.BypassReport();
					ecr.PaperFeed();
				});
				// Seventeen calls give seventeen frames, so each report call sends exactly one.
				Assert.Equal(17, sent.Count);
				Assert.Equal(new[] { "x/1/1/20", "x/C/1", "x/7/0/0" }, sent.Take(3));
				// Skip(6) compares from PrintZReportFromSDCard on. The year comes first and the
				// number is padded to four digits, as in 3 and 2026 giving "x/E/2026/0003".
				Assert.Equal(new[] { "x/E/2026/0003", "x/3/z", "x/6/1/20", "x/4/", "x/2", "x/J", "x/J/0001/0002", "x/D", "x/Z", "x/Z/201370", "w/1/1" }, sent.Skip(6));
			}
		}

		[Fact]
		public void ErrorsBecomeESDException()
		{
			using (var stub = new Stub(8138))
			using (ESD ecr = Tcp(stub))
			{
				var e = Assert.Throws<ESDException>(() => ecr.ReadPLU(999));
				// The message combines the code in decimal and hex with the device's text for that
				// code.
				Assert.Equal(new object[] { 7, "Error # 7 (0x07)\nThe PLU code doesn’t exist" }, new object[] { e.ErrorCode, e.Message });
				e = Assert.Throws<ESDException>(() => ecr.ReadCustomer(998));
				Assert.Equal("Error # 152 (0x98)\nThe Client Code does not exist", e.Message);
				// GetBaseException returning the exception itself shows that it wraps no inner
				// exception.
				Assert.Same(e, e.GetBaseException());
				// After device errors the link is still usable.
				Assert.Equal(ESDError.SUCCESS, ecr.Ping(false));
			}
			// A code with no known text gets "Undefined".
			Assert.Equal("Error # 50 (0x32)\nUndefined", new ESDException((ESDError)50).Message);
			// An ESD that never opened a port reports PORT_NOT_OPEN through an exception.
			Assert.Equal(ESDError.PORT_NOT_OPEN, (ESDError)Assert.Throws<ESDException>(() => new ESD().ReadSerialNumber()).ErrorCode);

			// A peer that acknowledges the link but answers a frame with NAK, a bad CC or nothing.
			foreach (var answer in new[] { new byte[] { 0x15 }, Encoding.ASCII.GetBytes("\u0006\u000200/00/00//99\u0003"), new byte[0] })
			{
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				new Thread(() =>
				{
					using (var peer = listener.AcceptTcpClient())
					using (var s = peer.GetStream())
					{
						int b;
						while ((b = s.ReadByte()) != -1)
						{
							if (b == 0x05) s.WriteByte(0x06);
							// The reply is sent on ETX (0x03), that is, once a whole frame has
							// arrived.
							if (b == 0x03) s.Write(answer, 0, answer.Length);
						}
					}
				}) { IsBackground = true }.Start();
				using (ESD ecr = new ESD())
				{
					ecr.OpenTCPConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "");
					// A single byte is the NAK case, a longer answer is the bad-checksum frame,
					// and an empty answer lets the read time out.
					var expected = answer.Length == 1 ? ESDError.NACK : answer.Length > 0 ? ESDError.CRC : ESDError.TIMEOUT;
					Assert.Equal(expected, (ESDError)Assert.Throws<ESDException>(() => ecr.ReadSerialNumber()).ErrorCode);
				}
				listener.Stop();
			}
		}

		[Fact]
		public void CRC_WrapsTheByteSumAt256ThenTakesItModulo100()
		{
			// 'Z' * 4 + '/' = 407, which wraps to 151.
			Assert.Equal(51, new ESD().CRC(Encoding.ASCII.GetBytes("ZZZZ/"), 0, 5));
			using (var stub = new Stub(8139))
			using (ESD ecr = Tcp(stub))
			{
				// Twenty-three 'Z's sum to 2070, so the checksum of this frame wraps past 255
				// several times and must still match on the Stub's side.
				ecr.ProgPLU(99, new string('Z', 23), 1m, "", OptionPLUUserPrice.Forbidden, OptionPLUQuantity.No_count, 1, 0, 0m);
				Assert.Equal(new string('Z', 23), ecr.ReadPLU(99).Name);
			}
		}
	}
}
