using System.Net;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class SACamControl
    {
        /// <summary>
        /// Updates a camera's firmware through the model class of its model number and version (CamCtrlFactory),
        /// from the version read before (beforeGetinf.ver).
        /// </summary>
        /// <param name="nCamModelNo">Model number of the camera.</param>
        /// <param name="ipAddr">Address of the camera.</param>
        /// <param name="nHttpPortNo">HTTP port.</param>
        /// <param name="strUserName">Administrator.</param>
        /// <param name="strPassword">Password.</param>
        /// <param name="strFirmDataFile">Firmware file.</param>
        /// <param name="strBinDataFile">Second (.bin) file, or empty.</param>
        /// <param name="beforeGetinf">Information read before the update.</param>
        public int UpdateFirmware(int nCamModelNo, IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string strFirmDataFile, string strBinDataFile, ref DeviceCtrl.StGetInfo beforeGetinf)
        {
            using (CamCtrl camCtrl = CamCtrlFactory.Create(nCamModelNo, beforeGetinf.ver) ?? new CamCtrl())
            {
                return camCtrl.UpdateFirmware(ipAddr, nHttpPortNo, strUserName, strPassword, beforeGetinf.ver, strFirmDataFile, strBinDataFile);
            }
        }
    }
}
