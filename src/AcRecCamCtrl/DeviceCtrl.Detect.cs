using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// Real-time detection of devices by their BOOTP requests (one receiver for the program,
	/// shared by the callbacks) and the BOOTP reply that gives a detected camera its address.
	/// A network card number is 0 for every card, n for the n-th card that is up.
	/// </summary>
	public partial class DeviceCtrl
	{
		#region Constants
		/// <summary>
		/// UDP port of a device's BOOTP client.
		/// </summary>
		private const int BOOTP_CLIENT_PORT = 68;
		#endregion

		#region Fields
		/// <summary>
		/// The receiver of the real-time detection (null before it starts).
		/// </summary>
		private static ProtocolBootP s_DetectReceiver;

		/// <summary>
		/// Guards s_DetectReceiver.
		/// </summary>
		private static readonly object s_DetectLock = new object();
		#endregion

		#region Real-time detection
		/// <summary>
		/// True while the real-time detection receives.
		/// </summary>
		public static bool IsRealtimeDeviceDetecting
		{
			get
			{
				lock (s_DetectLock)
				{
					return null != s_DetectReceiver && s_DetectReceiver.IsReceiving;
				}
			}
		}

		/// <summary>
		/// Starts the real-time detection on a network card (BOOTP server port 67) with a first
		/// callback; when it already runs, the callback is added to it.
		/// </summary>
		/// <param name="nicNo">Network card number (SharedInstance.UseNicNo).</param>
		/// <param name="deviceType">Kind of the devices to detect.</param>
		/// <param name="callback">Called with each device detected.</param>
		public static int StartDetectDevices(int nicNo, DetectDeviceType deviceType,
		                                     ProtocolBootP.DelegateCallbackRealtimeDetectDevice callback)
		{
			if (DetectDeviceType.Camera != deviceType)
			{
				return MakeDllRetCode(eErrClasses.ErrClsParam, eErrCodes.ErrCdNoSupport);
			}
			IPAddress localAddr = GetNicAddress(nicNo);
			if (null == localAddr)
			{
				return MakeDllRetCode(eErrClasses.ErrClsNetwork, eErrCodes.ErrCdTargetErr);
			}
			lock (s_DetectLock)
			{
				if (null == s_DetectReceiver || !s_DetectReceiver.IsReceiving)
				{
					ProtocolBootP receiver = new BootpCamera();
					int retCode = receiver.Start(localAddr, ProtocolBootP.BOOTP_SERVER_PORT);
					if (!IsSuccess(retCode))
					{
						return retCode;
					}
					s_DetectReceiver = receiver;
				}
				s_DetectReceiver.AddCallback(callback);
			}
			return MakeDllRetCode(RetCode.Ok, RetCode.Ok);
		}

		/// <summary>
		/// Adds a callback to the running real-time detection.
		/// </summary>
		public static void AddCallbackRealtimeDetectDevice(ProtocolBootP.DelegateCallbackRealtimeDetectDevice callback)
		{
			lock (s_DetectLock)
			{
				if (null != s_DetectReceiver)
				{
					s_DetectReceiver.AddCallback(callback);
				}
			}
		}

		/// <summary>
		/// Removes a callback from the real-time detection; the detection goes on receiving.
		/// </summary>
		public static void RemoveCallbackRealtimeDetectDevice(ProtocolBootP.DelegateCallbackRealtimeDetectDevice callback)
		{
			lock (s_DetectLock)
			{
				if (null != s_DetectReceiver)
				{
					s_DetectReceiver.RemoveCallback(callback);
				}
			}
		}

		/// <summary>
		/// Gives a detected camera its address over BOOTP: a reply with IpAddr and EnableDhcp,
		/// sent from the network card to the camera's BOOTP client port, at the address its
		/// request came with, or broadcast when it had none.
		/// </summary>
		/// <param name="nicNo">Network card number (SharedInstance.UseNicNo).</param>
		/// <param name="deviceType">Kind of the device.</param>
		/// <param name="detectedDeviceInfo">The camera as detected, with the address to give it.</param>
		public static int UploadIPAddress2(int nicNo, DetectDeviceType deviceType, DetectedDeviceInfoCamera detectedDeviceInfo)
		{
			if (DetectDeviceType.Camera != deviceType || null == detectedDeviceInfo)
			{
				return MakeDllRetCode(eErrClasses.ErrClsParam, eErrCodes.ErrCdNoSupport);
			}
			IPAddress localAddr = GetNicAddress(nicNo);
			if (null == localAddr)
			{
				return MakeDllRetCode(eErrClasses.ErrClsNetwork, eErrCodes.ErrCdTargetErr);
			}
			IPAddress clientAddr = detectedDeviceInfo.ClientIpAddr;
			IPEndPoint remote = new IPEndPoint(
				(null == clientAddr || IPAddress.Any.Equals(clientAddr)) ? IPAddress.Broadcast : clientAddr, BOOTP_CLIENT_PORT);
			byte[] packet = detectedDeviceInfo.CreateIpSetPacket();
			try
			{
				using (UdpClient udp = new UdpClient(new IPEndPoint(localAddr, 0)))
				{
					udp.EnableBroadcast = true;
					udp.Send(packet, packet.Length, remote);
				}
			}
			catch (SocketException ex)
			{
				SharedInstance.AppLog.Write(ex.ToString());
				return MakeDllRetCode(ProtocolCommon.ErrClassBootP, (int)ProtocolCommon.ErrCauses.SendReceiveFailure);
			}
			return MakeDllRetCode(RetCode.Ok, RetCode.Ok);
		}

		/// <summary>
		/// Local address of a network card: any address for 0, else the first IPv4 address of
		/// the n-th card that is up; null when there is no such card.
		/// </summary>
		private static IPAddress GetNicAddress(int nicNo)
		{
			if (0 == nicNo)
			{
				return IPAddress.Any;
			}
			int count = 0;
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (OperationalStatus.Up != nic.OperationalStatus)
				{
					continue;
				}
				foreach (UnicastIPAddressInformation addr in nic.GetIPProperties().UnicastAddresses)
				{
					if (AddressFamily.InterNetwork == addr.Address.AddressFamily)
					{
						if (++count == nicNo)
						{
							return addr.Address;
						}
						break;
					}
				}
			}
			return null;
		}
		#endregion
	}
}
