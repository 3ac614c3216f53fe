using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.CameraControl;

namespace Lorvolin.Bus.AdminConsole
{
	/// <summary>
	/// The commands of the camera model classes' jobs: each creates the model class of the model
	/// number and firmware version (CamCtrlFactory) and runs one job on it.
	/// </summary>
	public static partial class Program
	{
		/// <summary>
		/// The arguments every camera-model command starts with.
		/// </summary>
		private const string CAMERA_MODEL_ARGS = "<IP[:httpPort]> <user> <password> <modelNo> <version>";

		/// <summary>
		/// Registers cam-save, cam-restore, cam-title, cam-send, cam-language, cam-alarm, cam-evr,
		/// cam-firmware, cam-app and cam-log.
		/// </summary>
		private static void RegisterCameraModelCommands()
		{
			Add("cam-save", CAMERA_MODEL_ARGS + " <folder> [ftpPort]", CamSave);
			Add("cam-restore", CAMERA_MODEL_ARGS + " <file.pcs|folder> [ftpPort]", CamRestore);
			Add("cam-title", CAMERA_MODEL_ARGS, CamTitle);
			Add("cam-send", CAMERA_MODEL_ARGS + " [easy] <propertyId=value>...", CamSend);
			Add("cam-language", CAMERA_MODEL_ARGS + " [language.dat] [ftpPort]", CamLanguage);
			Add("cam-alarm", CAMERA_MODEL_ARGS, CamAlarm);
			Add("cam-evr", CAMERA_MODEL_ARGS + " [address] [size] [data]", CamEvr);
			Add("cam-firmware", CAMERA_MODEL_ARGS + " <firmwareFile> [binFile]", CamFirmware);
			Add("cam-app", CAMERA_MODEL_ARGS + " <applicationFile> [s2] [restart]", CamApp);
			Add("cam-log", CAMERA_MODEL_ARGS + " <folder> [ftpPort] [telnetPort]", CamLog);
		}

		/// <summary>
		/// The model class of args[3] (model number) and args[4] (version), set to the device of
		/// args[0..2]; null (and a message) when the model has no class.
		/// </summary>
		private static CamCtrl CreateCameraModel(string[] args, out IPAddress ipAddr)
		{
			int httpPort;
			ipAddr = ParseDevice(args[0], out httpPort);
			CamCtrl camera = CamCtrlFactory.Create(int.Parse(args[3]), args[4]);
			if (null == camera)
			{
				Console.Error.WriteLine("no camera model class for model {0} version {1}", args[3], args[4]);
				return null;
			}
			camera.IPv4Addr = ConvertIp.ToInt(ipAddr.GetAddressBytes());
			camera.HttpPortNo = httpPort;
			camera.AdminUserName = args[1];
			camera.AdminPassword = args[2];
			camera.Version = args[4];
			camera.HttpCtrl = new ProtocolHttp(ipAddr, httpPort, args[1], args[2]);
			Console.WriteLine("model class: {0} (ModelNo {1})", camera.GetType().Name, camera.ModelNo);
			return camera;
		}

		/// <summary>
		/// Optional port argument at index nIndex, else nDefault.
		/// </summary>
		private static int OptionalPort(string[] args, int nIndex, int nDefault)
		{
			int nPort;
			return (nIndex < args.Length && int.TryParse(args[nIndex], out nPort)) ? nPort : nDefault;
		}

		/// <summary>
		/// Reads the camera's model name and version (getinfo); prints a failure.
		/// </summary>
		private static int GetCameraInfo(CamCtrl camera, IPAddress ipAddr, ref DeviceCtrl.StGetInfo getInfo)
		{
			int nRet = DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, ipAddr, camera.HttpPortNo,
				camera.AdminUserName, camera.AdminPassword, ref getInfo);
			if (!DeviceCtrl.IsSuccess(nRet))
			{
				Console.WriteLine("getinfo failed");
			}
			return nRet;
		}

		/// <summary>
		/// Prints the files of a folder (and its subfolders) with their sizes.
		/// </summary>
		private static void PrintFiles(string folder)
		{
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				Console.WriteLine("file: {0} ({1} bytes)", file, new FileInfo(file).Length);
			}
		}

		/// <summary>
		/// cam-save: the camera's settings saved to a setup file (DownloadProperty).
		/// </summary>
		private static int CamSave(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo();
			int nRet = GetCameraInfo(camera, ipAddr, ref getInfo);
			if (DeviceCtrl.IsSuccess(nRet))
			{
				Directory.CreateDirectory(args[5]);
				string fileName = null;
				nRet = camera.DownloadProperty(ipAddr, camera.HttpPortNo, OptionalPort(args, 6, 21), camera.AdminUserName,
					camera.AdminPassword, args[5], ref fileName, ref getInfo);
				PrintFiles(args[5]);
			}
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-restore: a saved setup file sent back to the camera.
		/// </summary>
		private static int CamRestore(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			camera.FtpPortNo = (ushort)OptionalPort(args, 6, 21);
			int nRet = camera.UploadSetupFile(ipAddr, camera.HttpPortNo, camera.AdminUserName, camera.AdminPassword, args[5]);
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-title: the camera title read into a property object.
		/// </summary>
		private static int CamTitle(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			SADeviceProperty property = null;
			int nRet = camera.DownloadProperty(ref property);
			if (DeviceCtrl.IsSuccess(nRet))
			{
				Console.WriteLine("title: {0}", property.GetValue(1, 0));
			}
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-send: the camera's property object, with the given values, sent as CGI groups
		/// (UploadProperty, or UploadPropertyForEasySetting with "easy").
		/// </summary>
		private static int CamSend(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			SADeviceProperty property = null;
			int nRet = camera.DownloadProperty(ref property);
			if (DeviceCtrl.IsSuccess(nRet))
			{
				// Only the given values are sent; the address (property 6) carries the HTTP port.
				property.SetValue(6, new InfoIpAddr(camera.IPv4Addr, camera.HttpPortNo));
				Array.Clear(property.UploadTargetFlag, 0, property.UploadTargetFlag.Length);
			}
			bool bEasy = false;
			for (int i = 5; i < args.Length && DeviceCtrl.IsSuccess(nRet); i++)
			{
				if ("easy" == args[i])
				{
					bEasy = true;
					continue;
				}
				int nEqual = args[i].IndexOf('=');
				int nId = int.Parse(args[i].Substring(0, nEqual));
				string value = args[i].Substring(nEqual + 1);
				object current = property.GetValue(nId, 0);
				property.SetValue(nId, null == current ? value : Convert.ChangeType(value, current.GetType(), CultureInfo.InvariantCulture));
				Console.WriteLine("property {0} = {1}", nId, value);
			}
			if (DeviceCtrl.IsSuccess(nRet))
			{
				nRet = bEasy ? camera.UploadPropertyForEasySetting(property) : camera.UploadProperty(property);
			}
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-language: the camera's language (GetLanguageInfo), after a language file was sent
		/// when one is given (UploadPropertyLanguage).
		/// </summary>
		private static int CamLanguage(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			int nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			if (5 < args.Length)
			{
				DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo();
				nRet = GetCameraInfo(camera, ipAddr, ref getInfo);
				if (DeviceCtrl.IsSuccess(nRet))
				{
					nRet = camera.UploadPropertyLanguage(ipAddr, camera.HttpPortNo, OptionalPort(args, 6, 21), camera.AdminUserName,
						camera.AdminPassword, args[5], ref getInfo);
				}
			}
			string language = null;
			if (DeviceCtrl.IsSuccess(nRet) && !camera.GetLanguageInfo(ref language))
			{
				nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
			}
			Console.WriteLine("language: {0}", language);
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-alarm: the alarm text the camera registered (GetRegistAlarmInfo).
		/// </summary>
		private static int CamAlarm(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			string alarm = null;
			bool bRead = camera.GetRegistAlarmInfo(ref alarm);
			Console.WriteLine("alarm: {0}", alarm);
			return PrintResult(bRead ? DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO) : DeviceCtrl.MakeDllRetCode(5007, 5002));
		}

		/// <summary>
		/// cam-evr: an EEPROM record written (UploadCamEvr) when given, then the model's first
		/// record read (GetCamEvr).
		/// </summary>
		private static int CamEvr(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			int nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			if (7 < args.Length)
			{
				int nCount = 1;
				string[] addresses = { args[5] };
				string[] sizes = { args[6] };
				string[] data = { args[7] };
				nRet = camera.UploadCamEvr(ipAddr, ref nCount, ref addresses, ref sizes, ref data);
				if (DeviceCtrl.IsSuccess(nRet))
				{
					Console.WriteLine("written: add={0} size={1} data={2}", args[5], args[6], args[7]);
				}
			}
			if (DeviceCtrl.IsSuccess(nRet))
			{
				byte[] numData = null;
				byte[] addData = null;
				byte[] sizeData = null;
				byte[] resData = null;
				nRet = camera.ReadCamEvr(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
				if (DeviceCtrl.IsSuccess(nRet))
				{
					Console.WriteLine("read: add={0} size={1} data={2}", BitConverter.ToString(addData ?? new byte[0]),
						BitConverter.ToString(sizeData ?? new byte[0]), Encoding.ASCII.GetString(resData ?? new byte[0]));
				}
			}
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-firmware: firmware sent through the DeviceCtrl-level UpdateFirmware (the model class
		/// of the model and the current version), then the version read.
		/// </summary>
		private static int CamFirmware(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo();
			getInfo.ver = args[4];
			int nRet;
			using (SACamControl control = new SACamControl())
			{
				nRet = control.UpdateFirmware(int.Parse(args[3]), ipAddr, httpPort, args[1], args[2], args[5],
					6 < args.Length ? args[6] : string.Empty, ref getInfo);
			}
			DeviceCtrl.StGetInfo newInfo = new DeviceCtrl.StGetInfo();
			if (DeviceCtrl.IsSuccess(DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, ipAddr, httpPort, args[1], args[2], ref newInfo)))
			{
				Console.WriteLine("version: {0} -> {1}", args[4], newInfo.ver);
			}
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-app: an extension application installed (UpdateKmsApplication, or
		/// UpdateKmsApplicationS2 with "s2"), then the camera restarted with "restart".
		/// </summary>
		private static int CamApp(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			bool bS2 = 0 <= Array.IndexOf(args, "s2", 6);
			int nRet = bS2
				? camera.UpdateKmsApplicationS2(ipAddr, camera.HttpPortNo, camera.AdminUserName, camera.AdminPassword, args[5])
				: camera.UpdateKmsApplication(ipAddr, camera.HttpPortNo, camera.AdminUserName, camera.AdminPassword, args[5]);
			// UpdateKmsApplicationS2 reports its success as (28000, 28000).
			if (bS2 && DeviceCtrl.MakeDllRetCode(28000, 28000) == nRet)
			{
				Console.WriteLine("installed: {0} (class=28000 detail=28000)", Path.GetFileName(args[5]));
				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			}
			if (DeviceCtrl.IsSuccess(nRet) && 0 <= Array.IndexOf(args, "restart", 6))
			{
				nRet = camera.KmsCameraRestart(ipAddr, camera.HttpPortNo, camera.AdminUserName, camera.AdminPassword);
			}
			return PrintResult(nRet);
		}

		/// <summary>
		/// cam-log: the camera's logs saved (DownloadLog over the model's CreateLogInformation).
		/// </summary>
		private static int CamLog(string[] args)
		{
			IPAddress ipAddr;
			CamCtrl camera = CreateCameraModel(args, out ipAddr);
			if (null == camera)
			{
				return 1;
			}
			DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo();
			int nRet = GetCameraInfo(camera, ipAddr, ref getInfo);
			if (DeviceCtrl.IsSuccess(nRet))
			{
				Directory.CreateDirectory(args[5]);
				nRet = camera.DownloadLog(ipAddr, camera.HttpPortNo, OptionalPort(args, 6, 21), OptionalPort(args, 7, 23),
					camera.AdminUserName, camera.AdminPassword, args[5], ref getInfo);
				PrintFiles(args[5]);
			}
			return PrintResult(nRet);
		}
	}
}
