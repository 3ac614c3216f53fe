using System;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Settings of one device, held as values by property id (one or more items per id), with a
	/// flag per id that marks it for upload. CreateInstance picks the property class of a model.
	/// </summary>
	public class SADeviceProperty
	{
		#region Types
		/// <summary>
		/// How CreateInstance picks the property class.
		/// </summary>
		public static class FindVersion
		{
			/// <summary>
			/// By the model number only (the model's first property class).
			/// </summary>
			public const int ModelProp = 0;

			/// <summary>
			/// By the model number and the firmware version (the newest class the version reaches).
			/// </summary>
			public const int SECONDGENERATION = 1;
		}

		/// <summary>
		/// MPEG compression of a stream (the values the cameras use: 0 H.264, 1 MPEG-4).
		/// </summary>
		public enum eMpegCompressionMode
		{
			/// <summary>H.264.</summary>
			enumH264 = 0,
			/// <summary>MPEG-4.</summary>
			enumMpeg4 = 1,
		}

		/// <summary>
		/// Property ids of the camera settings that the BB cameras send.
		/// </summary>
		public enum eCamera
		{
			/// <summary>Camera title (string).</summary>
			CameraTitle = 1,
			/// <summary>Date and time (DateTime).</summary>
			DateTime = 10,
			/// <summary>Time zone (int).</summary>
			TimeZone = 11,
			/// <summary>Date and time display (int).</summary>
			DateTimeDisplay = 12,
			/// <summary>NTP synchronisation (int).</summary>
			NtpServerSync = 14,
			/// <summary>Connection type (int).</summary>
			ConnectType = 21,
			/// <summary>Network bandwidth (int).</summary>
			NetworkBandwidth = 22,
			/// <summary>Machine mode of the notice (int).</summary>
			MachineMode = 39,
			/// <summary>HTTP notice server address (string).</summary>
			HttpAddress = 65,
			/// <summary>HTTP notice folder (string).</summary>
			HttpFolder = 66,
			/// <summary>NTP server address (string).</summary>
			NtpServerAddress = 67,
			/// <summary>Automatic VMD notice on/off (bool).</summary>
			AutomaticVmdNotice = 68,
		}
		#endregion

		#region Constants
		/// <summary>
		/// Number of property ids (the size of UploadTargetFlag).
		/// </summary>
		public const int PropertyIdCount = 1024;

		/// <summary>
		/// Error class of a property that cannot be created.
		/// </summary>
		private const int ERR_CLASS_PROPERTY = 5006;

		/// <summary>
		/// Error detail of an argument the property creation does not take.
		/// </summary>
		private const int ERR_DETAIL_ARGUMENT = 5003;
		#endregion

		#region Fields
		/// <summary>
		/// Values by property id; each id holds its items.
		/// </summary>
		protected Dictionary<int, object[]> m_Values = new Dictionary<int, object[]>();

		/// <summary>
		/// Upload flags by property id.
		/// </summary>
		private bool[] m_UploadTargetFlag = new bool[PropertyIdCount];
		#endregion

		#region Properties
		/// <summary>
		/// Model number of the device.
		/// </summary>
		public int ModelNo { get; set; }

		/// <summary>
		/// Kind of the device.
		/// </summary>
		public SystemAdmin.eSaDeviceKinds DeviceType { get; set; }

		/// <summary>
		/// True for each property id whose value is to be uploaded; SetValue sets it.
		/// </summary>
		public bool[] UploadTargetFlag
		{
			get { return m_UploadTargetFlag; }
		}
		#endregion

		#region Creation
		/// <summary>
		/// Creates the property object of a device: the property class of the model (and of the
		/// version, with FindVersion.SECONDGENERATION), with its defaults.
		/// </summary>
		/// <param name="deviceKind">Device kind (SystemAdmin.eSaDeviceKinds); only cameras have properties here.</param>
		/// <param name="modelNo">Model number.</param>
		/// <param name="findVersion">A FindVersion value.</param>
		/// <param name="version">Firmware version, e.g. "1.30"; may be null or empty.</param>
		/// <param name="deviceProperty">Receives the new property object.</param>
		/// <returns>DLL return code; (5000, 5000) on success.</returns>
		public static int CreateInstance(int deviceKind, int modelNo, int findVersion, string version, ref SADeviceProperty deviceProperty)
		{
			if ((int)SystemAdmin.eSaDeviceKinds.Camera != deviceKind)
			{
				return DeviceCtrl.MakeDllRetCode(ERR_CLASS_PROPERTY, ERR_DETAIL_ARGUMENT);
			}
			if (FindVersion.ModelProp != findVersion && FindVersion.SECONDGENERATION != findVersion)
			{
				return DeviceCtrl.MakeDllRetCode(ERR_CLASS_PROPERTY, ERR_DETAIL_ARGUMENT);
			}

			int nVersion = (FindVersion.SECONDGENERATION == findVersion) ? SaCamStdafx2.VersionNumber(version) : 0;
			PropCamera camera = PropCamera.CreateModelProperty(modelNo, nVersion);
			camera.DeviceType = SystemAdmin.eSaDeviceKinds.Camera;
			camera.ModelNo = modelNo;
			camera.Version = version;
			camera.DefaultInitial();
			deviceProperty = camera;
			return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
		}

		/// <summary>
		/// True when a DLL return code is the success code.
		/// </summary>
		public static bool IsSuccess(int nRetCode)
		{
			return DeviceCtrl.IsSuccess(nRetCode);
		}

		#endregion

		#region Values
		/// <summary>
		/// Declares a property id with its number of items, each set to the default value.
		/// </summary>
		protected void DefineProperty(int nId, int nCount, object defaultValue)
		{
			object[] items = new object[nCount];
			for (int i = 0; i < nCount; i++)
			{
				items[i] = defaultValue;
			}
			m_Values[nId] = items;
		}

		/// <summary>
		/// The first item of a property; null when the property is not defined.
		/// </summary>
		/// <param name="id">Property id (an int or an enum of property ids).</param>
		/// <exception cref="ArgumentException">The id is neither an int nor an enum.</exception>
		public virtual object GetValue(object id)
		{
			if (!(id is int) && !(id is Enum))
			{
				throw new ArgumentException("not a property id: " + id, "id");
			}
			return GetValue(Convert.ToInt32(id), 0);
		}

		/// <summary>
		/// One item of a property; null when the property or the item does not exist.
		/// </summary>
		/// <param name="nId">Property id.</param>
		/// <param name="nIndex">Item index (e.g. the VMD area, 0-based).</param>
		public object GetValue(int nId, int nIndex)
		{
			object[] items;
			if (!m_Values.TryGetValue(nId, out items) || nIndex < 0 || nIndex >= items.Length)
			{
				return null;
			}
			return items[nIndex];
		}

		/// <summary>
		/// Sets the first item of a property and marks the property for upload. A property not yet
		/// defined is defined with one item.
		/// </summary>
		public void SetValue(int nId, object value)
		{
			object[] items;
			if (!m_Values.TryGetValue(nId, out items))
			{
				items = new object[1];
				m_Values[nId] = items;
			}
			items[0] = value;
			m_UploadTargetFlag[nId] = true;
		}

		/// <summary>
		/// Number of items a property holds; 0 when it is not defined.
		/// </summary>
		public int GetMaximumPropertyItemCount(int nId)
		{
			object[] items;
			return m_Values.TryGetValue(nId, out items) ? items.Length : 0;
		}

		/// <summary>
		/// True when this property object defines the property.
		/// </summary>
		public bool IsSupportProperty(int nId)
		{
			return m_Values.ContainsKey(nId);
		}

		/// <summary>
		/// True when the property class of a model defines the property.
		/// </summary>
		/// <param name="modelNo">Model number.</param>
		/// <param name="nId">Property id.</param>
		public bool IsSupportProperty(int modelNo, int nId)
		{
			if (modelNo == ModelNo)
			{
				return IsSupportProperty(nId);
			}
			SADeviceProperty other = null;
			CreateInstance((int)SystemAdmin.eSaDeviceKinds.Camera, modelNo, FindVersion.ModelProp, null, ref other);
			return other.IsSupportProperty(nId);
		}
		#endregion
	}
}
