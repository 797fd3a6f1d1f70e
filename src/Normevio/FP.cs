using System;
using EvraRia;

namespace Normevio
{
	/// <summary>
	/// The Normevio printer under the names that EJfman calls; each is a thin call onto ESD's own
	/// serial connection and frames.
	/// </summary>
	public class FP : ESD
	{
		public string Country { get; set; }

		public void OpenPort(string port_name, int baud_rate)
		{
			OpenSerialPortConnection(port_name, baud_rate);
		}

		/// <summary>
		/// Opens the port with the given number of ENQ tries for each link check.
		/// </summary>
		public void OpenPort(string port_name, int baud_rate, int retries)
		{
			this.retries = retries;
			OpenSerialPortConnection(port_name, baud_rate);
		}

		public string GetFactoryNumber()
		{
			return ReadSerialNumber();
		}

		/// <summary>
		/// Sends one frame with the formatted command and returns the reply's data as text.
		/// </summary>
		public string SendCommandGetString(string format, params object[] args)
		{
			return SendCommand(String.Format(format, args));
		}

		/// <summary>
		/// Sends one frame with the formatted command and returns the reply's data; with wait, it
		/// then waits until the device is free.
		/// </summary>
		public byte[] SendCommand(bool wait, string format, params object[] args)
		{
			byte[] res = SendCommand(TextEncoding.GetBytes(String.Format(format, args)));
			if (wait)
				wait_response();
			return res;
		}

		/// <summary>
		/// Reads the next reply frame that the device sends; the argument is not used.
		/// </summary>
		public byte[] GetResponse(object unused)
		{
			return GetResponse();
		}

		/// <summary>
		/// Waits up to timeout ms while the device is busy; a link error is thrown only when
		/// throw_ex is set.
		/// </summary>
		public void WaitIfBusy(int timeout, bool throw_ex)
		{
			try
			{
				wait_response(timeout);
			}
			catch (Exception) when (!throw_ex)
			{
			}
		}
	}
}
