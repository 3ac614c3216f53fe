/*
 * Implements the camera console commands. Each handler reads its positional arguments, calls one
 * SACamControl, CamNetworkInfo or CamCtrl operation, prints what came back and turns the result
 * code into an exit code, mostly through PrintResult. Addresses in IP[:httpPort] form go through
 * ParseCamera. Multi-camera download and upload share RunCameraQueue: it queues every camera, then
 * starts the job, then blocks until each camera's callback has arrived or the timeout passes.
 * CamCommon builds a property set by hand, sends it through a model-specific CamCtrl, and only
 * then runs UploadPropertiesCommon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.CameraControl;

namespace Lorvolin.Bus.AdminConsole
{
	/// <summary>
	/// The camera commands: SACamControl's jobs (and CamNetworkInfo's). Model numbers are the
	/// legacy engine's: NF284 0, NP244 1, NP1000 2, NS202 3, NS202A 4, NW484 5, NS950 6,
	/// NF302 8, NP502 10, NT304 12 … NT314 21.
	/// </summary>
	public static partial class Program
	{
		/// <summary>
		/// Longest wait (ms) for the callbacks of a queued camera job.
		/// </summary>
		private const int CameraJobTimeout = 10 * 60 * 1000;

		/// <summary>
		/// FTP port of the legacy engine (fixed).
		/// </summary>
		private const int CameraFtpPort = 21;

		/// <summary>
		/// Registers the camera commands.
		/// </summary>
		private static void RegisterCameraCommands()
		{
			// Each entry gives the command name, its usage text and its handler. args[0] in a
			// handler is the first argument listed in that usage text.
			Add("cam-default", "<model>", CamDefault);
			Add("cam-info", "<IP[:httpPort]> <user> <password>", CamInfoCommand);
			Add("cam-http", "<IP[:httpPort]> <user> <password> <path>", CamHttp);
			Add("cam-serial", "<IP[:httpPort]> <user> <password> <model> [<version>]", CamSerial);
			Add("cam-sd-status", "<IP[:httpPort]> <user> <password> <model>", CamSdStatus);
			Add("cam-snapshot", "<IP[:httpPort]> <user> <password> <model> <jpegFile> [<channel>]", CamSnapshot);
			Add("cam-network", "<IP[:httpPort]> <user> <password>", CamNetwork);
			// The trailing [...] repeats the model, address, user and password group once per
			// extra camera. RunCameraQueue reads these groups in steps of four, starting at
			// args[1].
			Add("cam-download", "<saveFolder> <model> <IP[:httpPort]> <user> <password> [...]", CamDownload);
			Add("cam-upload", "<settingFile> <model> <IP[:httpPort]> <user> <password> [...]", CamUpload);
			Add("cam-common", "<IP[:httpPort]> <user> <password> <model> <jpegQuality>", CamCommon);
		}

		/// <summary>
		/// The camera address of IP[:httpPort] as InfoIpAddr.
		/// </summary>
		private static InfoIpAddr ParseCamera(string device)
		{
			int httpPort;
			// ParseDevice separates the HTTP port from the address, and the address bytes are then
			// packed into the int form that InfoIpAddr holds.
			IPAddress ipAddr = ParseDevice(device, out httpPort);
			return new InfoIpAddr(ConvertIp.ToInt(ipAddr.GetAddressBytes()), httpPort);
		}

		private static int CamDefault(string[] args)
		{
			PropCamera prop = null;
			int ret = new SACamControl().GetDefaultCameraProperty(int.Parse(args[0]), string.Empty, string.Empty, ref prop);
			Console.WriteLine("model: {0}", prop.ModelNo);
			// Walks every property id from 0 up to PropertyIdCount and prints only those the model
			// supports.
			for (int nId = 0; nId < SADeviceProperty.PropertyIdCount; nId++)
			{
				if (prop.IsSupportProperty(nId))
				{
					Console.WriteLine("  {0} = {1}", nId, prop.GetValue(nId));
				}
			}
			return PrintResult(ret);
		}

		private static int CamInfoCommand(string[] args)
		{
			CamInfo info = null;
			// info stays null when nothing was read, which skips the model line, but the result
			// code is printed either way.
			int ret = new SACamControl().GetInfo(0, ParseCamera(args[0]), args[1], args[2], ref info);
			if (null != info)
			{
				Console.WriteLine("model: {0} MAC: {1} version: {2}", info.Model, info.MAC, info.Version);
			}
			return PrintResult(ret);
		}

		private static int CamHttp(string[] args)
		{
			int nRet = 0;
			string text = null;
			// GetHttpResponse delivers its result code through nRet rather than as a return value.
			// A null text prints an empty line.
			new SACamControl().GetHttpResponse(ParseCamera(args[0]), args[1], args[2], args[3], ref text, ref nRet);
			Console.WriteLine(text);
			return PrintResult(nRet);
		}

		private static int CamSerial(string[] args)
		{
			string serial = null;
			SACamControl control = new SACamControl();
			// With a fifth argument the overload taking args[4] as version is used; otherwise only
			// the model number is passed.
			int ret = args.Length > 4
				? control.GetSerialNo(int.Parse(args[3]), args[4], ParseCamera(args[0]), args[1], args[2], ref serial)
				: control.GetSerialNo(int.Parse(args[3]), ParseCamera(args[0]), args[1], args[2], ref serial);
			Console.WriteLine("serial: {0}", serial);
			return PrintResult(ret);
		}

		private static int CamSdStatus(string[] args)
		{
			int state = 0;
			int ret = new SACamControl().GetSdStatus(int.Parse(args[3]), ParseCamera(args[0]), args[1], args[2], ref state);
			Console.WriteLine("SD state: {0}", state);
			return PrintResult(ret);
		}

		private static int CamSnapshot(string[] args)
		{
			Bitmap image = null;
			SACamControl control = new SACamControl();
			// The capture size kind is always the enum value 1, whatever the arguments.
			SystemAdmin.eSaImageCaptureSizeKinds quality = (SystemAdmin.eSaImageCaptureSizeKinds)1;
			// args[4] is always the output file, so the optional channel comes after it at
			// args[5].
			int ret = args.Length > 5
				? control.GetSnapshotCameraImage(ParseCamera(args[0]), args[1], args[2], int.Parse(args[3]), int.Parse(args[5]), quality, ref image)
				: control.GetSnapshotCameraImage(ParseCamera(args[0]), args[1], args[2], int.Parse(args[3]), quality, ref image);
			if (null != image)
			{
				// The bitmap is written as JPEG whatever form the camera delivered it in. Its size
				// is then read back from the saved file.
				image.Save(args[4], ImageFormat.Jpeg);
				Console.WriteLine("image: {0}x{1} saved to {2} ({3} bytes)", image.Width, image.Height, args[4], new FileInfo(args[4]).Length);
			}
			return PrintResult(ret);
		}

		private static int CamNetwork(string[] args)
		{
			InfoIpAddr ipAddr = ParseCamera(args[0]);
			CamNetworkInfo info = new CamNetworkInfo();
			// CamNetworkInfo takes the int address and the HTTP port as separate values, not the
			// InfoIpAddr.
			int ret = info.DownloadNetworkInfo(ipAddr.IpAddr, ipAddr.HttpPortNo, args[1], args[2]);
			Console.WriteLine("FTP server: {0} line speed: {1}", info.CanAccessFtp ? "on" : "off", info.GetNetworkSpeed);
			// CamNetworkInfo answers with its own success code (DLLRET_TYPE_ORIGINAL, RET_PROCESS_SUCCEEDED).
			Console.WriteLine("result: class={0} detail={1}", DeviceCtrl.GetDllErrClass(ret), DeviceCtrl.GetDllErrDetail(ret));
			// Exits with 0 only when ret is exactly that code; any other value gives 1.
			return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLLRET_TYPE.DLLRET_TYPE_ORIGINAL, DeviceCtrl.RET.RET_PROCESS_SUCCEEDED) == ret ? 0 : 1;
		}

		/// <summary>
		/// Queues the cameras given as model, IP[:httpPort], user, password from args[1], starts the
		/// job and waits for each camera's callback; prints each camera's result.
		/// </summary>
		/// <returns>0 when every camera succeeded.</returns>
		private static int RunCameraQueue(string[] args, Func<SACamControl, int, InfoIpAddr, string, string, int> queue,
		                                  Func<SACamControl, CallbackCamDownUpload, int> start)
		{
			// The using ensures the control is disposed on every return path, early failures
			// included.
			using (SACamControl control = new SACamControl())
			{
				// Cameras are counted in whole groups of four after args[0]. For example, 9
				// arguments give (9 - 1) / 4 = 2 cameras, and any leftover arguments are ignored.
				int nCameras = (args.Length - 1) / 4;
				int nFailed = 0;
				int nDone = 0;
				for (int i = 0; i < nCameras; i++)
				{
					// Camera i's group occupies args[1 + 4i] through args[4 + 4i]. For i = 1 that
					// is args[5] to args[8].
					int ret = queue(control, int.Parse(args[1 + i * 4]), ParseCamera(args[2 + i * 4]), args[3 + i * 4], args[4 + i * 4]);
					if (!DeviceCtrl.IsSuccess(ret))
					{
						Console.Write("{0}: not queued, ", args[2 + i * 4]);
						PrintResult(ret);
						// A camera that cannot be queued ends the command before start is ever
						// called.
						return 1;
					}
				}
				using (ManualResetEvent allDone = new ManualResetEvent(false))
				{
					// The callback exists before start is called, so a camera that finishes during
					// start is still counted.
					CallbackCamDownUpload callback = delegate(int nRet, int nModelNo, InfoIpAddr infoIpAddr)
					{
						// The lock keeps each camera's printed line whole and its counter updates
						// consistent when callbacks overlap.
						lock (allDone)
						{
							Console.Write("{0}:{1} model {2}: ", ConvertIp.ToString(infoIpAddr.IpAddr), infoIpAddr.HttpPortNo, nModelNo);
							// PrintResult returns a nonzero exit code for a failure, so nFailed
							// stays 0 only when every camera succeeded.
							nFailed += PrintResult(nRet);
							// The event is set only by the callback that brings nDone up to
							// nCameras. With 0 cameras that never happens, so the wait runs out
							// the full timeout.
							if (++nDone == nCameras)
							{
								allDone.Set();
							}
						}
					};
					int startRet = start(control, callback);
					if (!DeviceCtrl.IsSuccess(startRet))
					{
						return PrintResult(startRet);
					}
					// A single wait of CameraJobTimeout (600000 ms) covers the whole job, not each
					// camera separately.
					if (!allDone.WaitOne(CameraJobTimeout))
					{
						Console.WriteLine("time-out: {0} of {1} cameras answered", nDone, nCameras);
						// A time-out exits with 1 even if every camera that did answer succeeded.
						return 1;
					}
				}
				// Reached only once every camera has answered.
				return 0 == nFailed ? 0 : 1;
			}
		}

		private static int CamDownload(string[] args)
		{
			// The full path is computed once and captured by the queue delegate. Every camera
			// therefore saves into this one folder, which is created before queuing.
			string folder = Path.GetFullPath(args[0]);
			Directory.CreateDirectory(folder);
			int ret = RunCameraQueue(args,
				delegate(SACamControl control, int model, InfoIpAddr ipAddr, string user, string pass) { return control.DownloadCameraProperty(model, ipAddr, user, pass, folder); },
				delegate(SACamControl control, CallbackCamDownUpload callback) { return control.StartDownloadCameraProperty(callback); });
			// Lists every file in the folder and its subfolders, including files that were already
			// there before this run.
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				Console.WriteLine("file: {0} ({1} bytes)", file, new FileInfo(file).Length);
			}
			// The exit code is the queue's result; listing the files does not change it.
			return ret;
		}

		private static int CamUpload(string[] args)
		{
			// The same settings file is sent to every queued camera.
			string file = Path.GetFullPath(args[0]);
			return RunCameraQueue(args,
				delegate(SACamControl control, int model, InfoIpAddr ipAddr, string user, string pass)
				{
					// The upload takes the int address and the HTTP port separately, plus the FTP
					// port fixed at CameraFtpPort.
					return control.UploadCameraProperty(model, ipAddr.IpAddr, ipAddr.HttpPortNo, CameraFtpPort, user, pass, file);
				},
				delegate(SACamControl control, CallbackCamDownUpload callback) { return control.StartUploadCameraProperty(callback); });
		}

		/// <summary>
		/// Sends a camera's JPEG quality with the model class, which keeps the CGIs
		/// common to an encoder's channels (NT304 16, GXE500 86: the JPEG settings), then sends
		/// those with UploadPropertiesCommon and prints each encoder's result.
		/// </summary>
		private static int CamCommon(string[] args)
		{
			InfoIpAddr ipAddr = ParseCamera(args[0]);
			int model = int.Parse(args[3]);
			DeviceCtrl.StGetInfo getInfo = null;
			// Reads getinfo with a 60 * 1000 = 60000 ms timeout. The firmware version it reports
			// selects the property set version below.
			int ret = DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, ipAddr.IpAddr, ipAddr.HttpPortNo, args[1], args[2], 60 * 1000, 0, 0, ref getInfo);
			if (!DeviceCtrl.IsSuccess(ret))
			{
				return PrintResult(ret);
			}
			SADeviceProperty prop = null;
			SADeviceProperty.CreateInstance((int)SystemAdmin.eSaDeviceKinds.CAMERA, model, SADeviceProperty.FindVersion.SECONDGENERATION, getInfo.ver, ref prop);
			// Stores the target address in the property set so the upload knows which camera to
			// reach.
			prop.SetValue((int)DeviceCtrl.iDevCtrl.CamIndex.IpData, ipAddr);
			// The address is no setting to send (its id is also the JPEG interval's upload flag).
			prop.UploadTargetFlag[(int)DeviceCtrl.iDevCtrl.CamIndex.IpData] = false;
			// args[4] is parsed as an int and stored as the JPEG quality value.
			prop.SetValue((int)DeviceCtrl.CamUploadType.CamProp_JpegQuality, int.Parse(args[4]));
			// Models other than the two named in the summary use the base CamCtrl. The using
			// disposes the instance after its upload.
			using (CamCtrl camCtrl = 86 == model ? new CamCtrlGXE500() : 16 == model ? new CamCtrlNT304() : new CamCtrl())
			{
				// The common CGIs are kept as the groups are built, before a later group's failure.
				Console.Write("properties: ");
				// This upload's result is printed but does not affect the exit code; only the
				// common CGI callbacks do.
				PrintResult(camCtrl.UploadProperty(prop, args[1], args[2]));
			}
			int nFailed = 0;
			int nDone = 0;
			// Takes only a callback and no address, and it is called after the upload above has
			// run.
			new SACamControl().UploadPropertiesCommon(delegate(int nRet, int nModelNo, InfoIpAddr infoIpAddr)
			{
				// args is used here only as a lock object for the callbacks.
				lock (args)
				{
					Console.Write("common CGIs {0}:{1} model {2}: ", ConvertIp.ToString(infoIpAddr.IpAddr), infoIpAddr.HttpPortNo, nModelNo);
					nFailed += PrintResult(nRet);
					nDone++;
				}
			});
			// nDone is read as soon as UploadPropertiesCommon returns, so callbacks arriving later
			// are not counted. Exit 0 needs at least one callback and no failures.
			return 0 < nDone && 0 == nFailed ? 0 : 1;
		}
	}
}
