// Stand-in for the network devices: the FTP server over the device's folder (passive and active
// data connections, Windows-style paths such as "C:\" as well as "/config").
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	/// <summary>
	/// The FTP server of a device: USER/PASS (530 when wrong), PWD, CWD, CDUP, TYPE, PASV, EPSV,
	/// PORT, LIST, NLST, RETR, STOR, DELE, MKD, RMD, SIZE, MDTM, RNFR/RNTO, QUIT.
	/// </summary>
	public sealed class FtpServer : TcpServer
	{
		/// <summary>
		/// Creates the server of a device.
		/// </summary>
		public FtpServer(Device device) : base(device)
		{
		}

		private sealed class Session
		{
			public StreamReader Reader { get; set; }
			public Stream Stream { get; set; }
			public string User { get; set; }
			public bool LoggedIn { get; set; }
			public string Cwd { get; set; } = "/";
			public TcpListener Passive { get; set; }
			public IPEndPoint Active { get; set; }
			public string RenameFrom { get; set; }
		}

		private static void Reply(Session s, string text)
		{
			byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text + "\r\n");
			s.Stream.Write(bytes, 0, bytes.Length);
		}

		/// <inheritdoc/>
		protected override void Serve(TcpClient client)
		{
			Session s = new Session { Stream = client.GetStream() };
			s.Reader = new StreamReader(s.Stream, Encoding.GetEncoding(28591));
			if (!m_Device.FtpOpen)
			{
				Reply(s, "421 Service not available, closing control connection.");
				return;
			}
			Reply(s, string.Format("220 {0} FTP server ready.", m_Device.Model));
			try
			{
				string line;
				while (null != (line = s.Reader.ReadLine()))
				{
					int space = line.IndexOf(' ');
					string command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
					string arg = space < 0 ? string.Empty : line.Substring(space + 1);
					m_Device.Trace("FTP " + (command == "PASS" ? "PASS ****" : line));
					if (!Execute(s, command, arg))
					{
						break;
					}
				}
			}
			finally
			{
				if (null != s.Passive)
				{
					s.Passive.Stop();
				}
			}
		}

		private bool Execute(Session s, string command, string arg)
		{
			switch (command)
			{
				case "USER":
					s.User = arg;
					s.LoggedIn = false;
					Reply(s, "331 Password required for " + arg + ".");
					return true;
				case "PASS":
					if (m_Device.CheckLogin(s.User, arg))
					{
						s.LoggedIn = true;
						Reply(s, "230 User logged in.");
					}
					else
					{
						m_Device.AddLog("ftp login refused for " + s.User);
						Reply(s, "530 Login incorrect.");
					}
					return true;
				case "QUIT":
					Reply(s, "221 Goodbye.");
					return false;
				case "NOOP":
					Reply(s, "200 NOOP ok.");
					return true;
				case "SYST":
					Reply(s, "215 UNIX Type: L8");
					return true;
				case "FEAT":
					Reply(s, "211-Features:\r\n EPSV\r\n PASV\r\n SIZE\r\n MDTM\r\n211 End");
					return true;
			}
			if (!s.LoggedIn)
			{
				Reply(s, "530 Please login with USER and PASS.");
				return true;
			}
			switch (command)
			{
				// These four always get 200 whatever their argument, and nothing is changed:
				// transfers stay plain streams whatever MODE or STRU names.
				case "OPTS":
				case "MODE":
				case "STRU":
				case "ALLO":
					Reply(s, "200 Command okay.");
					break;
				// Any argument is accepted and nothing is changed. RETR and STOR always move the
				// file bytes unchanged, with none of the line-ending conversion that TYPE A asks
				// of an FTP server.
				case "TYPE":
					Reply(s, "200 Type set to " + arg + ".");
					break;
				case "PWD":
				case "XPWD":
					Reply(s, string.Format("257 \"{0}\" is current directory.", s.Cwd));
					break;
				case "CWD":
				case "XCWD":
					ChangeDirectory(s, arg);
					break;
				case "CDUP":
				case "XCUP":
					ChangeDirectory(s, "..");
					break;
				case "PASV":
				case "EPSV":
					{
						if (null != s.Passive)
						{
							s.Passive.Stop();
						}
						s.Active = null;
						s.Passive = new TcpListener(m_Device.Address, 0);
						s.Passive.Start();
						int port = ((IPEndPoint)s.Passive.LocalEndpoint).Port;
						if ("EPSV" == command)
						{
							Reply(s, string.Format("229 Entering Extended Passive Mode (|||{0}|)", port));
						}
						else
						{
							byte[] a = m_Device.Address.GetAddressBytes();
							Reply(s, string.Format("227 Entering Passive Mode ({0},{1},{2},{3},{4},{5}).", a[0], a[1], a[2], a[3], port / 256, port % 256));
						}
						break;
					}
				case "PORT":
					{
						string[] p = arg.Split(',');
						if (6 != p.Length)
						{
							Reply(s, "501 Syntax error in parameters.");
							break;
						}
						s.Active = new IPEndPoint(IPAddress.Parse(string.Join(".", p, 0, 4)), int.Parse(p[4]) * 256 + int.Parse(p[5]));
						if (null != s.Passive)
						{
							s.Passive.Stop();
							s.Passive = null;
						}
						Reply(s, "200 PORT command successful.");
						break;
					}
				case "LIST":
				case "NLST":
					List(s, arg, "LIST" == command);
					break;
				case "RETR":
					{
						string path = Device.ResolvePath(s.Cwd, arg);
						byte[] data = m_Device.ReadFile(path);
						if (null == data)
						{
							Reply(s, "550 " + arg + ": No such file.");
							break;
						}
						SendData(s, data, string.Format("150 Opening BINARY mode data connection for {0} ({1} bytes).", arg, data.Length));
						break;
					}
				case "STOR":
					{
						string path = Device.ResolvePath(s.Cwd, arg);
						string folder = Path.GetDirectoryName(m_Device.DiskPath(path));
						if (!Directory.Exists(folder))
						{
							// A client's own local path as the name (a full path rather than a bare file
							// name): the file goes into the current folder under its last name.
							path = Device.ResolvePath(s.Cwd, arg.Substring(arg.LastIndexOfAny(new[] { '/', '\\' }) + 1));
						}
						byte[] data = ReceiveData(s, "150 Opening BINARY mode data connection for " + arg + ".");
						if (null != data)
						{
							m_Device.WriteFile(path, data);
							Reply(s, "226 Transfer complete.");
							m_Device.OnFileStored(path);
						}
						break;
					}
				case "DELE":
					{
						string disk = m_Device.DiskPath(Device.ResolvePath(s.Cwd, arg));
						if (!File.Exists(disk))
						{
							Reply(s, "550 " + arg + ": No such file.");
							break;
						}
						File.Delete(disk);
						Reply(s, "250 DELE command successful.");
						break;
					}
				case "MKD":
				case "XMKD":
					{
						string path = Device.ResolvePath(s.Cwd, arg);
						string disk = m_Device.DiskPath(path);
						if (Directory.Exists(disk) || File.Exists(disk))
						{
							Reply(s, "550 " + arg + ": File exists.");
							break;
						}
						Directory.CreateDirectory(disk);
						Reply(s, string.Format("257 \"{0}\" directory created.", path));
						break;
					}
				case "RMD":
				case "XRMD":
					{
						string disk = m_Device.DiskPath(Device.ResolvePath(s.Cwd, arg));
						if (!Directory.Exists(disk) || Directory.GetFileSystemEntries(disk).Length > 0)
						{
							Reply(s, "550 " + arg + ": Cannot remove.");
							break;
						}
						Directory.Delete(disk);
						Reply(s, "250 RMD command successful.");
						break;
					}
				case "SIZE":
					{
						string disk = m_Device.DiskPath(Device.ResolvePath(s.Cwd, arg));
						if (!File.Exists(disk))
						{
							Reply(s, "550 " + arg + ": No such file.");
							break;
						}
						Reply(s, "213 " + new FileInfo(disk).Length);
						break;
					}
				case "MDTM":
					{
						string disk = m_Device.DiskPath(Device.ResolvePath(s.Cwd, arg));
						if (!File.Exists(disk))
						{
							Reply(s, "550 " + arg + ": No such file.");
							break;
						}
						Reply(s, "213 " + File.GetLastWriteTimeUtc(disk).ToString("yyyyMMddHHmmss"));
						break;
					}
				case "RNFR":
					s.RenameFrom = Device.ResolvePath(s.Cwd, arg);
					if (!File.Exists(m_Device.DiskPath(s.RenameFrom)))
					{
						s.RenameFrom = null;
						Reply(s, "550 " + arg + ": No such file.");
						break;
					}
					Reply(s, "350 File exists, ready for destination name.");
					break;
				case "RNTO":
					if (null == s.RenameFrom)
					{
						Reply(s, "503 Bad sequence of commands.");
						break;
					}
					File.Move(m_Device.DiskPath(s.RenameFrom), m_Device.DiskPath(Device.ResolvePath(s.Cwd, arg)));
					s.RenameFrom = null;
					Reply(s, "250 Rename successful.");
					break;
				default:
					Reply(s, "502 Command not implemented.");
					break;
			}
			return true;
		}

		private void ChangeDirectory(Session s, string arg)
		{
			string path = Device.ResolvePath(s.Cwd, arg);
			if (!Directory.Exists(m_Device.DiskPath(path)))
			{
				Reply(s, "550 " + arg + ": No such file or directory.");
				return;
			}
			s.Cwd = path;
			Reply(s, "250 CWD command successful.");
		}

		private void List(Session s, string arg, bool details)
		{
			string target = arg.Trim();
			while (target.StartsWith("-", StringComparison.Ordinal))
			{
				int space = target.IndexOf(' ');
				target = space < 0 ? string.Empty : target.Substring(space + 1).Trim();
			}
			string path = Device.ResolvePath(s.Cwd, 0 == target.Length ? "." : target);
			string disk = m_Device.DiskPath(path);
			StringBuilder sb = new StringBuilder();
			if (File.Exists(disk))
			{
				AppendEntry(sb, new FileInfo(disk), details);
			}
			else if (Directory.Exists(disk))
			{
				DirectoryInfo dir = new DirectoryInfo(disk);
				foreach (DirectoryInfo sub in dir.GetDirectories())
				{
					AppendEntry(sb, sub, details);
				}
				foreach (FileInfo file in dir.GetFiles())
				{
					AppendEntry(sb, file, details);
				}
			}
			else
			{
				Reply(s, "550 " + arg + ": No such file or directory.");
				return;
			}
			SendData(s, Encoding.GetEncoding(28591).GetBytes(sb.ToString()), "150 Opening ASCII mode data connection for file list.");
		}

		private static void AppendEntry(StringBuilder sb, FileSystemInfo info, bool details)
		{
			if (!details)
			{
				sb.Append(info.Name).Append("\r\n");
				return;
			}
			bool isDir = info is DirectoryInfo;
			long size = isDir ? 4096 : ((FileInfo)info).Length;
			DateTime time = info.LastWriteTime;
			string stamp = time.ToString("MMM dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			sb.AppendFormat("{0} 1 root root {1,10} {2} {3}\r\n", isDir ? "drwxr-xr-x" : "-rw-r--r--", size, stamp, info.Name);
		}

		private TcpClient OpenData(Session s)
		{
			if (null != s.Passive)
			{
				TcpListener listener = s.Passive;
				s.Passive = null;
				try
				{
					Socket accepted = null;
					IAsyncResult wait = listener.BeginAcceptSocket(null, null);
					if (wait.AsyncWaitHandle.WaitOne(30000))
					{
						accepted = listener.EndAcceptSocket(wait);
					}
					return null == accepted ? null : new TcpClient { Client = accepted };
				}
				finally
				{
					listener.Stop();
				}
			}
			if (null != s.Active)
			{
				TcpClient client = new TcpClient();
				client.Connect(s.Active);
				s.Active = null;
				return client;
			}
			return null;
		}

		private void SendData(Session s, byte[] data, string opening)
		{
			if (null == s.Passive && null == s.Active)
			{
				Reply(s, "425 Use PASV or PORT first.");
				return;
			}
			Reply(s, opening);
			using (TcpClient data1 = OpenData(s))
			{
				if (null == data1)
				{
					Reply(s, "425 Can't open data connection.");
					return;
				}
				NetworkStream stream = data1.GetStream();
				stream.Write(data, 0, data.Length);
				stream.Flush();
				data1.Client.Shutdown(SocketShutdown.Send);
			}
			Reply(s, "226 Transfer complete.");
		}

		private byte[] ReceiveData(Session s, string opening)
		{
			if (null == s.Passive && null == s.Active)
			{
				Reply(s, "425 Use PASV or PORT first.");
				return null;
			}
			Reply(s, opening);
			using (TcpClient data1 = OpenData(s))
			{
				if (null == data1)
				{
					Reply(s, "425 Can't open data connection.");
					return null;
				}
				MemoryStream ms = new MemoryStream();
				data1.GetStream().CopyTo(ms);
				return ms.ToArray();
			}
		}
	}
}
