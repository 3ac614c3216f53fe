using System;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// A camera detected by its BOOTP request, with the notification its vendor area carries,
    /// and the address to give it (IpAddr, EnableDhcp), which DeviceCtrl.UploadIPAddress2 sends
    /// back in a BOOTP reply. The vendor area is the RFC 1497 one: the magic cookie
    /// 99.130.83.99, then options (tag, length, data) up to the end tag 255. The camera's
    /// notification is option 43: operation code and condition, two bytes each, high byte first.
    /// The reply's option 43 is the operation code SetIpAddress and one byte, 1 for DHCP.
    /// </summary>
    public class DetectedDeviceInfoCamera : BootpInfoDevice
    {
        #region 定数

        /// <summary>
        /// What a camera's BOOTP message tells or asks.
        /// </summary>
        public enum eOperationCode
        {
            /// <summary>The camera reports the state of its factory reset (Condition).</summary>
            NotifyMonopolyFactoryResult = 1,
            /// <summary>The camera is given the address in yiaddr (reply).</summary>
            SetIpAddress = 2,
        }

        /// <summary>
        /// State the camera reports: below 0x8000 while a factory reset runs, 0x8000 and above
        /// once it is done.
        /// </summary>
        public enum eCondition : ushort
        {
            /// <summary>The request carried no condition.</summary>
            NoValue = 0xFFFF,
        }

        /// <summary>
        /// Vendor option of the notification.
        /// </summary>
        private const byte VENDOR_OPTION = 43;

        /// <summary>
        /// RFC 1497 magic cookie at the start of the vendor area.
        /// </summary>
        private static readonly byte[] MAGIC_COOKIE = { 99, 130, 83, 99 };

        /// <summary>
        /// Length of a BOOTP message with its 64-byte vendor area.
        /// </summary>
        private const int PACKET_LENGTH = 300;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The camera of a received request: its notification read from the vendor area
        /// (OperationCode 0 and Condition NoValue when there is none).
        /// </summary>
        public DetectedDeviceInfoCamera(BootpInfoDevice info)
        {
            MacAddr = info.MacAddr;
            ClientIpAddr = info.ClientIpAddr;
            ModelName = info.ModelName;
            VendorData = info.VendorData;
            Condition = eCondition.NoValue;
            byte[] vend = VendorData;
            if (null == vend || vend.Length < 4 || vend[0] != MAGIC_COOKIE[0] || vend[1] != MAGIC_COOKIE[1] ||
                vend[2] != MAGIC_COOKIE[2] || vend[3] != MAGIC_COOKIE[3])
            {
                return;
            }
            int i = 4;
            while (i < vend.Length && 255 != vend[i])
            {
                if (0 == vend[i])
                {
                    i++;
                    continue;
                }
                if (i + 1 >= vend.Length || i + 2 + vend[i + 1] > vend.Length)
                {
                    return;
                }
                if (VENDOR_OPTION == vend[i] && 4 <= vend[i + 1])
                {
                    OperationCode = (vend[i + 2] << 8) | vend[i + 3];
                    Condition = (eCondition)((vend[i + 4] << 8) | vend[i + 5]);
                    return;
                }
                i += 2 + vend[i + 1];
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Operation code of the notification (eOperationCode).
        /// </summary>
        public int OperationCode { get; set; }

        /// <summary>
        /// State of the camera.
        /// </summary>
        public eCondition Condition { get; set; }

        /// <summary>
        /// Address to give the camera, lowest byte = first octet (as DeviceCtrl.IPv4Addr).
        /// </summary>
        public int IpAddr { get; set; }

        /// <summary>
        /// True to have the camera take its address by DHCP instead.
        /// </summary>
        public bool EnableDhcp { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// The BOOTP reply that gives the camera IpAddr (yiaddr) and EnableDhcp.
        /// </summary>
        public byte[] CreateIpSetPacket()
        {
            byte[] packet = new byte[PACKET_LENGTH];
            packet[0] = 2;
            packet[1] = 1;
            packet[2] = (byte)MacAddr.Length;
            Array.Copy(Network.IntIPv4AddrToByteArry(IpAddr), 0, packet, 16, 4);
            Array.Copy(MacAddr, 0, packet, 28, MacAddr.Length);
            int vend = 236;
            Array.Copy(MAGIC_COOKIE, 0, packet, vend, 4);
            packet[vend + 4] = VENDOR_OPTION;
            packet[vend + 5] = 3;
            packet[vend + 6] = (byte)((int)eOperationCode.SetIpAddress >> 8);
            packet[vend + 7] = (byte)eOperationCode.SetIpAddress;
            packet[vend + 8] = (byte)(EnableDhcp ? 1 : 0);
            packet[vend + 9] = 255;
            return packet;
        }

        #endregion
    }
}
