using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// レコーダ設定情報設定、レコーダ録画開始・停止処理 コールバック関数
    /// </summary>
    /// <param name="nRet">処理結果</param>
    /// <param name="nModelNo">機種番号</param>
    /// <param name="infoIpAddr">IPアドレス</param>
    public delegate void CallBackRec(int           nRet, 
                                     int           nModelNo, 
                                     InfoIpAddr    infoIpAddr,
                                     PropRecorder  propRecorder );
}
