// Stand-in for the network devices: the device's files, the switch's MAC table and the commands
// the telnet shell runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	public sealed partial class Device
	{
		/// <summary>
		/// One row of the switch's MAC address table.
		/// </summary>
		private sealed class MacEntry
		{
			public string Mac { get; set; }
			public int Port { get; set; }
			public bool Static { get; set; }
		}

		private readonly List<MacEntry> m_MacTable = new List<MacEntry>();

		private void InitSwitchState()
		{
			m_MacTable.Clear();
			if (Kind != DeviceKind.Switch)
			{
				return;
			}
			m_MacTable.Add(new MacEntry { Mac = FormatMac(MacBytes, ":").ToLowerInvariant(), Port = 0, Static = true });
			for (int i = 1; i <= 4; i++)
			{
				byte[] mac = (byte[])MacBytes.Clone();
				mac[0] = 0x02;
				mac[5] = (byte)(mac[5] + i);
				m_MacTable.Add(new MacEntry { Mac = FormatMac(mac, ":").ToLowerInvariant(), Port = i * 2 - 1, Static = false });
			}
		}

		/// <summary>
		/// The "show mac address-table" text: a header, then "MAC  port  type" rows separated by
		/// spaces, the switch's own address on the "CPU" row.
		/// </summary>
		public string MacTableText()
		{
			lock (m_Lock)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("MAC Address        Port   Type\r\n");
				sb.Append("-----------------  -----  -------\r\n");
				foreach (MacEntry entry in m_MacTable)
				{
					sb.AppendFormat("{0}  {1,-5}  {2}\r\n", entry.Mac, 0 == entry.Port ? "CPU" : entry.Port.ToString(), entry.Static ? "static" : "dynamic");
				}
				sb.AppendFormat("Total entries: {0}\r\n", m_MacTable.Count);
				return sb.ToString();
			}
		}

		/// <summary>
		/// Writes the files a device of this kind starts with (left as they are if present).
		/// </summary>
		private void SeedFiles()
		{
			Dictionary<string, string> files = new Dictionary<string, string>();
			switch (Kind)
			{
				case DeviceKind.Camera:
					foreach (string path in m_SettingFiles)
					{
						files[path] = "[system]\r\n" + SetdataText();
					}
					// NT304/NT314's network and SNMP files, fetched with its /config/system.cfg (SaCamStdafx2.FTPFILETBL_304).
					files["/config/interfaces"] = string.Format("auto eth0\niface eth0 inet static\naddress {0}\nnetmask 255.0.0.0\n", Address);
					files["/config/essnmp.conf"] = string.Format("sysName {0}\n", Model);
					files["/C/.fatal.log"] = string.Format("{0:yyyy/MM/dd HH:mm:ss} no fatal error\r\n", DeviceNow);
					files["/A/log/system.log"] = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1} start\r\n", DeviceNow, Model);
					files["/B/log/access.log"] = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1} access log\r\n", DeviceNow, Model);
					files["/config/system.conf"] = SetdataText();
					files["/log/debug"] = string.Format("{0:yyyy/MM/dd HH:mm:ss} debug log\r\n", DeviceNow);
					files["/var/log/debug"] = string.Format("{0:yyyy/MM/dd HH:mm:ss} debug log\r\n", DeviceNow);
					if (Model.StartsWith("GX", StringComparison.OrdinalIgnoreCase))
					{
						// The encoders' configuration file beside system.cfg (CamCtrlGXE500 *.conf).
						files["/C/property.conf"] = string.Format("[property]\r\nmodel={0}\r\n", Model);
					}
					break;
				case DeviceKind.Recorder:
				case DeviceKind.Decoder:
					files["/mnt/setup/config.txt"] = "Normal LV Size : 1000GB\r\nEvent LV Size : 100GB\r\nDisk Size : 1100GB\r\nMode : NORMAL\r\n";
					files["/data/USER_DATA/configinf.txt"] = "HDD1 LV Size : 500GB\r\nHDD2 LV Size : 500GB\r\nNormal LV Size : 900GB\r\nEvent LV Size : 100GB\r\nDisk Size : 1000GB\r\nMode : NORMAL\r\n";
					files["/mnt/patch/etc_files/readme.txt"] = Model + " patch files\r\n";
					files["/var/log/messages"] = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1} start\r\n", DeviceNow, Model);
					files["/var/pflog/pf.log"] = "pf log\r\n";
					files["/mnt/sram/sram.dat"] = "sram\r\n";
					files["/tmp/decdata/dec.log"] = "decoder data\r\n";
					files["/tmp/cv_dump_autoformaterr_onboot.log"] = "no error\r\n";
					files["/proc/fmx_svdmp"] = "fmx\r\n";
					files["/proc/m4p"] = "m4p\r\n";
					files["/proc/m4p_spl"] = "m4p_spl\r\n";
					files["/user/ND200/USER_DATA/user.dat"] = "ND200 user data\r\n";
					files["/user/ND300/USER_DATA/user.dat"] = "ND300 user data\r\n";
					files["/user/HD300/USER_DATA/user.dat"] = "HD300 user data\r\n";
					files["/hd600set.bin"] = "HD60" + Model;
					files["/hd700set.bin"] = "HD70" + Model;
					files["/mnt/setup/setup.bin"] = Nd4vSetupText();
					files["/data/USER_DATA/setup_data.xml"] = SetupXmlText();
					break;
				case DeviceKind.Switch:
					files["/config/startup-config"] = "hostname " + Model + "\r\n";
					break;
			}
			foreach (KeyValuePair<string, string> file in files)
			{
				if (!File.Exists(DiskPath(file.Key)))
				{
					WriteText(file.Key, file.Value);
				}
			}
		}

		/// <summary>
		/// Runs one shell command against the device's state and files and returns its output
		/// (CRLF lines). "cd" changes cwd.
		/// </summary>
		public string RunCommand(ref string cwd, string line)
		{
			string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (0 == words.Length)
			{
				return string.Empty;
			}
			string command = words[0];
			string rest = line.Trim().Substring(command.Length).Trim();
			AddLog("telnet: " + line.Trim());

			if (Kind == DeviceKind.Switch)
			{
				string lowerLine = string.Join(" ", words).ToLowerInvariant();
				if (lowerLine.StartsWith("show mac"))
				{
					return MacTableText();
				}
				if (lowerLine.StartsWith("clear mac"))
				{
					lock (m_Lock)
					{
						m_MacTable.RemoveAll(e => !e.Static);
					}
					return string.Empty;
				}
				Match add = Regex.Match(lowerLine, @"^mac[ -]address-table static ([0-9a-f:.-]+) .*?(\d+)$");
				if (add.Success)
				{
					lock (m_Lock)
					{
						m_MacTable.Add(new MacEntry { Mac = FormatMac(ParseMac(add.Groups[1].Value), ":").ToLowerInvariant(), Port = int.Parse(add.Groups[2].Value), Static = true });
					}
					return string.Empty;
				}
				if (lowerLine.StartsWith("show version"))
				{
					return string.Format("Model: {0}\r\nVersion: {1}\r\nMAC: {2}\r\n", Model, Version, MacText);
				}
				if (lowerLine.StartsWith("terminal") || lowerLine == "enable")
				{
					return string.Empty;
				}
			}

			switch (command)
			{
				case "cd":
					{
						string target = ResolvePath(cwd, 0 == rest.Length ? "/" : rest);
						if (!Directory.Exists(DiskPath(target)))
						{
							return string.Format("sh: cd: can't cd to {0}\r\n", rest);
						}
						cwd = target;
						return string.Empty;
					}
				case "pwd":
					return cwd + "\r\n";
				case "cat":
					{
						StringBuilder sb = new StringBuilder();
						// With no file names nothing is printed and the command returns at once,
						// whereas cat with no operand reads standard input.
						foreach (string name in rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
						{
							byte[] data = ReadFile(ResolvePath(cwd, name));
							if (null == data)
							{
								sb.AppendFormat("cat: can't open '{0}': No such file or directory\r\n", name);
								continue;
							}
							string text = Encoding.GetEncoding(28591).GetString(data).Replace("\r\n", "\n").Replace("\n", "\r\n");
							sb.Append(text);
							if (!text.EndsWith("\r\n", StringComparison.Ordinal))
							{
								sb.Append("\r\n");
							}
						}
						return sb.ToString();
					}
				case "ls":
					{
						// Options are not honoured, unlike ls: an argument that starts with "-"
						// makes the whole argument list the current folder. So "ls -l /var" lists
						// "." rather than /var, and only bare names are printed, never the long
						// format.
						string target = ResolvePath(cwd, rest.StartsWith("-") || 0 == rest.Length ? "." : rest);
						string disk = DiskPath(target);
						if (!Directory.Exists(disk))
						{
							return string.Format("ls: {0}: No such file or directory\r\n", rest);
						}
						StringBuilder sb = new StringBuilder();
						foreach (string entry in Directory.GetFileSystemEntries(disk))
						{
							sb.Append(Path.GetFileName(entry)).Append("\r\n");
						}
						return sb.ToString();
					}
				case "mv":
					{
						// Only files can be moved here: a directory as the source gets the
						// no-such-file message, whereas mv also renames directories. Options are
						// dropped rather than applied.
						string[] args = Array.FindAll(rest.Split(' '), a => a.Length > 0 && !a.StartsWith("-"));
						if (args.Length != 2)
						{
							return "mv: missing operand\r\n";
						}
						string from = DiskPath(ResolvePath(cwd, args[0]));
						string to = DiskPath(ResolvePath(cwd, args[1]));
						if (!File.Exists(from))
						{
							return string.Format("mv: can't rename '{0}': No such file or directory\r\n", args[0]);
						}
						if (File.Exists(to))
						{
							File.Delete(to);
						}
						File.Move(from, to);
						return string.Empty;
					}
				case "dmesg":
					return string.Join("\r\n", LogLines()) + "\r\n";
				case "ps":
					return string.Format("  PID USER       VSZ STAT COMMAND\r\n    1 root      1000 S    init\r\n  100 root      5000 S    cv\r\n  101 root      2000 S    httpd -p {0}\r\n  102 root      1500 S    ftpd -p {1}\r\n  103 root      1500 S    telnetd -p {2}\r\n", HttpPort, FtpPort, TelnetPort);
				// Unlike a real killall, which signals the processes it names, this stub ignores
				// its arguments, stops nothing and always answers with empty output.
				case "killall":
					return string.Empty;
				case "cv":
					{
						// "cv dump", "cv sub", "cv dec", "cv enc1"...: the recorder writes a dump of its
						// state into /mnt/patch/etc_files and prints it.
						string what = 0 == rest.Length ? "dump" : rest.Split(' ')[0];
						string dump = string.Format("cv {0} {1:yyyy/MM/dd HH:mm:ss}\r\nMODEL={2}\r\nVERSION={3}\r\nMAC={4}\r\n", what, DeviceNow, Model, Version, MacText);
						string file = what == "sub" ? "subdump.tgz" : what == "dec" ? "cv_dec.tgz" : what.StartsWith("enc") ? "cv_" + what + ".tgz" : "cv_" + what + ".txt";
						WriteFile("/mnt/patch/etc_files/" + file, file.EndsWith(".tgz") ? GzipText(file, dump) : Encoding.GetEncoding(28591).GetBytes(dump));
						return dump;
					}
				// Prints the device model, whereas a plain uname prints the kernel name.
				case "uname":
					return Model + "\r\n";
				case "echo":
					return rest + "\r\n";
			}
			return string.Format("sh: {0}: not found\r\n", command);
		}
	}
}
