namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// What a recorder's getinfo.cgi tells: MAC addresses, versions and model name.
    /// </summary>
    public class RecInfo
    {
        public string MAC1;
        public string MAC2;
        public string MAC3;
        public string SoftVersion;
        public string HardVersion;
        public string Model;
    }
}
