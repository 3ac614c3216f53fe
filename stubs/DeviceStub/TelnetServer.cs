// Stand-in for the network devices: the telnet server (login:/Password: prompts, then a shell
// prompt that runs the device's commands until "exit").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	/// <summary>
	/// The telnet server of a device. Telnet option negotiation from the client is read and
	/// ignored; the server does not echo.
	/// </summary>
	public sealed class TelnetServer : TcpServer
	{
		private const int Iac = 255;

		/// <summary>
		/// Creates the server of a device.
		/// </summary>
		public TelnetServer(Device device) : base(device)
		{
		}

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		/// <summary>
		/// Reads one line, dropping telnet commands (IAC ...), ending at CR or LF.
		/// </summary>
		private static string ReadLine(Stream stream)
		{
			List<byte> line = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					return line.Count > 0 ? Encoding.GetEncoding(28591).GetString(line.ToArray()) : null;
				}
				if (Iac == b)
				{
					int cmd = stream.ReadByte();
					if (cmd >= 251 && cmd <= 254)
					{
						stream.ReadByte();
					}
					else if (250 == cmd)
					{
						int prev = 0;
						int c;
						while ((c = stream.ReadByte()) >= 0 && !(Iac == prev && 240 == c))
						{
							prev = c;
						}
					}
					continue;
				}
				if ('\n' == b)
				{
					if (0 == line.Count)
					{
						continue;
					}
					break;
				}
				if ('\r' == b)
				{
					if (line.Count > 0)
					{
						break;
					}
					continue;
				}
				if (0 != b)
				{
					line.Add((byte)b);
				}
			}
			return Encoding.GetEncoding(28591).GetString(line.ToArray());
		}

		/// <inheritdoc/>
		protected override void Serve(TcpClient client)
		{
			NetworkStream stream = client.GetStream();
			if (!m_Device.TelnetOpen)
			{
				Write(stream, "telnet is disabled\r\n");
				return;
			}
			Write(stream, string.Format("\r\n{0}\r\n", m_Device.Model));
			bool loggedIn = false;
			for (int attempt = 0; attempt < 3 && !loggedIn; attempt++)
			{
				Write(stream, "login: ");
				string user = ReadLine(stream);
				if (null == user)
				{
					return;
				}
				Write(stream, "Password: ");
				string password = ReadLine(stream);
				if (null == password)
				{
					return;
				}
				loggedIn = m_Device.CheckLogin(user.Trim(), password.Trim());
				if (!loggedIn)
				{
					m_Device.AddLog("telnet login refused for " + user.Trim());
					Write(stream, "\r\nLogin incorrect\r\n");
				}
			}
			if (!loggedIn)
			{
				return;
			}
			string cwd = "/";
			Write(stream, "\r\n" + m_Device.Prompt);
			string line;
			while (null != (line = ReadLine(stream)))
			{
				string trimmed = line.Trim();
				if ("exit" == trimmed || "logout" == trimmed || "quit" == trimmed)
				{
					Write(stream, "\r\n");
					return;
				}
				string output = m_Device.RunCommand(ref cwd, trimmed);
				Write(stream, output + m_Device.Prompt);
			}
		}
	}
}
