/*
 * Result codes for recorder upload and download steps, plus two mode switches: paired or separate
 * up/download, and camera NTP on or off. Each of the four result enums uses 0 for success. The two
 * property enums have a single ERR. Upload and download split failure into four numbered kinds.
 * The summaries of the two property enums say only the low four hex digits of nRet are used.
 */
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    #region オブジェクト宣言

    #region eRET_UPLOAD
    /// <summary>
    /// レコーダアップロード用
    /// </summary>
    public enum eRET_UPLOAD
    {
        /// <summary>成功</summary>
        OK           = 0 ,
        /// <summary>通信/CGI エラー</summary>
        ERR_1        = 1,
        /// <summary>HTML抜け文字チェック エラー</summary>
        ERR_2        = 2,
        /// <summary>HTML整合性 エラー</summary>
        ERR_3        = 3,
        /// <summary>HTML 処理失敗/詳細不明 エラー</summary>
        ERR_4        = 4,
    }
    #endregion

    #region eRET_UPLOADRECPROPERTY
    /// <summary>
    /// レコーダカメラ登録処理 ※nRetは下位ビット16進数４桁までしか使用しない
    /// </summary>
    public enum eRET_UPLOADRECPROPERTY
    {
        /// <summary>
        /// Zero is success, matching OK in the other result enums.
        /// </summary>
        OK              = 0,
        ERR             = 1,
    }
    #endregion

    #region eRET_DOWNLOADRECPROPERTY
    /// <summary>
    /// レコーダカメラ登録処理 ※nRetは下位ビット16進数４桁までしか使用しない
    /// </summary>
    public enum eRET_DOWNLOADRECPROPERTY
    {
        /// <summary>
        /// Same two values as eRET_UPLOADRECPROPERTY, for the download direction.
        /// </summary>
        OK              = 0,
        ERR             = 1,
    }
    #endregion

    #region eRET_DOWNLOAD
    /// <summary>
    /// レコーダカメラ情報取得用
    /// </summary>
    public enum eRET_DOWNLOAD
    {
        /// <summary>通信OK,HTML整合性OK</summary>
        OK                  = 0,
        /// <summary>
        /// Unlike ERR_2 through ERR_4, this code has no description of its own; those three all
        /// describe cases where communication itself succeeded.
        /// </summary>
        ERR_1               = 1,
        /// <summary>通信OK,HTML抜け文字チェック問題ありNG</summary>
        ERR_2               = 2,
        /// <summary>通信OK,HTML整合性問題ありNG</summary>
        ERR_3               = 3,
        /// <summary>通信OK,HTML処理失敗/詳細不明(wrqsvrサーバ周辺)</summary>
        ERR_4               = 4,
    }
    #endregion

    #region その他の型

    #region eSaRecUpDnMode
    /// <summary>
    ///　セパレート動作/ペア動作
    /// </summary>
    public enum eSaRecUpDnMode
    {
        /// <summary>ペア動作</summary>
        UPDN_PAIR_MODE = 0,
        /// <summary>セパレート動作</summary>
        UPDN_SEPA_MODE = 1,
    }
    #endregion

    #region eSaRecNtpMode
    /// <summary>
    /// カメラ NTP ON/OFF
    /// </summary>
    public enum eSaRecNtpMode
    {
        /// <summary>OFF</summary>
        NTP_OFF = 0,
        /// <summary>ON</summary>
        NTP_ON  = 1,
    }
    #endregion

    #endregion
    #endregion
}
