using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EcrStub
{
	/// <summary>
	/// ECR device stand-in: no register is attached here, so this console program plays one on
	/// 127.0.0.1 with the byte protocol of EvraRia.ESD (ENQ/ACK, STX command '/' CC ETX frames, the
	/// TCP password handshake). The serial line reaches it through socat (stubs/with-ecr.sh).
	/// Options: --serial NUMBER (its first three characters pick the model), --port N (8000),
	/// --slots N (terminal slots, 10), --password TEXT (TCP password, none by default).
	/// </summary>
	static class Program
	{
		const byte STX = 0x02, ETX = 0x03, ENQ = 0x05, ACK = 0x06, NAK = 0x15;
		const byte PASS_NOT_ACCEPTED = 0x69, PASS_WRONG = 0x71;
		static readonly Encoding TextEncoding = Encoding.GetEncoding(1253);
		static Register register;
		static string password = "";

		static void Main(string[] args)
		{
			string serial = "DRF00000001";
			int port = 8000, slots = 10;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--serial": serial = args[i + 1]; break;
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--slots": slots = int.Parse(args[i + 1]); break;
					case "--password": password = args[i + 1]; break;
					default: throw new ArgumentException("Unknown option " + args[i]);
				}
			}
			register = new Register(serial, slots);
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("ECR stand-in {0} listening on 127.0.0.1:{1}", serial, port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		static void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					List<byte> sent_password = password.Length > 0 ? null : new List<byte>();
					bool logged_in = password.Length == 0;
					int b;
					while ((b = stream.ReadByte()) != -1)
					{
						if (!logged_in)
						{
							// The first ENQ asks for the password; the bytes before the next ENQ are it.
							if (b != ENQ) { if (sent_password != null) sent_password.Add((byte)b); continue; }
							if (sent_password == null) { sent_password = new List<byte>(); stream.WriteByte(PASS_NOT_ACCEPTED); continue; }
							logged_in = TextEncoding.GetString(sent_password.ToArray()) == password;
							stream.WriteByte(logged_in ? ACK : PASS_WRONG);
							sent_password.Clear();
							continue;
						}
						if (b == ENQ) stream.WriteByte(ACK);
						else if (b == STX) Frame(stream);
						// CAN and the program's ACK of a reply need no answer.
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("connection closed: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Reads one frame up to ETX, checks its CC and answers ACK and the reply frame, or NAK.
		/// </summary>
		static void Frame(NetworkStream stream)
		{
			List<byte> body = new List<byte>();
			int b;
			while ((b = stream.ReadByte()) != ETX)
			{
				if (b == -1) return;
				body.Add((byte)b);
			}
			byte[] frame = body.ToArray();
			int cc;
			if (frame.Length < 3 || !int.TryParse(TextEncoding.GetString(frame, frame.Length - 2, 2), out cc)
				|| cc != CRC(frame, 0, frame.Length - 2))
			{
				Console.WriteLine("NAK: bad frame");
				stream.WriteByte(NAK);
				return;
			}
			string command = TextEncoding.GetString(frame, 0, frame.Length - 3);
			Console.WriteLine("<== " + command);
			string data;
			int error = register.Execute(command, out data);
			if (error != Register.SUCCESS) Console.WriteLine("error {0:X2}", error);
			List<byte> reply = new List<byte>(TextEncoding.GetBytes(string.Format("{0:X2}/00/00/{1}/", error, data)));
			reply.AddRange(Encoding.ASCII.GetBytes(CRC(reply.ToArray(), 0, reply.Count).ToString("d2")));
			reply.Insert(0, STX);
			reply.Add(ETX);
			stream.WriteByte(ACK);
			stream.Write(reply.ToArray(), 0, reply.Count);
		}

		/// <summary>
		/// The frame check of ESD.CRC: the byte sum wrapped at 256, then modulo 100.
		/// </summary>
		static int CRC(byte[] bytes, int offset, int count)
		{
			byte sum = 0;
			for (int i = 0; i < count; i++) sum += bytes[offset + i];
			return sum % 100;
		}
	}
}
