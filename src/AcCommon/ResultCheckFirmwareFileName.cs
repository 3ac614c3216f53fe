namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// What the check of a firmware file found: the version the file carries.
    /// </summary>
    public class ResultCheckFirmwareFileName
    {
        /// <summary>
        /// Firmware version in the file, e.g. "1.35.02".
        /// </summary>
        public string Version { get; set; }
    }
}
