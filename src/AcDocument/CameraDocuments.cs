using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// A VMD (motion detection) area: its top-left and bottom-right corners in the picture.
	/// </summary>
	public class AlarmVmdArea
	{
		/// <summary>
		/// Top-left corner.
		/// </summary>
		public Point PosTopLeft { get; set; }

		/// <summary>
		/// Bottom-right corner.
		/// </summary>
		public Point PosBottomRight { get; set; }
	}

	/// <summary>
	/// One destination of the alarm notice.
	/// </summary>
	public class AlarmNoticeInformation
	{
		/// <summary>
		/// True to notify the destination of alarms.
		/// </summary>
		public bool EnableAlarm { get; set; }

		/// <summary>
		/// True to notify the destination of the camera's self-diagnosis.
		/// </summary>
		public bool EnableDiagnosis { get; set; }

		/// <summary>
		/// IPv4 address of the destination (lowest byte the first octet).
		/// </summary>
		public int IPAddress { get; set; }
	}

	/// <summary>
	/// What a camera's getinfo page tells: MAC address, model name and firmware version.
	/// </summary>
	public class CamInfo
	{
		/// <summary>
		/// MAC address text.
		/// </summary>
		public string MAC { get; set; }

		/// <summary>
		/// Model name.
		/// </summary>
		public string Model { get; set; }

		/// <summary>
		/// Firmware version.
		/// </summary>
		public string Version { get; set; }
	}

	/// <summary>
	/// A user to register on a camera.
	/// </summary>
	public class RegistUserInformation
	{
		/// <summary>
		/// User name.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Password.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Access level (a PropCamera.eUserAccessLevel).
		/// </summary>
		public int AccessLevel { get; set; }
	}

	/// <summary>
	/// Property ids of the HCM7xx cameras' settings.
	/// </summary>
	public enum eCameraProperty
	{
		/// <summary>Alarm notice on/off (bool).</summary>
		AlarmNotice = 100,
		/// <summary>Alarm notice destinations (AlarmNoticeInformation per destination).</summary>
		AlarmNoticeComputer = 101,
		/// <summary>Maximum image size (int).</summary>
		CmnMaxImageSize = 102,
		/// <summary>JPEG quality (int).</summary>
		JpgImageQuality = 103,
		/// <summary>JPEG size (int).</summary>
		JpgImageSize = 104,
		/// <summary>Stream 1 bandwidth (int).</summary>
		Mpeg1Bandwidth = 105,
		/// <summary>Stream 1 multicast address (IPAddress).</summary>
		Mpeg1DeliveryMultiAddress = 106,
		/// <summary>Stream 1 multicast port (int).</summary>
		Mpeg1DeliveryMultiPort = 107,
		/// <summary>Stream 1 frame rate (int).</summary>
		Mpeg1FrameRate = 108,
		/// <summary>Stream 1 resolution (int).</summary>
		Mpeg1Resolution = 109,
		/// <summary>Stream 2 bandwidth (int).</summary>
		Mpeg2Bandwidth = 110,
		/// <summary>Stream 2 multicast address (IPAddress).</summary>
		Mpeg2DeliveryMultiAddress = 111,
		/// <summary>Stream 2 multicast port (int).</summary>
		Mpeg2DeliveryMultiPort = 112,
		/// <summary>Stream 2 frame rate (int).</summary>
		Mpeg2FrameRate = 113,
		/// <summary>Stream 2 resolution (int).</summary>
		Mpeg2Resolution = 114,
		/// <summary>RTSP port (int).</summary>
		RtspPortNo = 115,
		/// <summary>Stream 1 on/off (int).</summary>
		Stream1 = 116,
		/// <summary>Stream 2 on/off (int).</summary>
		Stream2 = 117,
		/// <summary>Video codec of stream 1 (int).</summary>
		VCodec1 = 118,
	}

	/// <summary>
	/// Property ids of the HCM51x snapshot settings (the top view image properties).
	/// </summary>
	public enum EIdxCamera
	{
		/// <summary>Snapshot resolution.</summary>
		eIdxCapResolution = PropCamera.CommonProperties.COMMON_TOP_SINGLE,
		/// <summary>Snapshot quality.</summary>
		eIdxTopSingleQuality = PropCamera.CommonProperties.COMMON_TOP_SINGLE_QUALITY,
	}

	/// <summary>
	/// A text buffer of the legacy engine, released by Dispose.
	/// </summary>
	public sealed class StrData : IDisposable
	{
		/// <summary>
		/// The buffer.
		/// </summary>
		private StringBuilder m_Text = new StringBuilder();

		/// <summary>
		/// Releases the buffer.
		/// </summary>
		public void Dispose()
		{
			m_Text = null;
		}
	}

	/// <summary>
	/// SNMP settings of an NP1000 camera, first layout (0x194 bytes, SJIS texts).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public unsafe struct SETUP_IP_VER1
	{
		/// <summary>IP settings.</summary>
		public fixed byte ipSetting[0x10];
		/// <summary>System contact (SJIS, NUL-terminated).</summary>
		public fixed sbyte syscontact[0x100];
		/// <summary>Community (SJIS, NUL-terminated).</summary>
		public fixed sbyte community[0x21];
		/// <summary>System name (SJIS, NUL-terminated).</summary>
		public fixed sbyte sysname[0x21];
		/// <summary>System location (SJIS, NUL-terminated).</summary>
		public fixed sbyte syslocation[0x41];
		/// <summary>Padding.</summary>
		public byte reserve;
	}

	/// <summary>
	/// SNMP settings of an NP1000 camera from version 1.20, second layout (0x184 bytes, UTF-8 location).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public unsafe struct SETUP_IP_VER2
	{
		/// <summary>System location (UTF-8, NUL-terminated).</summary>
		public fixed sbyte syslocation[0x181];
		/// <summary>Padding.</summary>
		public fixed byte reserve[3];
	}
}
