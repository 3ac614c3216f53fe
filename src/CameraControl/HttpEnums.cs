using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region オブジェクト宣言

    #region eCallBackSW
    /// <summary>
    /// コーバック関数 実行/中断指定
    /// </summary>
    enum eCallBackSW
    {
        /// <summary>実行</summary>
        CALLBACK_EXE     = 0x00,
        /// <summary>中断</summary>
        CALLBACK_STOP    = 0x01,
    }
    #endregion

    #region eHttpNormal
    /// <summary>
    /// 通常設定リトライ情報
    /// </summary>
    public enum eHttpNormal
    {
        /// <summary>リトライ回数</summary>
        mHttpRetryCnt   = 0x00,
        /// <summary>HTTP応答タイムアウト閾値(time out)</summary>
        HttpTimeout     = 60000,
        /// <summary>ダミー(短縮リトライ処理を行う処理種別指定用)</summary>
        Dummy           = 0x00,
        /// <summary>リトライ間隔</summary>
        RetryInterval   = 0x00,
    }
    #endregion

    #region eHttpSpecial
    /// <summary>
    /// 特殊設定リトライ情報
    /// </summary>
    public enum eHttpSpecial
    {
        /// <summary>リトライ回数</summary>
        HttpRetryCnt    = 0x00,
        /// <summary>HTTP応答タイムアウト閾値(time out)</summary>
        HttpTimeout     = 60000,
        /// <summary>ダミー(短縮リトライ処理を行う処理種別指定用)</summary>
        Dummy           = 0x00,
        /// <summary>設定処理ワード(カメラ特殊設定)</summary>
        SETDATA         = 0x10,
        /// <summary>設定処理ワード(カメラ EVR設定送信)</summary>
        CAM_EVR         = 0x08,
        /// <summary>設定処理ワード(カメラ SNMP設定送信)</summary>
        SNMP            = 0x04,
        /// <summary>設定処理ワード(カメラ ネットワーク設定送信)</summary>
        NETWORK         = 0x02,
        /// <summary>設定処理ワード(カメラ 情報取得)</summary>
        GETINFO         = 0x01,
        /// <summary>リトライ間隔</summary>
        RetryInterval   = 0x00,
    }
    #endregion

    #region その他の型

    #region eSDformatStatus
    /// <summary>
    /// SD全消去状態の定義
    /// </summary>
    public enum eSDformatStatus
    {
        /// <summary>SD不良(またはAC品)</summary>
        STS_NOUSE2     = 9,
        /// <summary>ファイル・ディレクトリ異常</summary>
        STS_ABNOR2     = 8,
        /// <summary>HDD機以外非対応</summary>
        STS_NONE       = 7,
        /// <summary>SD認識不可</summary>
        STS_NOUSE1     = 6,
        /// <summary>稼働状況確認OK</summary>
        STS_GET_OK     = 5,
        /// <summary>ファイル管理領域異常</summary>
        STS_ABNOR1     = 4,
        /// <summary>正常</summary>
        STS_NORMAL     = 3,
        /// <summary>ファイル整合性チェック中</summary>
        STS_CHKDSK     = 2,
        /// <summary>フォーマット中</summary>
        STS_FORMAT     = 1,
        /// <summary>CGIエラー</summary>
        STS_CGI_ERR    = 0
    }
    #endregion
    #endregion

    #endregion
}
