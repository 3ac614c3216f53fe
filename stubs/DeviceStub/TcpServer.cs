// Stand-in for the network devices: the accept loop shared by the HTTP, FTP and telnet servers.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	/// <summary>
	/// A TCP listener on one address and port that serves each connection on its own thread.
	/// Stop closes the listener and every open connection, as a device that goes away does.
	/// </summary>
	public abstract class TcpServer
	{
		private TcpListener m_Listener;
		private Thread m_Thread;
		private volatile bool m_Running;
		private readonly List<TcpClient> m_Clients = new List<TcpClient>();

		/// <summary>
		/// The device the server belongs to.
		/// </summary>
		protected readonly Device m_Device;

		/// <summary>
		/// Creates a server for a device.
		/// </summary>
		protected TcpServer(Device device)
		{
			m_Device = device;
		}

		/// <summary>
		/// The port bound (0 before Start).
		/// </summary>
		public int Port { get; private set; }

		/// <summary>
		/// Binds the address and port (0 = any free port) and starts accepting.
		/// </summary>
		public int Start(IPAddress address, int port)
		{
			m_Listener = new TcpListener(address, port);
			m_Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			m_Running = true;
			m_Thread = new Thread(AcceptLoop) { IsBackground = true, Name = GetType().Name + ":" + Port };
			m_Thread.Start();
			return Port;
		}

		/// <summary>
		/// Stops accepting and closes the open connections.
		/// </summary>
		public void Stop()
		{
			m_Running = false;
			if (null != m_Listener)
			{
				m_Listener.Stop();
			}
			lock (m_Clients)
			{
				foreach (TcpClient client in m_Clients)
				{
					try { client.Close(); } catch (Exception) { }
				}
				m_Clients.Clear();
			}
			if (null != m_Thread)
			{
				m_Thread.Join(2000);
			}
		}

		private void AcceptLoop()
		{
			while (m_Running)
			{
				TcpClient client;
				try
				{
					client = m_Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					break;
				}
				lock (m_Clients)
				{
					m_Clients.Add(client);
				}
				Thread worker = new Thread(() => ServeClient(client)) { IsBackground = true };
				worker.Start();
			}
		}

		private void ServeClient(TcpClient client)
		{
			try
			{
				client.NoDelay = true;
				Serve(client);
			}
			catch (Exception e)
			{
				m_Device.Trace(GetType().Name + ": " + e.GetType().Name + ": " + e.Message);
			}
			finally
			{
				lock (m_Clients)
				{
					m_Clients.Remove(client);
				}
				try { client.Close(); } catch (Exception) { }
			}
		}

		/// <summary>
		/// Serves one connection until it ends.
		/// </summary>
		protected abstract void Serve(TcpClient client);
	}
}
