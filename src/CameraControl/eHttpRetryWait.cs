using System.Web;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region オブジェクト宣言

    #region eHttpRetryWait
    /// <summary>
    /// HTTP通信パラメータ 定数
    /// </summary>
    public enum eHttpRetryWait
    {
        /// <summary>リトライ待ち時間間隔T1</summary>
        T1 = 100,
        /// <summary>リトライ待ち時間間隔T2</summary>
        T2 = 200,
        /// <summary>リトライ待ち時間間隔T3</summary>
        T3 = 300,
        /// <summary>リトライ待ち時間間隔TH</summary>
        TH = 300,
        /// <summary>(短縮リトライ処理を行う処理種別指定用)</summary>
        Dummy = 0x00,
    }
    #endregion

    #endregion
}
