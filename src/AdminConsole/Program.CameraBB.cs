using System;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.CameraControl;

namespace Lorvolin.Bus.AdminConsole
{
	/// <summary>
	/// The command of the BB cameras' job (the CamCtrlHCMCommon family): administrator and
	/// network mode of a camera.
	/// </summary>
	public static partial class Program
	{
		/// <summary>
		/// Netmask sent with the network mode: the family's fixed one (CamCtrlHCMCommon.cs:1189).
		/// </summary>
		private const string BB_NETMASK = "255.255.255.0";

		/// <summary>
		/// Registers cam-bb-admin.
		/// </summary>
		private static void RegisterCameraBBCommands()
		{
			Add("cam-bb-admin", "<IP[:httpPort]> <user> <password> <modelNo>", CamBBAdmin);
		}

		/// <summary>
		/// cam-bb-admin: checks whether the BB camera of the model number needs its administrator
		/// registered, registers the user and password when it does, sets the network mode (the
		/// camera's own address, fixed) and checks again that the administrator is there.
		/// </summary>
		private static int CamBBAdmin(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			CamCtrlHCMCommon camera = CamCtrlFactory.Create(int.Parse(args[3]), null) as CamCtrlHCMCommon;
			if (null == camera)
			{
				Console.Error.WriteLine("model {0} is not a BB camera", args[3]);
				return 1;
			}
			Console.WriteLine("model class: {0} (ModelNo {1})", camera.GetType().Name, camera.ModelNo);
			bool needRegist = false;
			int nRet = camera.CheckNeedRegistAdminUser(ipAddr, httpPort, args[1], args[2], ref needRegist);
			Console.WriteLine("administrator to register: {0}", needRegist ? "yes" : "no");
			if (DeviceCtrl.IsSuccess(nRet) && needRegist)
			{
				nRet = camera.RegistAdminUserPass(ipAddr, httpPort, args[1], args[2]);
				Console.WriteLine("register {0}: {1}", args[1], DeviceCtrl.IsSuccess(nRet) ? "done" : "failed");
			}
			if (DeviceCtrl.IsSuccess(nRet))
			{
				// The family sends its own fixed gateway, whatever is passed.
				nRet = camera.RegistNetworkMode(ipAddr, httpPort, IPAddress.Parse(BB_NETMASK), IPAddress.Any, args[1], args[2]);
				Console.WriteLine("network mode (fixed {0}/{1}): {2}", ipAddr, BB_NETMASK, DeviceCtrl.IsSuccess(nRet) ? "set" : "failed");
			}
			if (DeviceCtrl.IsSuccess(nRet))
			{
				nRet = camera.CheckNeedRegistAdminUser(ipAddr, httpPort, args[1], args[2], ref needRegist);
				Console.WriteLine("administrator registered: {0}", needRegist ? "no" : "yes");
				if (needRegist)
				{
					nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, DeviceCtrl.eErrCodes.ErrCdTargetErr);
				}
			}
			return PrintResult(nRet);
		}
	}
}
