using System;
using System.Collections.Generic;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Settings of a camera: the property values by id with their defaults, the parts the legacy
	/// engine moves through its transfer buffers, and the EEPROM record table of the model.
	/// </summary>
	public class PropCamera : SADeviceProperty
	{
		#region Property ids
		/// <summary>
		/// Device-value table ids of the BB cameras' top view image.
		/// </summary>
		public enum CameraProperties
		{
			/// <summary>JPEG resolution table.</summary>
			CAMERA_RESOLUTION = 12,
			/// <summary>JPEG quality table.</summary>
			CAMERA_QUALITY = 13,
		}

		/// <summary>
		/// Property ids of the top view single image.
		/// </summary>
		public enum CommonProperties
		{
			/// <summary>Top view resolution (int).</summary>
			COMMON_TOP_SINGLE = 15,
			/// <summary>Top view quality (int).</summary>
			COMMON_TOP_SINGLE_QUALITY = 16,
		}

		/// <summary>
		/// Property ids of the top view image as the HCS cameras name them.
		/// </summary>
		public static class PS_HCM3_DEVICEKINDS_ENUM
		{
			/// <summary>Top view resolution.</summary>
			public const int TopViewResolution = (int)CommonProperties.COMMON_TOP_SINGLE;
			/// <summary>Top view quality.</summary>
			public const int TopViewQuality = (int)CommonProperties.COMMON_TOP_SINGLE_QUALITY;
		}

		/// <summary>
		/// JPEG resolution values.
		/// </summary>
		public enum JpegResolution
		{
			/// <summary>640 pixels wide.</summary>
			Horizontal640 = 0,
			/// <summary>1280 pixels wide.</summary>
			Horizontal1280 = 1,
		}

		/// <summary>
		/// CGI kinds the property classes name.
		/// </summary>
		public enum eCgiKinds
		{
			/// <summary>VMD area CGI (CamCtrl.eCGIKinds.CamCgiVmdArea).</summary>
			CgiVmd = 12,
		}

		/// <summary>
		/// CGI kind of the VMD area CGI.
		/// </summary>
		public const int eCGIVMD = (int)eCgiKinds.CgiVmd;

		/// <summary>
		/// Property id of the VMD area states.
		/// </summary>
		public const int eCGIVMDSTATUS = PROP_VMD_STATE;

		/// <summary>
		/// Property id of the JPEG resolution (int).
		/// </summary>
		protected const int PROP_JPEG_RESOLUTION = 8;
		/// <summary>
		/// Property id of the JPEG capture mode (int).
		/// </summary>
		protected const int PROP_JPEG_CAPTURE_MODE = 9;
		/// <summary>
		/// Property id of the MPEG compression (int, an eMpegCompressionMode).
		/// </summary>
		protected const int PROP_MPEG_COMPRESSION = 5;
		/// <summary>
		/// Property id of the MPEG send mode (int).
		/// </summary>
		protected const int PROP_MPEG_SEND_MODE = 11;
		/// <summary>
		/// Property id of VMD on/off (bool).
		/// </summary>
		protected const int PROP_VMD_ENABLE = 64;
		/// <summary>
		/// Property id of the VMD states: item 0 the whole picture, item n area n (bool).
		/// </summary>
		protected const int PROP_VMD_STATE = 60;
		/// <summary>
		/// Property id of the VMD sensitivity (int).
		/// </summary>
		protected const int PROP_VMD_SENSITIVITY = 61;
		/// <summary>
		/// Property id of the VMD areas: item n-1 area n (AlarmVmdArea).
		/// </summary>
		protected const int PROP_VMD_AREA = 63;
		/// <summary>
		/// Property id of the administrator user name to upload with (string; empty: the control's own).
		/// </summary>
		protected const int PROP_ADMIN_USER_NAME = 2;
		/// <summary>
		/// Property id of the administrator password to upload with (string; empty: the control's own).
		/// </summary>
		protected const int PROP_ADMIN_PASSWORD = 3;
		/// <summary>
		/// Property id of the camera's IP address (InfoIpAddr).
		/// </summary>
		protected const int PROP_IP_ADDRESS = 6;
		/// <summary>
		/// Number of VMD areas.
		/// </summary>
		protected const int VMD_AREA_COUNT = 4;
		/// <summary>
		/// Number of alarm notice destinations.
		/// </summary>
		protected const int ALARM_NOTICE_COUNT = 8;

		/// <summary>
		/// Property ids of the camera settings (the SF132 names).
		/// </summary>
		public enum ePropCamera
		{
			/// <summary>JPEG capture mode.</summary>
			JpegImageCaptureMode = PROP_JPEG_CAPTURE_MODE,
			/// <summary>VMD on/off.</summary>
			MotionDetect = PROP_VMD_ENABLE,
			/// <summary>VMD areas.</summary>
			VMDArea = PROP_VMD_AREA,
			/// <summary>VMD sensitivity.</summary>
			VMDDetectSensitive = PROP_VMD_SENSITIVITY,
			/// <summary>VMD states.</summary>
			VMDState = PROP_VMD_STATE,
		}

		/// <summary>
		/// Property ids of the VMD settings (the NF302 names).
		/// </summary>
		public enum ePropItemKind
		{
			/// <summary>VMD on/off.</summary>
			VmdEnable = PROP_VMD_ENABLE,
			/// <summary>VMD states.</summary>
			VmdState = PROP_VMD_STATE,
			/// <summary>VMD sensitivity.</summary>
			VmdDetectSensitive = PROP_VMD_SENSITIVITY,
			/// <summary>VMD areas.</summary>
			VmdArea = PROP_VMD_AREA,
		}

		/// <summary>
		/// Property ids of the camera settings (the SW355 names).
		/// </summary>
		public enum ePropertyKinds
		{
			/// <summary>JPEG resolution.</summary>
			eKindJpegResol = PROP_JPEG_RESOLUTION,
			/// <summary>MPEG send mode.</summary>
			eKindMpegSendMode = PROP_MPEG_SEND_MODE,
			/// <summary>VMD on/off.</summary>
			eKindVmdSns = PROP_VMD_ENABLE,
			/// <summary>VMD states.</summary>
			eKindAlarm = PROP_VMD_STATE,
			/// <summary>VMD areas.</summary>
			eKindAreaSetVmdPosition = PROP_VMD_AREA,
			/// <summary>VMD sensitivity.</summary>
			eKindDetectSens = PROP_VMD_SENSITIVITY,
		}

		/// <summary>
		/// Property ids of the camera settings (the SF334 names).
		/// </summary>
		public static class eySADPPos
		{
			/// <summary>Image codec (0: H.264, 1: MPEG-4).</summary>
			public const int yspImageCodec = PROP_MPEG_COMPRESSION;
			/// <summary>JPEG capture mode.</summary>
			public const int yspImageCaptureMode = PROP_JPEG_CAPTURE_MODE;
			/// <summary>VMD on/off.</summary>
			public const int yspAlarmVmdSetting = PROP_VMD_ENABLE;
			/// <summary>VMD areas.</summary>
			public const int yspAlarmVmdAreaZone = PROP_VMD_AREA;
			/// <summary>VMD states.</summary>
			public const int yspAlarmVmdAreaState = PROP_VMD_STATE;
			/// <summary>VMD sensitivity.</summary>
			public const int yspAlarmVmdDetectSensitive = PROP_VMD_SENSITIVITY;
		}

		/// <summary>
		/// Property ids of the camera settings (the SP102 names).
		/// </summary>
		public static class PropFuncs
		{
			/// <summary>JPEG resolution (a JpegResolution).</summary>
			public const int PropIndexJpegResolution = PROP_JPEG_RESOLUTION;
			/// <summary>MPEG compression (an eMpegCompressionMode).</summary>
			public const int PropIndexMpegCompression = PROP_MPEG_COMPRESSION;
			/// <summary>VMD on/off.</summary>
			public const int PropIndexVmdActionArea = PROP_VMD_ENABLE;
			/// <summary>VMD states.</summary>
			public const int PropIndexVmdAction = PROP_VMD_STATE;
			/// <summary>VMD areas.</summary>
			public const int PropIndexVmdRect = PROP_VMD_AREA;
			/// <summary>VMD sensitivity.</summary>
			public const int PropIndexVmdSensitivity = PROP_VMD_SENSITIVITY;
		}

		/// <summary>
		/// User access levels.
		/// </summary>
		public enum eUserAccessLevel
		{
			/// <summary>Administrator.</summary>
			Administrator = 1,
		}
		#endregion

		#region Legacy engine parts
		/// <summary>
		/// Property ids each transfer-buffer part carries (part k: ids k*SETUP_PART_IDS to (k+1)*SETUP_PART_IDS-1).
		/// </summary>
		private const int SETUP_PART_IDS = 100;

		/// <summary>
		/// First property id of the NT304 channel values (one id per channel).
		/// </summary>
		private const int PROP_NT304_CHANNEL = 200;

		/// <summary>
		/// Number of NT304 channels.
		/// </summary>
		private const int NT304_CHANNEL_COUNT = 4;

		/// <summary>
		/// Camera type name, as the legacy engine's getinfo gives it.
		/// </summary>
		public string camType;

		/// <summary>
		/// Transfer-buffer parts 0 to 5: the property values by id range (SetAll fills them, GetAll reads them).
		/// </summary>
		public Dictionary<int, object[]> SetupInf0, SetupInf1, SetupInf2, SetupInf3, SetupInf4, SetupInf5;

		/// <summary>
		/// Settings file (csv) the legacy engine uploads as it is; null when none.
		/// </summary>
		public string csvFile;
		#endregion

		#region Construction
		/// <summary>
		/// An empty camera property (no model); CreateInstance gives one with its defaults.
		/// </summary>
		public PropCamera()
		{
		}

		/// <summary>
		/// A copy of a camera property: values, upload flags and legacy parts.
		/// </summary>
		public PropCamera(ref PropCamera source)
		{
			ModelNo = source.ModelNo;
			DeviceType = source.DeviceType;
			Version = source.Version;
			EnableVoice = source.EnableVoice;
			camType = source.camType;
			csvFile = source.csvFile;
			CopyValues(source.m_Values, m_Values);
			Array.Copy(source.UploadTargetFlag, UploadTargetFlag, UploadTargetFlag.Length);
			SetupInf0 = CopyPart(source.SetupInf0);
			SetupInf1 = CopyPart(source.SetupInf1);
			SetupInf2 = CopyPart(source.SetupInf2);
			SetupInf3 = CopyPart(source.SetupInf3);
			SetupInf4 = CopyPart(source.SetupInf4);
			SetupInf5 = CopyPart(source.SetupInf5);
		}

		/// <summary>
		/// The property class of a model (and of the version, when given).
		/// </summary>
		/// <param name="modelNo">Model number (the ModelNo of the model's control class).</param>
		/// <param name="nVersion">Firmware version as major * 100 + minor; 0 to take the model's first class.</param>
		internal static PropCamera CreateModelProperty(int modelNo, int nVersion)
		{
			switch (modelNo)
			{
				case 55: return new PropCameraSC384();
				case 56: return new PropCameraSC385();
				case 57: return new PropCameraSW395();
				case 86: return new PropCameraGXE500();
				case 88: return new PropCameraSF132();
				case 92: return new PropCameraSW396();
				case 94: return new PropCameraSW316L();
				case 98:
					if (nVersion >= PropCameraSP509v13.FirstVersion)
					{
						return new PropCameraSP509v13();
					}
					return new PropCameraSP509();
				case 106: return new PropCameraSW175();
				case 113: return new PropCameraVP104();
				case 116: return new PropCameraSW458();
				case 119: return new PropCameraSW598();
				case 121: return new PropCameraSW158();
				case 133: return new PropCameraSF135();
				case 134: return new PropCameraSW152();
				case 135: return new PropCameraSW155();
				case 136: return new PropCameraSP304();
				default:
					if (12 <= modelNo && modelNo <= 21)
					{
						// The NT304 / NT314 encoders and their channels.
						return new SaPropCameraNT304Latest();
					}
					return new PropCamera();
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Firmware version of the camera.
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// True when the camera has audio (the audio settings are sent).
		/// </summary>
		public bool EnableVoice { get; set; }

		/// <summary>
		/// IP address and ports of the camera (property 6).
		/// </summary>
		public InfoIpAddr IpAddrInfo
		{
			get { return (InfoIpAddr)GetValue(PROP_IP_ADDRESS); }
		}
		#endregion

		#region Defaults
		/// <summary>
		/// Defines every camera property with its default value and clears the upload flags.
		/// </summary>
		public virtual void DefaultInitial()
		{
			m_Values.Clear();
			Array.Clear(UploadTargetFlag, 0, UploadTargetFlag.Length);
			EnableVoice = true;

			DefineProperty((int)eCamera.CameraTitle, 1, string.Empty);
			DefineProperty(PROP_ADMIN_USER_NAME, 1, string.Empty);
			DefineProperty(PROP_ADMIN_PASSWORD, 1, string.Empty);
			DefineProperty(4, 1, false);							// SD memory on/off
			DefineProperty(PROP_MPEG_COMPRESSION, 1, (int)eMpegCompressionMode.enumH264);
			DefineProperty(PROP_IP_ADDRESS, 1, null);				// set from the device found
			DefineProperty(PROP_JPEG_RESOLUTION, 1, (int)JpegResolution.Horizontal640);
			DefineProperty(PROP_JPEG_CAPTURE_MODE, 1, 0);
			DefineProperty((int)eCamera.DateTime, 1, default(DateTime));	// the PC's clock when sent
			DefineProperty(PROP_MPEG_SEND_MODE, 1, 0);
			DefineProperty(12, 1, 0);
			DefineProperty(13, 1, string.Empty);					// host name
			DefineProperty(14, 1, 0);
			DefineProperty(15, 1, 0);
			DefineProperty(16, 1, 0);
			DefineProperty(17, 1, 0);
			DefineProperty(21, 1, 0);
			DefineProperty(22, 1, 0);
			DefineProperty(39, 1, 0);
			for (int nId = 41; nId <= 49; nId++)
			{
				DefineProperty(nId, 1, 0);
			}
			DefineProperty(50, 1, IPAddress.Any);					// MPEG multicast address
			DefineProperty(51, 1, 0);
			DefineProperty(52, 1, 0);
			for (int nId = 55; nId <= 58; nId++)
			{
				DefineProperty(nId, 1, 0);							// audio mode, bit rate, sensitivity, interval
			}
			DefineProperty(59, 1, false);							// VMD site alarm
			DefineProperty(PROP_VMD_STATE, VMD_AREA_COUNT + 1, false);
			DefineProperty(PROP_VMD_SENSITIVITY, 1, 0);
			DefineProperty(PROP_VMD_AREA, VMD_AREA_COUNT, null);	// areas are drawn by the user
			DefineProperty(PROP_VMD_ENABLE, 1, false);
			DefineProperty((int)eCamera.HttpAddress, 1, string.Empty);
			DefineProperty((int)eCamera.HttpFolder, 1, string.Empty);
			DefineProperty((int)eCamera.NtpServerAddress, 1, string.Empty);
			DefineProperty((int)eCamera.AutomaticVmdNotice, 1, false);
			DefineProperty(74, 1, null);							// user to register

			DefineProperty((int)eCameraProperty.AlarmNotice, 1, false);
			m_Values[(int)eCameraProperty.AlarmNoticeComputer] = new object[ALARM_NOTICE_COUNT];
			for (int i = 0; i < ALARM_NOTICE_COUNT; i++)
			{
				m_Values[(int)eCameraProperty.AlarmNoticeComputer][i] = new AlarmNoticeInformation();
			}
			for (int nId = (int)eCameraProperty.CmnMaxImageSize; nId <= (int)eCameraProperty.VCodec1; nId++)
			{
				DefineProperty(nId, 1, 0);
			}
			DefineProperty((int)eCameraProperty.Mpeg1DeliveryMultiAddress, 1, IPAddress.Any);
			DefineProperty((int)eCameraProperty.Mpeg2DeliveryMultiAddress, 1, IPAddress.Any);
		}
		#endregion

		#region EEPROM records
		/// <summary>
		/// Name of the model's EEPROM record table in ResProtocol.xml; null when the model has none.
		/// </summary>
		protected virtual string CamEvrTableName
		{
			get { return null; }
		}

		/// <summary>
		/// Address and size (hex texts, as cam_evr takes them) of one EEPROM record of the model,
		/// from ResProtocol.xml.
		/// </summary>
		/// <param name="nIndex">Record index (the caller's read count).</param>
		/// <param name="strAddress">Receives the address, e.g. "0213".</param>
		/// <param name="strSize">Receives the size, e.g. "0E".</param>
		/// <returns>False when the model has no such record.</returns>
		public bool CamEvrAddrSizeGet(int nIndex, ref string strAddress, ref string strSize)
		{
			return ResProtocol.GetCamEvrRecord(CamEvrTableName, nIndex, ref strAddress, ref strSize);
		}
		#endregion

		#region Legacy engine
		/// <summary>
		/// Fills the transfer-buffer parts from the property values (part k takes the ids of its range).
		/// </summary>
		public void SetAll()
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[6];
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = new Dictionary<int, object[]>();
			}
			foreach (KeyValuePair<int, object[]> item in m_Values)
			{
				int nPart = Math.Min(item.Key / SETUP_PART_IDS, parts.Length - 1);
				parts[nPart][item.Key] = (object[])item.Value.Clone();
			}
			SetupInf0 = parts[0];
			SetupInf1 = parts[1];
			SetupInf2 = parts[2];
			SetupInf3 = parts[3];
			SetupInf4 = parts[4];
			SetupInf5 = parts[5];
		}

		/// <summary>
		/// Takes the property values from the transfer-buffer parts of camera slot n.
		/// </summary>
		/// <param name="n">Camera slot.</param>
		public void GetAll(int n)
		{
			int nCount = 0;
			foreach (Dictionary<int, object[]> part in new Dictionary<int, object[]>[] { SetupInf0, SetupInf1, SetupInf2, SetupInf3, SetupInf4, SetupInf5 })
			{
				if (null == part)
				{
					continue;
				}
				foreach (KeyValuePair<int, object[]> item in part)
				{
					m_Values[item.Key] = (object[])item.Value.Clone();
					nCount++;
				}
			}
			SaCamStdafx2.ssFileWrite(n, "GetAll: " + nCount + " properties, model " + ModelNo);
		}

		/// <summary>
		/// Clears the channel values of an NT304 / NT314 encoder.
		/// </summary>
		public void Clr_NT304()
		{
			for (int ch = 0; ch < NT304_CHANNEL_COUNT; ch++)
			{
				m_Values.Remove(PROP_NT304_CHANNEL + ch);
			}
		}

		/// <summary>
		/// Stores the values of a channel camera as channel ch of this encoder.
		/// </summary>
		/// <param name="ch">Channel (0 to 3).</param>
		/// <param name="channel">Property of the channel camera.</param>
		public void Set_NT304(int ch, PropCamera channel)
		{
			Dictionary<int, object[]> values = new Dictionary<int, object[]>();
			foreach (KeyValuePair<int, object[]> item in channel.m_Values)
			{
				if (item.Key < PROP_NT304_CHANNEL || item.Key >= PROP_NT304_CHANNEL + NT304_CHANNEL_COUNT)
				{
					values[item.Key] = (object[])item.Value.Clone();
				}
			}
			m_Values[PROP_NT304_CHANNEL + ch] = new object[] { values };
		}

		/// <summary>
		/// Takes the values of channel ch of this encoder as this property's values.
		/// </summary>
		/// <param name="ch">Channel (0 to 3).</param>
		public void Get_NT304(int ch)
		{
			Dictionary<int, object[]> values = GetValue(PROP_NT304_CHANNEL + ch) as Dictionary<int, object[]>;
			if (null == values)
			{
				return;
			}
			foreach (KeyValuePair<int, object[]> item in values)
			{
				m_Values[item.Key] = (object[])item.Value.Clone();
			}
		}

		/// <summary>
		/// Copies property values, each item array on its own.
		/// </summary>
		private static void CopyValues(Dictionary<int, object[]> source, Dictionary<int, object[]> target)
		{
			foreach (KeyValuePair<int, object[]> item in source)
			{
				target[item.Key] = (object[])item.Value.Clone();
			}
		}

		/// <summary>
		/// A copy of a transfer-buffer part; null stays null.
		/// </summary>
		private static Dictionary<int, object[]> CopyPart(Dictionary<int, object[]> part)
		{
			if (null == part)
			{
				return null;
			}
			Dictionary<int, object[]> copy = new Dictionary<int, object[]>();
			CopyValues(part, copy);
			return copy;
		}
		#endregion
	}
}
