using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// レコーダダウンロード、アップロード処理 コールバック関数型
    /// </summary>
    /// <param name="nRet">処理結果</param>
    /// <param name="nModelNo">機種番号</param>
    /// <param name="infoIpAddr">IPアドレス</param>
    public delegate void CallbackRecDownUpload(int           nRet, 
                                                int           nModelNo, 
                                                InfoIpAddr    infoIpAddr
                                            );
}
