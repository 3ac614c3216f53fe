namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Progress report of one device in an up/download job, passed to the state callback.
    /// </summary>
    public class TargetDeviceInfo
    {
        /// <summary>
        /// Empty report, filled by the caller.
        /// </summary>
        public TargetDeviceInfo()
        {
        }

        /// <summary>
        /// Report of a device: state, DLL return code, device kind, model, address and MAC.
        /// </summary>
        public TargetDeviceInfo(SystemAdmin.eProgressDeviceStates state, int nDllRetCode, int nDeviceType, int nModelNo, int nIpAddr, byte[] macAddr)
        {
            State = state;
            DllRetCode = nDllRetCode;
            DeviceType = nDeviceType;
            ModelNo = nModelNo;
            IpAddr = nIpAddr;
            MacAddr = macAddr;
        }

        /// <summary>
        /// Where the device's job is.
        /// </summary>
        public SystemAdmin.eProgressDeviceStates State { get; }

        /// <summary>
        /// DLL return code of the device's job so far.
        /// </summary>
        public int DllRetCode { get; }

        /// <summary>
        /// Device kind (SystemAdmin.eSaDeviceKinds as int).
        /// </summary>
        public int DeviceType { get; }

        /// <summary>
        /// Model number.
        /// </summary>
        public int ModelNo { get; }

        /// <summary>
        /// IPv4 address, lowest byte = first octet.
        /// </summary>
        public int IpAddr { get; }

        /// <summary>
        /// MAC address (6 bytes) or null.
        /// </summary>
        public byte[] MacAddr { get; set; }

        /// <summary>
        /// Model name the device reported.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Serial number the device reported.
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// Firmware version the device reported.
        /// </summary>
        public string Version { get; set; }
    }
}
