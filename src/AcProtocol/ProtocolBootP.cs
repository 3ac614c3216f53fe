using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Real-time detection of devices by their BOOTP requests (UDP): each request received is
    /// read into a BootpInfoDevice and handed to the registered callbacks.
    /// </summary>
    public class ProtocolBootP : ProtocolCommon, IDisposable
    {
        #region 定数

        /// <summary>
        /// Called for each device detected: its kind and what was read (a BootpInfoDevice).
        /// </summary>
        public delegate void DelegateCallbackRealtimeDetectDevice(SystemAdmin.eSaDeviceKinds deviceType, object detectedDeviceInfo);

        /// <summary>
        /// UDP port of a BOOTP server.
        /// </summary>
        public const int BOOTP_SERVER_PORT = 67;

        #endregion

        #region メンバー変数

        /// <summary>
        /// Kind of the devices this receiver detects.
        /// </summary>
        private readonly SystemAdmin.eSaDeviceKinds m_DeviceType;

        /// <summary>
        /// The callbacks.
        /// </summary>
        private readonly List<DelegateCallbackRealtimeDetectDevice> m_Callbacks = new List<DelegateCallbackRealtimeDetectDevice>();

        /// <summary>
        /// The socket while receiving.
        /// </summary>
        private UdpClient m_Udp;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// A receiver of the devices of a kind.
        /// </summary>
        public ProtocolBootP(SystemAdmin.eSaDeviceKinds deviceType)
        {
            m_DeviceType = deviceType;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// True while receiving.
        /// </summary>
        public bool IsReceiving
        {
            get { return null != m_Udp; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Adds a callback.
        /// </summary>
        public void AddCallback(DelegateCallbackRealtimeDetectDevice callback)
        {
            lock (m_Callbacks)
            {
                m_Callbacks.Add(callback);
            }
        }

        /// <summary>
        /// Removes a callback.
        /// </summary>
        public void RemoveCallback(DelegateCallbackRealtimeDetectDevice callback)
        {
            lock (m_Callbacks)
            {
                m_Callbacks.Remove(callback);
            }
        }

        /// <summary>
        /// Starts receiving on the local address and port (BOOTP_SERVER_PORT for devices).
        /// </summary>
        public int Start(IPAddress localAddr, int portNo)
        {
            Stop();
            try
            {
                m_Udp = new UdpClient(new IPEndPoint(localAddr, portNo));
            }
            catch (SocketException ex)
            {
                m_Udp = null;
                return DeviceCtrl.MakeDllRetCode(ErrClassBootP, (int)CauseOf(ex));
            }
            UdpClient udp = m_Udp;
            Thread thread = new Thread(() => Receive(udp));
            thread.IsBackground = true;
            thread.Name = "ProtocolBootP";
            thread.Start();
            return Success();
        }

        /// <summary>
        /// Stops receiving.
        /// </summary>
        public void Stop()
        {
            if (null != m_Udp)
            {
                m_Udp.Close();
                m_Udp = null;
            }
        }

        /// <summary>
        /// Stops receiving.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Reads a received packet; null when it is not a BOOTP request.
        /// </summary>
        protected virtual BootpInfoDevice ReadPacket(byte[] packet)
        {
            return BootpInfoDevice.FromPacket(packet);
        }

        /// <summary>
        /// Receives until the socket is closed; each valid request goes to the callbacks.
        /// </summary>
        private void Receive(UdpClient udp)
        {
            while (true)
            {
                byte[] packet;
                try
                {
                    IPEndPoint from = null;
                    packet = udp.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                BootpInfoDevice info = ReadPacket(packet);
                if (null == info)
                {
                    continue;
                }
                DelegateCallbackRealtimeDetectDevice[] callbacks;
                lock (m_Callbacks)
                {
                    callbacks = m_Callbacks.ToArray();
                }
                foreach (DelegateCallbackRealtimeDetectDevice callback in callbacks)
                {
                    callback(m_DeviceType, info);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Receiver of the cameras' BOOTP requests.
    /// </summary>
    public class BootpCamera : ProtocolBootP
    {
        /// <summary>
        /// A receiver of cameras.
        /// </summary>
        public BootpCamera() : base(SystemAdmin.eSaDeviceKinds.CAMERA)
        {
        }

        /// <summary>
        /// Reads a camera's request with its notification (a DetectedDeviceInfoCamera).
        /// </summary>
        protected override BootpInfoDevice ReadPacket(byte[] packet)
        {
            BootpInfoDevice info = base.ReadPacket(packet);
            return (null == info) ? null : new DetectedDeviceInfoCamera(info);
        }
    }

    /// <summary>
    /// What a device's BOOTP request (RFC 951 layout) tells: its MAC (chaddr), its current
    /// address (ciaddr), its model name (sname field) and the vendor area.
    /// </summary>
    public class BootpInfoDevice
    {
        /// <summary>
        /// Length of a BOOTP message up to the vendor area.
        /// </summary>
        private const int FIXED_LENGTH = 236;

        /// <summary>
        /// MAC address of the device.
        /// </summary>
        public byte[] MacAddr { get; set; }

        /// <summary>
        /// Address the device has now (0.0.0.0 when none).
        /// </summary>
        public IPAddress ClientIpAddr { get; set; }

        /// <summary>
        /// Model name the device writes in the sname field.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Vendor area of the request.
        /// </summary>
        public byte[] VendorData { get; set; }

        /// <summary>
        /// Reads a BOOTP request; null when the packet is not one.
        /// </summary>
        public static BootpInfoDevice FromPacket(byte[] packet)
        {
            if (null == packet || packet.Length < FIXED_LENGTH || 1 != packet[0] || 16 < packet[2])
            {
                return null;
            }
            BootpInfoDevice info = new BootpInfoDevice();
            info.MacAddr = new byte[packet[2]];
            Array.Copy(packet, 28, info.MacAddr, 0, packet[2]);
            info.ClientIpAddr = new IPAddress(new byte[] { packet[12], packet[13], packet[14], packet[15] });
            int nameLength = Array.IndexOf(packet, (byte)0, 44, 64);
            info.ModelName = Encoding.ASCII.GetString(packet, 44, ((nameLength < 0) ? 108 : nameLength) - 44);
            info.VendorData = new byte[packet.Length - FIXED_LENGTH];
            Array.Copy(packet, FIXED_LENGTH, info.VendorData, 0, info.VendorData.Length);
            return info;
        }
    }
}
