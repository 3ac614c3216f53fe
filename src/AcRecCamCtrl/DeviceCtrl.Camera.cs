using System.Collections.Generic;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// The device jobs that the camera control classes override: settings download and upload,
	/// and the BB cameras' initialisation steps. A device class that does not override one
	/// answers "not supported" (5007, 5017), as CamCtrl's own base steps do.
	/// </summary>
	public partial class DeviceCtrl
	{
		/// <summary>
		/// Builds the CGI texts of one CGI of an upload group from a property object.
		/// </summary>
		/// <returns>0 or 6 when built, 17 when the property has nothing to send, else an error.</returns>
		public delegate int CreateCGITextsDelegate(SADeviceProperty deviceProperty, ref List<CGIText> cgiTexts);

		/// <summary>
		/// HTTP session of the running job with the device.
		/// </summary>
		public ProtocolHttp HttpCtrl;

		/// <summary>
		/// The HTTP session of the running job (HttpCtrl), as the firmware and application uploads name it.
		/// </summary>
		protected ProtocolHttp LocalProtocolHttp
		{
			get { return HttpCtrl; }
			set { HttpCtrl = value; }
		}

		/// <summary>
		/// The HTTP session of the running job (HttpCtrl), as some model classes name it.
		/// </summary>
		protected ProtocolHttp m_HttpClient
		{
			get { return HttpCtrl; }
			set { HttpCtrl = value; }
		}

		/// <summary>
		/// The HTTP session of the running job (HttpCtrl), as some model classes name it.
		/// </summary>
		protected ProtocolHttp eq
		{
			get { return HttpCtrl; }
			set { HttpCtrl = value; }
		}

		/// <summary>
		/// Setdata text before a setting-tool send, by DEVICE_BAD_KINDS key.
		/// </summary>
		public static Dictionary<int, string> m_ItemSettingBefore = new Dictionary<int, string>();

		/// <summary>
		/// Setdata text after a setting-tool send, by DEVICE_BAD_KINDS key.
		/// </summary>
		public static Dictionary<int, string> m_ItemSettingAfter = new Dictionary<int, string>();

		/// <summary>
		/// Device address before a setting-tool send, by DEVICE_BAD_KINDS key.
		/// </summary>
		public static Dictionary<int, string> m_IPAddrSettingBefore = new Dictionary<int, string>();

		/// <summary>
		/// Device address after a setting-tool send, by DEVICE_BAD_KINDS key.
		/// </summary>
		public static Dictionary<int, string> m_IPAddrSettingAfter = new Dictionary<int, string>();

		/// <summary>
		/// Setdata file name (name_address_vversion) of a setting-tool send, by DEVICE_BAD_KINDS key.
		/// </summary>
		public static Dictionary<int, string> m_SetDataFileName = new Dictionary<int, string>();

		/// <summary>
		/// True when two models of a kind take the same firmware: the same model, or two cameras
		/// of the same UniphierS type.
		/// </summary>
		public static bool IsFriendFirmwareType(SystemAdmin.eSaDeviceKinds deviceKind, int nModelNo1, int nModelNo2)
		{
			if (nModelNo1 == nModelNo2)
			{
				return true;
			}
			int nType = DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)nModelNo1);
			return SystemAdmin.eSaDeviceKinds.CAMERA == deviceKind && 0 != nType
				&& nType == DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)nModelNo2);
		}

		/// <summary>
		/// Code of a job the device class does not support.
		/// </summary>
		protected static int NotSupportedRetCode
		{
			get { return MakeDllRetCode(5007, 5017); }
		}

		/// <summary>
		/// Sends a saved setup file to the device.
		/// </summary>
		public virtual int UploadProperty(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, ref StGetInfo getInfo)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends a property object to the device with the instance's administrator.
		/// </summary>
		public virtual int UploadProperty(SADeviceProperty deviceProperty)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends a property object to the device.
		/// </summary>
		public virtual int UploadProperty(SADeviceProperty deviceProperty, string strAdminUser, string strAdminPass)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends a configuration file to the device.
		/// </summary>
		public virtual int UploadPropertyConf(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, ref StGetInfo getInfo)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends a property object as the easy setting, with the instance's administrator.
		/// </summary>
		public virtual int UploadPropertyForEasySetting(SADeviceProperty deviceProperty)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends a property object as the easy setting.
		/// </summary>
		public virtual int UploadPropertyForEasySetting(SADeviceProperty deviceProperty, string strAdminUser, string strAdminPass)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends a language file to the device.
		/// </summary>
		public virtual int UploadPropertyLanguage(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, ref StGetInfo getInfo)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Sends the CGI list of a setting-tool camera entry.
		/// </summary>
		public virtual int UploadPropertySendCameraCGI(IPAddress ipAddr, int httpPortNo, int ftpPortNo, CameraBase camera, ref StGetInfo getInfo)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Saves the device's settings to a setup file under rootSavePath.
		/// </summary>
		public virtual int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string rootSavePath, ref string fileName, ref StGetInfo getInfo)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Reads the device's settings into a property object, with the instance's address and administrator.
		/// </summary>
		public virtual int DownloadProperty(ref SADeviceProperty deviceProperty)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Reads the device's settings into a property object.
		/// </summary>
		public virtual int DownloadProperty(IPAddress iPAddr, int httpPort, string userName, string password, ref SADeviceProperty deviceProperty)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Resets the device with the given MAC address to its factory settings.
		/// </summary>
		public virtual int InitialDeviceProperty(byte[] macAddress)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Waits until the device with the given MAC address reports its factory reset.
		/// </summary>
		public virtual int InitialDetectDevice(byte[] macAddress)
		{
			return NotSupportedRetCode;
		}

		/// <summary>
		/// Gives the device with the given MAC address the instance's IP address.
		/// </summary>
		public virtual int InitialIpSetDevice(byte[] macAddress)
		{
			return NotSupportedRetCode;
		}
	}
}
