/*
 * Adapts the generic recorder control to the ND400 model by overriding values and steps the
 * RecCtrl base class declares: CGI names, response keywords, FTP-port timing, the config file path
 * and the telnet prompt to wait for. Version-up support builds the form entries for /update.cgi,
 * judges the reply text and blocks during the reboot wait. Reboot first logs in to obtain a
 * session UID and passes it to the maintenance reboot CGI. Firmware and hardware versions are cut
 * out of HTML table cells by string searches, and log collection adds telnet commands and FTP
 * folders to the base list.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcProtocol;

using System.Net;           //IPADDRESS CLASS など
using System.Threading;     //スレッド使用する場合

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// ND400機器オブジェクトクラス
    /// 接続方式：HTTPおよびFTP
    /// </summary>
    public class RecCtrlND400 : RecCtrl
    {
        /// <summary>
        /// constructor
        /// </summary>
        public RecCtrlND400()
        {
            // Stays false until every setup step has finished, so the finally block can tell
            // whether construction failed.
            bool boSucceed = false;
            try
            {
                //Hddキャパシティー取得CGI名, Hdd使用量取得CGI名の追加はしない（エラー扱い）

                m_CgiNameTable[(int)CgiNameTableIndex.Maintenance] += "&UID={0}";
                m_CgiNameTable[(int)CgiNameTableIndex.Log] += "&UID={0}";

                boSucceed = true;
            }
            finally
            {
                if (false == boSucceed)
                {
                    // Runs only when a step above threw; the partly built object is disposed
                    // before the exception leaves the constructor.
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// FTPによるアクセスを開始する前にポート($201)を開くかを返す。
        /// </summary>
        protected override bool NeedOpenFtpPort
        {
            get
            {
                return (true);
            }
        }

        /// <summary>
        /// ポートを開いた後のWait時間(ミリ秒)を返す。
        /// </summary>
        public override int WaitTimeExecuteAfterOpenFtpPort
        {
            get
            {
                // The pause after opening the FTP port is 2000 ms, that is 2 seconds.
                return (2000);
            }
        }

        /// <summary>
        /// Hddキャパシティー取得CGIのレスポンスのキーワード配列を返す
        /// </summary>
        protected override string[] KeywordsHddCapacity
        {
            get
            {
                // A new array is built on every get, so a caller that changes the returned array
                // does not affect later calls.
                string[] rostrKeyword = new string[] {
                    "Normal LV Size :",             //ノーマルレコード領域サイズ
                    "Event LV Size :"               //イベントレコード領域サイズ
                };
                return (rostrKeyword);
            }
        }

        /// <summary>
        /// ディスクの枚数および容量取得CGIのレスポンスのキーワード配列を返す
        /// </summary>
        protected override string[] KeywordsDiskSize
        {
            get
            {
                string[] rostrKeyword = new string[] {
                    "Disk Size :",                 //ディスク容量
                };
                return (rostrKeyword);
            }
        }

        /// <summary>
        /// モードチェック取得CGIのレスポンスのキーワード配列を返す
        /// </summary>
        protected override string[] KeywordsOperationMode
        {
            get
            {
                string[] rostrKeyword = new string[] { "Mode :" };  //モードキーワード文字列
                return (rostrKeyword);
            }
        }

        /// <summary>
        /// Config.txtのファイル名を返す。
        /// </summary>
        protected override string ConfigPathFileName
        {
            get
            {
                // Absolute path on the device, not on the local machine.
                return ("/mnt/setup/config.txt");
            }
        }

        /// <summary>
        /// Telnetのレスポンス待ちをどのキーワードで抜けるかを返す。
        /// </summary>
        protected override string TelnetCommandCatalogConfigFileWaitResponseBreakKeyword
        {
            get
            {
                return ("# ");
            }
        }

        /// <summary>
        /// SW Versionupに必要な情報を作成し返す。
        /// </summary>
        /// <param name="strUserName">ユーザー名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strFirmDataFile">バージョンアップファイル名</param>
        /// <param name="verUpCgiName">http accessに使用するCGI名</param>
        /// <param name="httpContents">HttpContent内容</param>
        /// <returns></returns>
        protected override int CreateVersionUpInformationForSystem(string strUserName, string strPassword, string strFirmDataFile, ref string verUpCgiName, ref List<HttpContent> httpContents)
        {
            // Only the CGI name and the entry list are produced here; both replace whatever the
            // caller passed in.
            verUpCgiName = "/update.cgi";
            httpContents = new List<HttpContent>();

            string strAuthName;
            strAuthName = "AUTH";
            // The AUTH entry uses the same text for its name and its value, and the entries are
            // added in the order the form sends them.
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Value, strAuthName, strAuthName));

            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Value, "USER", strUserName));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Value, "PASS", strPassword));
            // The FILE entry is a file-type content built from the given firmware file name rather
            // than a plain value.
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.File, "FILE", strFirmDataFile));

            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Value, "HTML", "INIT"));

            // Always reports success, because nothing here contacts the device or checks the
            // credentials or the file.
            return (DeviceCtrl.MakeDllRetCode(BsCommonSpecDefine.BsRetCode.RET_SUCCESS, ConstProtocolInterface.HttpCodeHttpAccessSuccess));
        }

        /// <summary>
        /// 装置を再立ち上げする（リブートする）
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="httpPortNo">ポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns></returns>
        public override int Reboot(IPAddress iPAddr, int httpPortNo, string userName, string password)
        {
            //
            // Httpの設定
            //
            ProtocolHttp objProtocolHttp = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
            // Send and receive timeouts are both 60000 ms, that is 60 seconds.
            objProtocolHttp.TimeoutSend = 60000;    //６０秒
            objProtocolHttp.TimeoutRecv = objProtocolHttp.TimeoutSend;  //送受信タイムアウトを同じ値に設定
            string strUID = string.Empty;
            // Login fills strUID; when it fails, its return code is passed back unchanged and no
            // reboot request is sent.
            int iRetInt = Login(iPAddr, httpPortNo, userName, password, ref strUID);
            if (false == DeviceCtrl.IsSuccess(iRetInt))
            {
                return (iRetInt);
            }

            // Only the HTTP status code of the reply is requested, since the device may stop
            // answering once it starts rebooting.
            WebResult webResult = objProtocolHttp.HttpGet(string.Format("/cgi-bin/nd300maintenance_reboot.cgi?UID={0}", strUID, StdProtocolCommon.CreateRandString(6)), StdProtocolCommon.ResponseTypes.StatusCode);
            if (false == objProtocolHttp.IsSuccess(webResult.StatusCode))
            {
                // Integer division gives the status class, e.g. 503 / 100 = 5 and 404 / 100 = 4,
                // which is compared with the client-error and server-error indexes.
                int status4100 = (webResult.StatusCode / 100);
                if (((int)BsCommonSpecDefine.HttpCodeIndex.IdxClientError == status4100) ||
                    ((int)BsCommonSpecDefine.HttpCodeIndex.IdxServerError == status4100))
                {
                    return (DeviceCtrl.MakeDllRetCode(BsCommonSpecDefine.BsRetCode.RET_ERR_NOT_AVAILABLE_HTTPACCESS, webResult.StatusCode));
                }
            }

            // Reached on success and also on a non-success status outside the client and server
            // error classes, e.g. a 3xx code.
            return (DeviceCtrl.MakeDllRetCode(BsCommonSpecDefine.BsRetCode.RET_SUCCESS, ConstProtocolInterface.HttpCodeHttpAccessSuccess));
        }

        /// <summary>
        /// System Versionupが成功したかをResponseの内容から判定する。
        /// </summary>
        /// <param name="strHttpRes">HTTPのレスポンス内容</param>
        /// <returns></returns>
        protected override bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
        {
            if (true == string.IsNullOrEmpty(strHttpRes))
            {
                return (false);
            }

            // The reply counts as success only when it contains the exact text "Write success.",
            // matched case-sensitively anywhere in the response.
            int iRet;
            //応答文に特定文字がなければ、versionupの失敗
            if (0 > strHttpRes.IndexOf("Write success."))
            {
                iRet = 0;   //失敗
            }
            else
            {
                iRet = 1;   //成功
            }

            return (1 == iRet);
        }

        /// <summary>
        /// 再起動待ち時間を返す
        /// </summary>
        protected override int WaitForReboot()
        {
            // Blocks the calling thread for 300000 ms, that is 5 minutes, and then always reports
            // success without checking that the device is back.
            Thread.Sleep(300000);
            return (DeviceCtrl.MakeDllRetCode(BsCommonSpecDefine.BsRetCode.RET_SUCCESS, ConstProtocolInterface.HttpCodeHttpAccessSuccess));
        }

        /// <summary>
        /// Firm versionとHard Versionを取得する。
        /// </summary>
        /// <param name="httpCgiResponse">HTTPのリスポンス内容</param>
        /// <param name="firmwareVersion">Firm Version</param>
        /// <param name="hardVersion">Hard Version</param>
        /// <returns></returns>
        protected override bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion, ref string hardVersion)
        {
            if (true == string.IsNullOrEmpty(httpCgiResponse))
            {
                return (false);
            }

            /*
            <tr>
                <td class="cell1">HARD VERSION : </td>
                <td class="cell2">01</td>
            </tr>
             */

            if (false == GetCurrentFirmwareSystemVersion(httpCgiResponse, ref firmwareVersion))
            {
                return (false);
            }

            // The firmware version is parsed first and has already been written to
            // firmwareVersion, even if the hardware search below fails and false is returned.
            string strTempStr = "HARD VERSION : ";
            int iPos = httpCgiResponse.IndexOf(strTempStr);
            if (0 > iPos)
            {
                return (false);
            }

            // The next value cell is searched from just past the label, so an earlier cell2
            // elsewhere in the page is never taken.
            int iPos2 = (strTempStr.Length + iPos);
            strTempStr = "<td class=\"cell2\">";
            iPos = httpCgiResponse.IndexOf(strTempStr, iPos2);
            if (0 > iPos)
            {
                return (false);
            }

            // iPos2 now points at the first character inside the cell and iPos3 at its closing
            // tag.
            iPos2 = (strTempStr.Length + iPos);
            int iPos3 = httpCgiResponse.IndexOf("</td>", iPos2);
            if (0 > iPos3)
            {
                return (false);
            }

            // Takes the text of the first value cell after the label, e.g. "01".
            hardVersion = httpCgiResponse.Substring(iPos2, (iPos3 - iPos2)).Trim();

            // Returns true only when both the firmware version and the hardware version were
            // found.
            return (true);
        }

        /// <summary>
        /// Firm versionだけを取得する。
        /// </summary>
        /// <param name="httpCgiResponse">HTTPのリスポンス内容</param>
        /// <param name="firmwareVersion">Firm Version</param>
        /// <returns></returns>
        protected override bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion)
        {
            if (true == string.IsNullOrEmpty(httpCgiResponse))
            {
                return (false);
            }
            /*
            <tr>
                <td class="cell1">PROGRAM Ver.                </td>
                <td class="cell2">V1.0.16.0</td>
            </tr>
             */
            int iPos;
            string strTempStr = "PROGRAM Ver.";
            iPos = httpCgiResponse.IndexOf(strTempStr);
            if (0 > iPos)
            {
                return (false);
            }

            // Searching from the end of the label picks the first value cell that follows it.
            iPos += strTempStr.Length;
            #region ver205系
            strTempStr = "<td class=\"cell2\">";
            iPos = httpCgiResponse.IndexOf(strTempStr, iPos);
            if (0 > iPos)
            {
                return (false);
            }

            int iPos2 = strTempStr.Length + iPos;
            strTempStr = "</td>";
            int iPos3 = httpCgiResponse.IndexOf(strTempStr, iPos2);
            if (0 > iPos3)
            {
                return (false);
            }

            string strEntryStr = httpCgiResponse.Substring(iPos2, (iPos3 - iPos2));
            firmwareVersion = strEntryStr;
            strEntryStr = strEntryStr.Replace("Ver", "");
            firmwareVersion = strEntryStr;
            strEntryStr = strEntryStr.Replace("V", "");
            firmwareVersion = strEntryStr;
            strEntryStr = strEntryStr.Replace("\n", "");
            firmwareVersion = strEntryStr;
            strEntryStr = strEntryStr.Replace("\r", "");
            firmwareVersion = strEntryStr;
            strEntryStr = strEntryStr.Trim();
            firmwareVersion = strEntryStr;
            #endregion

            return (true);
        }

        /// <summary>
        /// ログ情報を作成する
        /// </summary>
        protected override void CreateLogInformation()
        {
            // Base entries are added first, so the ND400 telnet and FTP entries follow them in
            // m_LogInfoList.
            base.CreateLogInformation();

            #region TELNETログ
            TelnetUnixCommandInformation[] telnetUnixCommandInformation;
            // Commands run in array order with their own timeouts in milliseconds; the cd must
            // come before the mv because the mv uses relative file names inside
            // /mnt/patch/etc_files.
            telnetUnixCommandInformation = new TelnetUnixCommandInformation[]
            {
                new TelnetUnixCommandInformation("killall cv\r\n", 3000),
                new TelnetUnixCommandInformation("dmesg\r\n", 3000),
                new TelnetUnixCommandInformation("cat /proc/ipc/state\r\n", 3000),
                new TelnetUnixCommandInformation("ps -alx\r\n", 3000),
                new TelnetUnixCommandInformation("cv dump\r\n", (int)BsCommonDefine.BsTt.TELNET_15_SEC),
                new TelnetUnixCommandInformation("cd /mnt/patch/etc_files\r\n", 3000),
                new TelnetUnixCommandInformation("mv subdump.tgz subdump_old.tgz\r\n", 3000),
                new TelnetUnixCommandInformation("cv sub\r\n", (int)BsCommonDefine.BsTt.TELNET_120_SEC),
            };
            // All command output of this telnet session is collected under the name Command.txt,
            // with no character-set conversion.
            m_LogInfoList.Add(new LogInfoTelnet(ProtocolTelnet.OptionCharset.NONE, telnetUnixCommandInformation, "Command.txt"));
            #endregion

            #region FTPログ
            // Each FTP entry fetches a whole remote folder and stores it under the given local
            // name, e.g. /mnt/patch/ as mntPatch.
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, string.Empty, "/mnt/patch/", "mntPatch"));
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, string.Empty, "/mnt/setup/", "mntSetup"));
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, string.Empty, "/var/log/", "varLog"));
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, string.Empty, "/var/pflog", "varPflog"));
            #endregion
        }
    }

}
