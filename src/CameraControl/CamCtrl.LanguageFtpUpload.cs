using System.Net;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class CamCtrl
    {
        /// <summary>言語ファイルを機器へ登録する(FTP)。</summary>
        /// <param name="ipAddr">設定対象機器のIPアドレス</param>
        /// <param name="uploadFileName">言語ファイル</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>実行結果</returns>
        public virtual int UploadFTPInfoLanguage(IPAddress ipAddr, string uploadFileName, CamNetworkInfo camNwInfo)
        {
            // The caller has opened FTP (camNwInfo is the state before), so the file is only sent.
            ProtocolFtpExt pftp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
            int iRes = pftp.Connect();
            if (false == pftp.IsSuccess(iRes))
            {
                return DeviceCtrl.MakeDllRetCode(5009, iRes);
            }
            // 言語ファイルをカメラにアップ
            iRes = pftp.UploadFile(uploadFileName, System.IO.Path.GetFileName(uploadFileName));
            pftp.Disconnect();
            if (false == pftp.IsSuccess(iRes))
            {
                return DeviceCtrl.MakeDllRetCode(7046, iRes);
            }
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }
    }
}
