using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace EFTPOS.Tests
{
	/// <summary>
	/// Test helper: one more ECR stand-in on a TCP port of its own, for a register model or a
	/// password that the serial lines of test.sh don't play.
	/// </summary>
	sealed class Stub : IDisposable
	{
		public readonly int Port;
		readonly Process process;

		public Stub(int port, params string[] options)
		{
			Port = port;
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/EcrStub/bin/Debug/net48/EcrStub.exe");
			process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} {2}", exe, port, string.Join(" ", options.Select(o => "\"" + o + "\""))))
				{ UseShellExecute = false, RedirectStandardOutput = true });
			process.BeginOutputReadLine();
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) return; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			throw new TimeoutException("The ECR stand-in did not start");
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}
