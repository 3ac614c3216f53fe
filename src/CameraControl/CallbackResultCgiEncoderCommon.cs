using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// コールバック CGI結果通知メソッド デリゲート
    /// </summary>
    /// <param name="nRet">処理結果</param>
    /// <param name="nModelNo">機種番号</param>
    /// <param name="infoIpAddr">IPアドレス</param>
    public delegate void CallbackResultCgiEncoderCommon(int         nRet, 
                                                        int         nModelNo, 
                                                        InfoIpAddr  infoIpAddr
                                                        );
}
