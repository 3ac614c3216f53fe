using System.Net;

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
            // As UploadFTPInfo: not supported unless a model class sends the file.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iNotSuuport);
        }
    }
}
