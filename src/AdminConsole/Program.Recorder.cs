/*
 * Implements the recorder console commands. Simple commands call SARecControl directly with the
 * parsed address. Commands that need model-specific behavior go through CreateRecorder, which
 * reads getinfo, chooses a RecCtrl class from the model in args[3] and the reported version, and
 * is disposed by a using. Multi-recorder download and upload share RunRecorderQueue. It queues
 * each model, address, user and password group, starts the job, and counts final COMPLETED states
 * with a CountdownEvent until every recorder is done or the timeout passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;

namespace Lorvolin.Bus.AdminConsole
{
	/// <summary>
	/// The recorder commands: SARecControl's jobs, and the jobs of the recorder's model class
	/// (RecCtrl.CreateRecCtrl by model number and the firmware version getinfo shows).
	/// Model numbers: ND200 200, ND300 300, ND300A 301, ND400 400, HD300 4 (HD316 5, HD316A 6,
	/// HD350 7, HD309 8, HD309A 9), NV200 220, HD600 600, HD700 700.
	/// </summary>
	public static partial class Program
	{
		/// <summary>
		/// Longest wait (ms) for the callbacks of a queued job.
		/// </summary>
		private const int RecorderJobTimeout = 10 * 60 * 1000;

		/// <summary>
		/// Registers the recorder commands.
		/// </summary>
		private static void RegisterRecorderCommands()
		{
			Add("rec-login", "<IP[:httpPort]> <user> <password>", RecLogin);
			Add("rec-logout", "<IP[:httpPort]> <uid>", RecLogout);
			Add("rec-default", "<model>", RecDefault);
			Add("rec-structure", "<IP[:httpPort]> <user> <password> [<model>]", RecStructure);
			// After the folder or file, any number of model, address, user and password groups
			// follow, one group per recorder.
			Add("rec-download", "<saveFolder> <model> <IP[:httpPort]> <user> <password> [...]", RecDownload);
			Add("rec-upload", "<settingFile> <model> <IP[:httpPort]> <user> <password> [...]", RecUpload);
			// Options after the model are either key=value pairs or the bare word clock. RecSend
			// ignores any other word.
			Add("rec-send", "<IP[:httpPort]> <user> <password> <model> [timezone=<n>] [ntp=<address>] [title<n>=<text>] [clock]", RecSend);
			Add("rec-info", "<IP[:httpPort]> <user> <password>", RecInfoCommand);
			Add("rec-http", "<IP[:httpPort]> <user> <password> <path>", RecHttp);
			Add("rec-version", "<IP[:httpPort]> <user> <password> <model>", RecVersion);
			// A '-' or a missing file argument leaves that firmware part as an empty string.
			Add("rec-firmware", "<IP[:httpPort]> <user> <password> <model> <systemFile|-> [<osFile|->] [<extensionFile|->]", RecFirmware);
			Add("rec-reboot", "<IP[:httpPort]> <user> <password> <model>", RecReboot);
			// When omitted, the FTP port defaults to 21 here; rec-log's telnet port defaults to
			// 23.
			Add("rec-save", "<IP[:httpPort]> <user> <password> <model> <saveFolder> [<ftpPort>]", RecSave);
			Add("rec-restore", "<IP[:httpPort]> <user> <password> <model> <setupFile> [<ftpPort>]", RecRestore);
			Add("rec-log", "<IP[:httpPort]> <user> <password> <model> <saveFolder> [<ftpPort>] [<telnetPort>]", RecLog);
		}

		/// <summary>
		/// The recorder address of IP[:httpPort] as InfoIpAddr.
		/// </summary>
		private static InfoIpAddr ParseRecorder(string device)
		{
			int httpPort;
			// Splits off the HTTP port and packs the address bytes into the int form held by
			// InfoIpAddr.
			IPAddress ipAddr = ParseDevice(device, out httpPort);
			return new InfoIpAddr(ConvertIp.ToInt(ipAddr.GetAddressBytes()), httpPort);
		}

		/// <summary>
		/// Reads the recorder's getinfo and creates its model class; prints the getinfo.
		/// Null (with the result printed) when getinfo fails or the model has no class.
		/// </summary>
		private static RecCtrl CreateRecorder(string[] args, out IPAddress ipAddr, out int httpPort, out DeviceCtrl.StGetInfo getInfo)
		{
			// Every caller must pass address, user, password and model in args[0] to args[3].
			ipAddr = ParseDevice(args[0], out httpPort);
			getInfo = null;
			// getinfo runs first because its version is one of the two inputs for choosing a model
			// class.
			int ret = DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.eREC, ipAddr, httpPort, args[1], args[2], ref getInfo);
			if (!DeviceCtrl.IsSuccess(ret))
			{
				PrintResult(ret);
				return null;
			}
			// Returns null when there is no class for this model and version.
			RecCtrl recCtrl = RecCtrl.CreateRecCtrl(int.Parse(args[3]), getInfo.ver);
			// The getinfo line is printed even when no class was found, shown as (none).
			Console.WriteLine("recorder: {0} version {1} MAC {2} class {3}", getInfo.name, getInfo.ver, getInfo.mac, null == recCtrl ? "(none)" : recCtrl.GetType().Name);
			if (null == recCtrl)
			{
				// A missing class is reported as an invalid-parameter error, so the caller only
				// needs to return 1 on null.
				PrintResult(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.COMMOM, DllErrDetail.INVALID_PARAMETERS));
			}
			return recCtrl;
		}

		private static int RecLogin(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			string uid = null;
			// The uid Login returns is what rec-logout expects as its second argument.
			int ret = new SARecControl().Login(ipAddr, httpPort, args[1], args[2], ref uid);
			Console.WriteLine("uid: {0}", uid);
			return PrintResult(ret);
		}

		private static int RecLogout(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			// args[1] here is a uid, not a user name, and no password is sent.
			return PrintResult(new SARecControl().Logout(ipAddr, httpPort, args[1]));
		}

		private static int RecDefault(string[] args)
		{
			PropRecorder prop = null;
			int ret = new SARecControl().GetDefaultRecorderProperty(int.Parse(args[0]), string.Empty, string.Empty, ref prop);
			// The HTTP port is read from the setup XML at NwBasePath + "httpport", while the FTP
			// port and the camera and account counts come from property fields.
			Console.WriteLine("model: {0} HTTP port: {1} FTP port: {2} cameras: {3} user accounts: {4}",
				prop.ModelNo, prop.AH.GetText(PropRecorder.AccessHelper.NwBasePath + "httpport"), prop.FtpPortNo, prop.RegistCamera.Length, prop.UserAcc.Length);
			// Prints the whole setup XML of the default property set.
			Console.WriteLine(prop.AH.SetupInf.OuterXml);
			return PrintResult(ret);
		}

		private static int RecStructure(string[] args)
		{
			RecorderStructure structure = null;
			// Without a model argument, DeviceCtrl.REC_300_MODEL is used.
			int ret = new SARecControl().DownloadRecorderStructure(args.Length > 3 ? int.Parse(args[3]) : DeviceCtrl.REC_300_MODEL,
				ParseRecorder(args[0]), args[1], args[2], ref structure);
			// Success here means ret == 0, and the result line is printed directly instead of
			// through PrintResult.
			if (0 != ret)
			{
				Console.WriteLine("result: {0} (failure)", ret);
				return 1;
			}
			Console.WriteLine("model: {0}", structure.RecInfo.m_strRecModel);
			foreach (RecorderStructure.RegistCameraInformation camera in structure.RegistCamInfo)
			{
				// Slots with an empty model name are skipped, so only registered cameras are
				// listed.
				if (!string.IsNullOrEmpty(camera.ModelName))
				{
					Console.WriteLine("camera: {0} \"{1}\" {2}:{3} user {4}", camera.ModelName, camera.CameraTitle,
						ConvertIp.ToString(camera.IPv4Address), camera.HttpPortNo, camera.UserName);
				}
			}
			Console.WriteLine("result: 0 (success)");
			return 0;
		}

		/// <summary>
		/// Queues the recorders given as model, IP[:httpPort], user, password from args[first],
		/// starts the job and prints each recorder's state callback until all are completed.
		/// Each recorder counts once, by its address, with its final state: what the upload's
		/// pre-download reports while start runs is reported again by the upload.
		/// </summary>
		private static int RunRecorderQueue(string[] args, Func<SARecControl, int, InfoIpAddr, string, string, int> queue,
		                                    Func<SARecControl, DeviceCtrl.DelegateCallbackChangedExecuteState, int> start)
		{
			// The using disposes the control on every return path.
			using (SARecControl control = new SARecControl())
			{
				int count = 0;
				// A group is read only while all four of its arguments exist. For example, with 10
				// arguments i = 1 and i = 5 give two groups, and i = 9 stops because 12 is not
				// below 10.
				for (int i = 1; i + 3 < args.Length; i += 4, count++)
				{
					int ret = queue(control, int.Parse(args[i]), ParseRecorder(args[i + 1]), args[i + 2], args[i + 3]);
					if (!DeviceCtrl.IsSuccess(ret))
					{
						// A recorder that cannot be queued ends the command before start is
						// called.
						return PrintResult(ret);
					}
				}
				int failed = 0;
				// One signal is expected per queued recorder. With count 0 the event is already
				// set, so Wait returns at once.
				CountdownEvent completed = new CountdownEvent(count);
				// Holds the addresses already counted, so a repeated COMPLETED state for the same
				// recorder signals only once and never exceeds count.
				HashSet<int> done = new HashSet<int>();
				// started stays false until start returns, so only states that arrive after start
				// returns are counted.
				bool started = false;
				int startRet = start(control, delegate(TargetDeviceInfo info)
				{
					// Every state is printed, whether or not it is counted.
					Console.WriteLine("{0} {1} model {2}: class={3} detail={4} {5} {6}", ConvertIp.ToString(info.IpAddr), info.State, info.ModelNo,
						DeviceCtrl.GetDllErrClass(info.DllRetCode), DeviceCtrl.GetDllErrDetail(info.DllRetCode), info.ModelName, info.Version);
					// The same lock guards started, done and failed, so every later callback sees
					// started set to true.
					lock (done)
					{
						if (SystemAdmin.eProgressDeviceStates.COMPLETED == info.State && started && done.Add(info.IpAddr))
						{
							// A recorder counts as failed when its final DllRetCode is not a
							// success.
							failed += DeviceCtrl.IsSuccess(info.DllRetCode) ? 0 : 1;
							completed.Signal();
						}
					}
				});
				lock (done)
				{
					started = true;
				}
				// A failed start returns without waiting for any callbacks.
				if (!DeviceCtrl.IsSuccess(startRet))
				{
					return PrintResult(startRet);
				}
				// A single wait of RecorderJobTimeout (600000 ms) covers all recorders together.
				if (!completed.Wait(RecorderJobTimeout))
				{
					Console.WriteLine("result: time-out (failure)");
					return 1;
				}
				// For example, 3 recorders with 1 failure print "2 of 3 recorders done (failure)"
				// and exit with 1.
				Console.WriteLine("result: {0} of {1} recorders done ({2})", count - failed, count, 0 == failed ? "success" : "failure");
				return 0 == failed ? 0 : 1;
			}
		}

		private static int RecDownload(string[] args)
		{
			// Creates the folder before any recorder is queued.
			Directory.CreateDirectory(args[0]);
			int ret = RunRecorderQueue(args,
				(control, model, ip, user, password) => control.DownloadRecorderProperty(model, ip.IpAddr, ip.HttpPortNo, 21, user, password, args[0]),
				(control, callback) => control.StartDownloadRecorderProperty(callback));
			// The settings are saved as saveFolder\name (SARecControl), the ND400 files in saveFolder.
			string folder = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
			List<string> files = new List<string>(Directory.GetFiles(folder));
			files.AddRange(Directory.GetFiles(Path.GetDirectoryName(folder)));
			foreach (string file in files)
			{
				// Only paths inside folder pass this test, using either the platform separator or
				// a backslash.
				if (file.StartsWith(folder + Path.DirectorySeparatorChar) || file.StartsWith(folder + "\\"))
				{
					Console.WriteLine("saved: {0} ({1} bytes)", file, new FileInfo(file).Length);
				}
			}
			// Listing the files does not change the queue's exit code.
			return ret;
		}

		private static int RecUpload(string[] args)
		{
			return RunRecorderQueue(args,
				(control, model, ip, user, password) => control.UploadRecorderProperty(model, ip.IpAddr, ip.HttpPortNo, 21, user, password, args[0]),
				(control, callback) => control.StartUploadRecorderProperty(callback));
		}

		private static int RecSend(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			PropRecorder prop = null;
			// The model's default property set is the starting point; only the fields set below
			// differ from it.
			new SARecControl().GetDefaultRecorderProperty(int.Parse(args[3]), args[1], args[2], ref prop);
			prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "httpport", httpPort.ToString());
			// Both LAN entries receive the address given on the command line, and httpport
			// receives the port parsed from it.
			prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "lan0/ipaddr", ipAddr.ToString());
			prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "lan1/ipaddr", ipAddr.ToString());
			prop.AdminUserAcct.UserName = args[1];
			prop.AdminUserAcct.Password = args[2];
			for (int i = 4; i < args.Length; i++)
			{
				// Splits at the first '=' only, so a value may itself contain '='. A bare word
				// gives a one-element array.
				string[] pair = args[i].Split(new char[] { '=' }, 2);
				if ("clock" == pair[0])
				{
					// The clock value is this computer's local time at the moment the option is
					// parsed.
					prop.SetClock = DateTime.Now;
				}
				else if ("timezone" == pair[0])
				{
					prop.TimeZone = int.Parse(pair[1]);
				}
				else if ("ntp" == pair[0])
				{
					prop.NtpSvrIpAddr = pair[1];
				}
				else if (pair[0].StartsWith("title"))
				{
					// Title numbers start at 1, and Substring(5) strips the word title. For
					// example, title3=Gate sets RegistCamera[2].Title to Gate.
					prop.RegistCamera[int.Parse(pair[0].Substring(5)) - 1].Title = pair[1];
				}
			}
			// Only a RecCtrlND200300, or a class derived from it, is accepted. An empty version is
			// passed because no getinfo is read here.
			RecCtrlND200300 recCtrl = RecCtrl.CreateRecCtrl(prop.ModelNo, string.Empty) as RecCtrlND200300;
			if (null == recCtrl)
			{
				// Any other class, or no class at all, is reported as an invalid-parameter error
				// of the UPLOAD_REST_SETTING class.
				return PrintResult(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.UPLOAD_REST_SETTING, DllErrDetail.INVALID_PARAMETERS));
			}
			return PrintResult(recCtrl.UploadProperty(prop, args[1], args[2]));
		}

		private static int RecInfoCommand(string[] args)
		{
			RecInfo info = null;
			int ret = new SARecControl().GetInfo(0, ParseRecorder(args[0]), args[1], args[2], ref info);
			if (null != info)
			{
				Console.WriteLine("model: {0} version: {1} MAC: {2}", info.Model, info.SoftVersion, info.MAC1);
			}
			return PrintResult(ret);
		}

		private static int RecHttp(string[] args)
		{
			string response = null;
			int ret = 0;
			// The bool reports whether the request worked. On success the exit code comes from a
			// code built from DLL_OK, and ret is printed only on failure.
			bool ok = new SARecControl().GetHttpResponse(ParseRecorder(args[0]), args[1], args[2], args[3], ref response, ref ret);
			Console.WriteLine(response);
			return ok ? PrintResult(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK)) : PrintResult(ret);
		}

		private static int RecVersion(string[] args)
		{
			IPAddress ipAddr;
			int httpPort;
			DeviceCtrl.StGetInfo getInfo;
			using (RecCtrl recCtrl = CreateRecorder(args, out ipAddr, out httpPort, out getInfo))
			{
				if (null == recCtrl)
				{
					return 1;
				}
				string version = null;
				string hardVersion = null;
				// The system version query's result alone sets the exit code.
				int ret = recCtrl.GetCurrentFirmwareSystemVersion(ipAddr, httpPort, args[1], args[2], ref version, ref hardVersion);
				Console.WriteLine("system version: {0} hardware version: {1}", version, hardVersion);
				string[] extVersions = null;
				int extRet = recCtrl.GetCurrentFirmwareExtendVersion(ipAddr, httpPort, args[1], args[2], ref extVersions);
				// A failed or empty extension query prints (none) and does not change the exit
				// code.
				Console.WriteLine("extension units: {0}", DeviceCtrl.IsSuccess(extRet) && null != extVersions ? string.Join(", ", extVersions) : "(none)");
				return PrintResult(ret);
			}
		}

		private static int RecFirmware(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			string[] files = new string[3];
			for (int i = 0; i < files.Length; i++)
			{
				// files[0], files[1] and files[2] are the system, OS and extension files from
				// args[4], args[5] and args[6]. For example, with 6 arguments args[6] does not
				// exist, so the extension part is empty.
				files[i] = (args.Length > 4 + i && "-" != args[4 + i]) ? args[4 + i] : string.Empty;
			}
			DeviceCtrl.StGetInfo before = null;
			int ret = new SARecControl().UpdateFirmware(int.Parse(args[3]), ipAddr, httpPort, args[1], args[2], files[0], files[1], files[2], ref before);
			// before is printed whenever UpdateFirmware filled it, whatever ret says.
			if (null != before)
			{
				Console.WriteLine("before: {0} version {1}", before.name, before.ver);
			}
			DeviceCtrl.StGetInfo after = null;
			// The version after the update is read only when the update succeeded. A failure of
			// this getinfo only skips the line.
			if (DeviceCtrl.IsSuccess(ret) && DeviceCtrl.IsSuccess(DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.eREC, ipAddr, httpPort, args[1], args[2], ref after)))
			{
				Console.WriteLine("after: {0} version {1}", after.name, after.ver);
			}
			return PrintResult(ret);
		}

		private static int RecReboot(string[] args)
		{
			IPAddress ipAddr;
			int httpPort;
			DeviceCtrl.StGetInfo getInfo;
			using (RecCtrl recCtrl = CreateRecorder(args, out ipAddr, out httpPort, out getInfo))
			{
				// A null class returns 1 because CreateRecorder has already printed the error.
				return (null == recCtrl) ? 1 : PrintResult(recCtrl.Reboot(ipAddr, httpPort, args[1], args[2]));
			}
		}

		private static int RecSave(string[] args)
		{
			IPAddress ipAddr;
			int httpPort;
			DeviceCtrl.StGetInfo getInfo;
			using (RecCtrl recCtrl = CreateRecorder(args, out ipAddr, out httpPort, out getInfo))
			{
				if (null == recCtrl)
				{
					return 1;
				}
				string fileName = null;
				// The FTP port is args[5] or 21, and args[4] is the save folder. fileName is
				// filled but not printed.
				int ret = recCtrl.DownloadProperty(ipAddr, httpPort, args.Length > 5 ? int.Parse(args[5]) : 21, args[1], args[2], args[4], ref fileName, ref getInfo);
				// A missing folder lists nothing. Every file below the folder is listed, including
				// older ones.
				foreach (string file in Directory.Exists(args[4]) ? Directory.GetFiles(args[4], "*", SearchOption.AllDirectories) : new string[0])
				{
					Console.WriteLine("saved: {0} ({1} bytes)", file, new FileInfo(file).Length);
				}
				return PrintResult(ret);
			}
		}

		private static int RecRestore(string[] args)
		{
			IPAddress ipAddr;
			int httpPort;
			DeviceCtrl.StGetInfo getInfo;
			using (RecCtrl recCtrl = CreateRecorder(args, out ipAddr, out httpPort, out getInfo))
			{
				// args[4] is the setup file to restore, and the getInfo read by CreateRecorder is
				// passed along with it.
				return (null == recCtrl) ? 1 : PrintResult(recCtrl.UploadProperty(ipAddr, httpPort, args.Length > 5 ? int.Parse(args[5]) : 21,
					args[1], args[2], args[4], ref getInfo));
			}
		}

		private static int RecLog(string[] args)
		{
			IPAddress ipAddr;
			int httpPort;
			DeviceCtrl.StGetInfo getInfo;
			using (RecCtrl recCtrl = CreateRecorder(args, out ipAddr, out httpPort, out getInfo))
			{
				if (null == recCtrl)
				{
					return 1;
				}
				// The FTP port is args[5] or 21, and the telnet port is args[6] or 23.
				int ret = recCtrl.DownloadLog(ipAddr, httpPort, args.Length > 5 ? int.Parse(args[5]) : 21, args.Length > 6 ? int.Parse(args[6]) : 23,
					args[1], args[2], args[4], ref getInfo);
				// Lists only the subfolder under args[4] that CreateSaveLogFolderName builds from
				// getinfo's name and version and the address.
				string folder = Path.Combine(args[4], recCtrl.CreateSaveLogFolderName(getInfo.name, ipAddr, getInfo.ver));
				foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0])
				{
					Console.WriteLine("saved: {0} ({1} bytes)", file, new FileInfo(file).Length);
				}
				return PrintResult(ret);
			}
		}
	}
}
