/*
 * Defines how the admin console updates firmware on this decoder model, plus a record that
 * describes one decoder CGI call. DecoderCgiInfo holds a CGI's name, kind, error class and reboot
 * flag, with either fixed parameter text or a delegate that builds the texts.
 * DecoderCtrlGXD400v10x overrides DecoderControl steps to build the upload form fields, judge the
 * upload reply and poll device info until the firmware version changes. DecoderCtrlGXD400Latest
 * first reads a key from the device's update page, XORs the password with it and hex-encodes the
 * result. It then reuses the base CGI name but rebuilds the form fields with the encoded password.
 * Every int result is a code pair built by DeviceCtrl.MakeDllRetCode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// [Mod] v4.5.0.3: Decoder CGIインフォメーションクラス
    /// </summary>
    class DecoderCgiInfo
    {
        /// <summary>CGI名</summary>
        private string m_cgiName;

        /// <summary>CGIパラメータ</summary>
        private string m_cgiParm;

        /// <summary>CGI区分</summary>
        private DecoderControl.eCGIKinds m_cgiType;

        /// <summary>エラーコード</summary>
        private DeviceCtrl.eErrClasses m_errCode;

        /// <summary>CGI起動後の再起動</summary>
        private bool m_bRebootAfterExecute;

        /// <summary>CGI生成メソッド</summary>
        private DeviceCtrl.CreateCGITextsDelegate m_FuncCreateCGITexts;

        /// <summary>
        /// Only the name and parameter can change after construction; kind, error class, reboot
        /// flag and delegate are fixed by the constructor.
        /// </summary>
        public string CGIName { get { return m_cgiName; } set { m_cgiName = value; } }
        public string CGIParm { get { return m_cgiParm; } set { m_cgiParm = value; } }
        public DecoderControl.eCGIKinds CGIType { get { return m_cgiType; } }
        public DeviceCtrl.eErrClasses ErrorCode { get { return m_errCode; } }
        public bool RebootAfterExecute { get { return m_bRebootAfterExecute; } }
        public DeviceCtrl.CreateCGITextsDelegate CreateCGITexts { get { return m_FuncCreateCGITexts; } }

        /// <summary>
        /// コンストラクタ１
        /// </summary>
        /// <param name="cgiType">CGI区分</param>
        /// <param name="nErrCode">エラー区分</param>
        /// <param name="cgiName">CGI名</param>
        /// <param name="cgiParm">CGIパラメータ</param>
        /// <param name="bRebootAfterExecute">CGI実行後のCPU再起動要否</param>
        public DecoderCgiInfo(
            DecoderControl.eCGIKinds cgiType,
            DeviceCtrl.eErrClasses nErrCode,
            string cgiName,
            string cgiParm,
            bool bRebootAfterExecute)
        {
            // Constructor 1 describes a CGI whose parameters are known up front as one text.
            m_cgiName = cgiName;
            m_cgiParm = cgiParm;
            m_cgiType = cgiType;
            m_errCode = nErrCode;
            m_bRebootAfterExecute = bRebootAfterExecute;
            // No builder delegate here, so CreateCGITexts reads null for entries made this way.
            m_FuncCreateCGITexts = null;
        }

        /// <summary>
        /// コンストラクタ２
        /// </summary>
        /// <param name="cgiType">CGI区分</param>
        /// <param name="nErrCode">エラー区分</param>
        /// <param name="cgiName">CGI名</param>
        /// <param name="bRebootAfterExecute">CGI実行後のCPU再起動要否</param>
        /// <param name="delegateCreateCGITexts">CGI生成メソッド</param>
        public DecoderCgiInfo(
            DecoderControl.eCGIKinds cgiType,
            DeviceCtrl.eErrClasses nErrCode,
            string cgiName,
            bool bRebootAfterExecute,
            DeviceCtrl.CreateCGITextsDelegate delegateCreateCGITexts)
        {
            // Constructor 2 carries a builder delegate instead of fixed text, so CGIParm starts
            // empty rather than null.
            m_cgiName = cgiName;
            m_cgiParm = string.Empty;
            m_cgiType = cgiType;
            m_errCode = nErrCode;
            m_bRebootAfterExecute = bRebootAfterExecute;
            m_FuncCreateCGITexts = delegateCreateCGITexts;
        }
    }

    /// <summary>
    /// GXD400v108専用の命令を行うクラス
    /// </summary>
    public class DecoderCtrlGXD400v10x : DecoderControl
    {
        /// <summary>モデル番号</summary>
        public override int ModelNo { get { return 0; } }

        /// <summary>
        /// ファームウェア更新情報の作成（共通）
        /// </summary>
        /// <param name="strUserName">デバイスのユーザ名称</param>
        /// <param name="strPassword">デバイスのパスワード</param>
        /// <param name="strFirmDataFile">ファームウェアファイルのフルパス</param>
        /// <param name="verUpCgiName">ファームウェア更新CGI名</param>
        /// <param name="httpContents">httpコンテンツ</param>
        /// <returns>
        ///     DeviceCtrl.SUCCESS=成功、else=エラー(DeviceCtrl.eErrClassesを参照)
        /// </returns>
        protected override int CreateVersionUpInformationForSystem(
            string strUserName, string strPassword, string strFirmDataFile,
            ref string verUpCgiName, ref List<HttpContent> httpContents)
        {
            // CGI名設定
            verUpCgiName = "update.cgi";
            // HTTPコンテンツ作成
            int ret = DeviceCtrl.SUCCESS;

            // Builds the return code first and leaves early if it does not count as success,
            // before any form fields are made.
            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            if (false == DeviceCtrl.IsSuccess(ret))
            {
                return ret;
            }

            // A fresh list always replaces whatever the caller passed by ref, so earlier contents
            // are never kept.
            httpContents = new List<HttpContent>();

            // AUTH設定
            string sAuth = "AUTH";
            // The AUTH field sends its own name as its value; USER and PASS carry the plain
            // credentials, FILE uploads the firmware file and HTML is sent as INIT.
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, sAuth, sAuth));
            // USER設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "USER", strUserName));
            // PASSWORD設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "PASS", strPassword));
            // FILE設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.File, "FILE", strFirmDataFile));
            // HTML設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "HTML", "INIT"));

            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// 送信された本体ソフトウェアのバージョン更新情報が正常かどうか
        /// </summary>
        /// <param name="strHttpRes">httpレスポンス</param>
        /// <returns>
        ///     true=正常、false=異常
        /// </returns>
        protected override bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
        {
            // A missing response counts as failure rather than throwing.
            if (null == strHttpRes) { return false; }

            // Success depends only on the reply containing the text "Write success." anywhere; its
            // position and the rest of the page are ignored.
            bool bRes = (0 <= strHttpRes.IndexOf("Write success.")) ? true : false;

            return bRes;
        }

        /// <summary>
        /// ファームウェアの更新チェック（共通）
        /// </summary>
        /// <param name="iPAddr">ターゲットのIPアドレス</param>
        /// <param name="nHttpPortNo">httpポート番号</param>
        /// <param name="strUserName">ユーザ名称</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strCurFirmVer">ファームウェアの現行版数</param>
        /// <returns></returns>
        protected override int CheckChangedFirmwareVersion(
            IPAddress iPAddr,
            int nHttpPortNo,
            string strUserName,
            string strPassword,
            string strCurFirmVer)
        {
            // 情報取得のリトライを行う
            // 失敗した場合は1秒待ってからリトライ
            // 再度失敗した場合は、エラーを返す
            int retry = 0;      // リトライ回数

            int ret;            // リターンコード
            DeviceCtrl.StGetInfo stInfo;

            // At most two reads are made. Any success exits at once, detail 2023 waits one second
            // and tries again, and any other error returns at once with class 7038 and that
            // detail.
            do
            {
                // Cleared on each pass so a failed read leaves no info from an earlier attempt.
                stInfo = null;

                // 装置のインフォメーション情報を取得
                ret = DeviceCtrl.GetInfo(DeviceType, iPAddr, nHttpPortNo, strUserName, strPassword, ref stInfo);
                if (DeviceCtrl.IsSuccess(ret))
                {
                    // 正常終了の場合はループを抜ける
                    break;
                }
                else if (2023 == DeviceCtrl.GetDllErrDetail(ret))
                {
                    // リトライ対象のエラーの場合はリトライする
                    // 1秒だけ待つ
                    System.Threading.Thread.Sleep(1000);
                    // Example: two reads that both fail with 2023 leave retry at 2, so the loop
                    // ends and the check below returns.
                    retry++;
                }
                else
                {
                    // 想定外のエラーは処理を抜ける
                    return DeviceCtrl.MakeDllRetCode(7038, DeviceCtrl.GetDllErrDetail(ret));
                }
            }
            while (retry < 2);

            // Reached only when every read hit the retryable error; stInfo is then unusable.
            if (2 <= retry)
            {
                return DeviceCtrl.MakeDllRetCode(7038, 5023);
            }

            // ファームウェアバージョンが更新されているかチェック
            if (IsSameVersion(strCurFirmVer, stInfo.ver))
            {
                // An unchanged version is reported as an error (5005/5020), so success means the
                // device now reports a different version from strCurFirmVer.
                return DeviceCtrl.MakeDllRetCode(5005, 5020);
            }

            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// GXD-400以降で使用するファイルIOを返す
        /// </summary>
        /// <returns></returns>
        protected override DataFileCtrl CreateDataFileControl()
        {
            // Gives the base class the file reader and writer matching this model family.
            return new DataFileGxd400V10x();
        }

    }

    /// <summary>
    /// GXD-400の最新版
    /// </summary>
    public class DecoderCtrlGXD400Latest : DecoderCtrlGXD400v10x
    {
        /// <summary>
        /// ファームウェア更新情報の作成（共通）
        /// </summary>
        /// <param name="strUserName">デバイスのユーザ名称</param>
        /// <param name="strPassword">デバイスのパスワード</param>
        /// <param name="strFirmDataFile">ファームウェアファイルのフルパス</param>
        /// <param name="verUpCgiName">ファームウェア更新CGI名</param>
        /// <param name="httpContents">httpコンテンツ</param>
        /// <returns>
        ///     DeviceCtrl.SUCCESS=成功、else=エラー(DeviceCtrl.eErrClassesを参照)
        /// </returns>
        protected override int CreateVersionUpInformationForSystem(
            string strUserName, string strPassword, string strFirmDataFile,
            ref string verUpCgiName, ref List<HttpContent> httpContents)
        {
            int ret = DeviceCtrl.SUCCESS;               // 関数のリターンコード
            Lorvolin.Bus.AdminConsole.AcProtocol.WebResult webRes;

            // KEYと共通キーを取得
            string sKey;
            string sPass;
            // The key page needs an HTTP connection; any other protocol object ends with 5005/5049
            // before a request is sent.
            ProtocolHttp http = ProtocolObj as ProtocolHttp;
            if (null == http)
            {
                return DeviceCtrl.MakeDllRetCode(5005, 5049);
            }
            // ファームウェア更新・再起動CGIにアクセスしページ取得
            webRes = http.HttpGet("/cgi-bin/update.cgi", Lorvolin.Bus.AdminConsole.AcProtocol.StdProtocolCommon.ResponseTypes.WebPage);
            // A failed HTTP status is returned with the status number itself as the detail code.
            if (!http.IsSuccess(webRes.StatusCode))
            {
                return DeviceCtrl.MakeDllRetCode(5005, (int)webRes.StatusCode);
            }
            // An empty page gives no key to search, so it is an error (5005/5025) rather than a
            // fall back to the fixed key.
            if (string.IsNullOrEmpty(webRes.ResponseString))
            {
                return DeviceCtrl.MakeDllRetCode(5005, 5025);
            }


            // ページの中からhiddenの共通キーを見つけ、値を取り出す

            sKey = string.Empty;
            int index;
            // Looks case-insensitively for the hidden field's name; a match at position 0 is not
            // taken, so sKey stays empty.
            index = webRes.ResponseString.IndexOf("name=\"KEY", StringComparison.CurrentCultureIgnoreCase);
            if (0 < index)
            {
                int epos;
                int spos;
                int epos1;
                int epos2;
                int spos1;
                int spos2;
                string sText;
                string sKeyVal = string.Empty;
                // The field's line ends at whichever of LF or CR comes first after the match; with
                // neither, the end of the page is used.
                epos2 = webRes.ResponseString.IndexOf("\n", index, StringComparison.CurrentCultureIgnoreCase);
                epos1 = webRes.ResponseString.IndexOf("\r", index, StringComparison.CurrentCultureIgnoreCase);
                if (0 > epos2 && 0 > epos1)
                {
                    epos = webRes.ResponseString.Length - 1;
                }
                else if (0 > epos1 || (0 <= epos2 && epos2 < epos1))
                {
                    epos = epos2;
                }
                else
                {
                    epos = epos1;
                }
                // An end at position 0 or less gives no usable line and is an error.
                if (0 >= epos)
                {
                    return DeviceCtrl.MakeDllRetCode(5005, 5025);
                }

                // The line starts at the later of the last LF or CR before the match, or at 0 if
                // neither exists, so the slice runs from that break up to the end found above.
                spos2 = webRes.ResponseString.LastIndexOf("\n", index, StringComparison.CurrentCultureIgnoreCase);
                spos1 = webRes.ResponseString.LastIndexOf("\r", index, StringComparison.CurrentCultureIgnoreCase);
                if (0 > spos2 && 0 > spos1)
                {
                    spos = 0;
                }
                else if (spos2 < spos1)
                {
                    spos = spos1;
                }
                else
                {
                    spos = spos2;
                }
                // Limiting the search to this one line keeps a value=" from another tag from being
                // picked up.
                sText = webRes.ResponseString.Substring(spos, (epos) - spos);

                sKeyVal = "value=\"";
                // The value is the text between value=" and the next double quote; if either is
                // missing, sKey stays empty.
                index = sText.IndexOf(sKeyVal, StringComparison.CurrentCultureIgnoreCase);
                if (0 < index)
                {
                    spos = sKeyVal.Length + index;
                    epos = sText.IndexOf("\"", spos);
                    sKey = string.Empty;
                    if (0 < epos)
                    {
                        sKey = sText.Substring(spos, (epos) - spos);
                    }
                }
            }

            // When no key can be read from the page, a fixed key is used so encoding can still go
            // ahead.
            if (string.IsNullOrEmpty(sKey))
            {
                sKey = "<default-key>";
            }
            int nStrLen;                // keyの文字列長
            nStrLen = sKey.Length;

            // 共通キーとパスワードからXOR演算を行い、ファームウェア更新・再起動CGIで指定する
            // パスワードを生成（１バイトを16進エンコードで２文字にして送信する）
            int nKeyc;
            // nKeyc walks the key in step with the password and wraps at its end, so the key
            // repeats; with a 3-character key and a 5-character password, key positions 0,1,2,0,1
            // are used.
            nKeyc = 0;
            sPass = string.Empty;
            int nCount;
            // An empty password gives an empty sPass, and the loop is skipped.
            if (0 < strPassword.Length)
            {
                for (nCount = 0; nCount < strPassword.Length; nCount++)
                {
                    char cpw;               // パスワード1文字
                    char c1;                // 変換後1文字目（16進エンコード後）
                    char c2;                // 変換後2文字目（16進エンコード後）

                    // Each password character is XORed with the current key character before
                    // encoding.
                    cpw = strPassword[nCount];  // 対象文字取得
                    // keyの文字列
                    cpw = (char)((uint)(sKey[nKeyc]) ^ (uint)(cpw));

                    // Advanced before encoding; the wrap back to 0 happens after both hex digits
                    // are added.
                    nKeyc = nKeyc + 1;

                    // エンコード処理
                    c1 = (char)((uint)cpw >> 4);

                    // The high four bits become one uppercase hex digit: 10–15 plus 55 gives
                    // 'A'–'F', 0–9 plus 48 gives '0'–'9'. Example: key 'A' (0x41) XOR 'z' (0x7A)
                    // is 0x3B, giving "3".
                    if (10 <= c1)
                    {
                        sPass += String.Format("{0:s}", (char)(c1 + 55));
                    }
                    else
                    {
                        sPass += String.Format("{0:s}", (char)(c1 + 48));
                    }

                    // The low four bits give the second digit; for 0x3B that is 11, so 'B', and
                    // the pair is "3B".
                    c2 = (char)((uint)cpw & 0x0f);

                    if (10 <= c2)
                    {
                        sPass += String.Format("{0:s}", (char)(c2 + 55));
                    }
                    else
                    {
                        sPass += String.Format("{0:s}", (char)(c2 + 48));
                    }

                    // Resets at the key's length so the next character uses key position 0 again.
                    if (sKey.Length <= nKeyc)  // keyの終わり
                    {
                        nKeyc = 0;
                    }
                }
            }

            // 基底クラスのメソッドをコール
            ret = base.CreateVersionUpInformationForSystem(
                    strUserName, strPassword, strFirmDataFile, ref verUpCgiName, ref httpContents);
            // The base call supplies the CGI name "update.cgi" through verUpCgiName; its return
            // code is passed on unchanged if it fails.
            if (!DeviceCtrl.IsSuccess(ret))
            {
                return ret;
            }
            // The list the base built carries the plain password, so it is thrown away and rebuilt
            // here.
            httpContents = new List<HttpContent>();

            // AUTH設定
            string sAuth = "AUTH";
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, sAuth, sAuth));
            // USER設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "USER", strUserName));
            // PASSWORDVIEW設定 画面への表示(マスク)
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "PASSVIEW", "****************"));
            // PASSWORD設定 XOR結果
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "PASS", sPass));
            // FILE設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.File, "FILE", strFirmDataFile));
            // HTML設定
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Text, "HTML", "INIT"));

            // Reached only after the key read, the encoding and the base call have all succeeded.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

    }
}
