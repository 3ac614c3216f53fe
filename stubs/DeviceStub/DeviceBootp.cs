// Stand-in for the network devices: the BB camera's BOOTP notification after a factory default.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	public sealed partial class Device
	{
		/// <summary>
		/// Where the notifications go: this machine, the BOOTP server port that the program's
		/// detection listens on.
		/// </summary>
		private static readonly IPEndPoint m_BootpServer = new IPEndPoint(IPAddress.Loopback, 67);

		/// <summary>
		/// Counts the factory defaults; a newer one ends the notifications of the older.
		/// </summary>
		private int m_BootpGeneration;

		/// <summary>
		/// After a factory default: once the reboot is over, the camera sends a BOOTP request
		/// every 2 s from its address, port 68 (chaddr its MAC, ciaddr its address, sname its
		/// model; vendor area: cookie 99.130.83.99, option 43 = operation code 1, the factory
		/// result, and condition 0x8000, done, two bytes each), until a BOOTP reply for its MAC
		/// gives it an address (option 43 = operation code 2 and a DHCP flag byte), for 10 minutes
		/// at most.
		/// </summary>
		private void StartBootpNotify()
		{
			int generation = Interlocked.Increment(ref m_BootpGeneration);
			new Thread(() => BootpNotify(generation)) { IsBackground = true }.Start();
		}

		private void BootpNotify(int generation)
		{
			while (m_Rebooting)
			{
				Thread.Sleep(100);
			}
			UdpClient udp;
			try
			{
				udp = new UdpClient(new IPEndPoint(Address, 68));
			}
			catch (SocketException e)
			{
				AddLog("bootp: " + e.Message);
				return;
			}
			using (udp)
			{
				udp.Client.ReceiveTimeout = 2000;
				byte[] request = BootpRequest();
				DateTime end = DateTime.Now.AddMinutes(10);
				while (m_Started && generation == m_BootpGeneration && DateTime.Now < end)
				{
					udp.Send(request, request.Length, m_BootpServer);
					Trace("bootp: factory result sent");
					try
					{
						IPEndPoint from = null;
						if (ApplyBootpReply(udp.Receive(ref from)))
						{
							return;
						}
					}
					catch (SocketException)
					{
					}
				}
			}
		}

		private byte[] BootpRequest()
		{
			byte[] packet = new byte[300];
			packet[0] = 1;
			packet[1] = 1;
			packet[2] = (byte)MacBytes.Length;
			Array.Copy(Address.GetAddressBytes(), 0, packet, 12, 4);
			Array.Copy(MacBytes, 0, packet, 28, MacBytes.Length);
			byte[] model = Encoding.ASCII.GetBytes(Model);
			Array.Copy(model, 0, packet, 44, Math.Min(model.Length, 63));
			byte[] vend = { 99, 130, 83, 99, 43, 4, 0, 1, 0x80, 0x00, 255 };
			Array.Copy(vend, 0, packet, 236, vend.Length);
			return packet;
		}

		/// <summary>
		/// Takes the address of a BOOTP reply for this camera; false for any other packet.
		/// </summary>
		private bool ApplyBootpReply(byte[] packet)
		{
			if (packet.Length < 247 || 2 != packet[0] || packet[2] != MacBytes.Length)
			{
				return false;
			}
			for (int i = 0; i < MacBytes.Length; i++)
			{
				if (packet[28 + i] != MacBytes[i])
				{
					return false;
				}
			}
			if (99 != packet[236] || 130 != packet[237] || 83 != packet[238] || 99 != packet[239] ||
				43 != packet[240] || 3 > packet[241] || 0 != packet[242] || 2 != packet[243])
			{
				return false;
			}
			IPAddress address = new IPAddress(new byte[] { packet[16], packet[17], packet[18], packet[19] });
			bool dhcp = 0 != packet[244];
			lock (m_Lock)
			{
				m_BbNetwork = string.Format("Mode:{0}\r\nIP:{1}\r\nNetmask:255.0.0.0\r\nGateway:{2}\r\n", dhcp ? 0 : 2, address, Address);
			}
			AddLog(string.Format("bootp: address {0}{1}", address, dhcp ? " (DHCP)" : string.Empty));
			return true;
		}
	}
}
