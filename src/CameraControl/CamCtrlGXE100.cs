/*
 * Drives one camera model on top of CamCtrlGXE500: it reports a fixed model number, exposes
 * setup-file names and folder, pushes settings to the camera over FTP, and turns multicast
 * settings text into CGI requests. UploadFTPInfo stages the setup bytes in a per-IP temp folder
 * and makes sure FTP is reachable, opening the port when it fetched network info itself and the
 * camera reports FTP as off. It then uploads the setup file and each listed .conf file,
 * disconnects, calls WaitForReboot, and in its finally block closes the port, deletes the temp
 * data and logs the elapsed time. Setdata3ParamMergeFlgToUpload appends matching multicast values
 * to four parallel lists that stay aligned by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// GXE100の制御を司るクラスです。
    /// </summary>
    public class CamCtrlGXE100 : CamCtrlGXE500
    {
        /// <summary>
        /// カメラのモデル番号を返します。
        /// </summary>
        /// <value>モデル番号</value>
        public override int ModelNo
        {
            get
            {
                // Fixed value for this class, overriding the base model number.
                return 115;
            }
        }

        /// <summary>
        /// カレント設定ファイル名を取得する。
        /// </summary>
        /// <value></value>
        public string CurSetupFileName
        {
            get
            {
                // Returns the inherited current setup file name, which the two-argument
                // DownloadSetupFile uses as the local file name.
                return m_CurSetupFileName;
            }
        }

        /// <summary>
        /// 設定ファイルフォルダ名を取得する。
        /// </summary>
        /// <value></value>
        public string SetupFolerName
        {
            get
            {
                // Returns the folder that UploadFTPInfo changes into on the camera's FTP server
                // before uploading.
                return m_SetupFolerName;
            }
        }

        /// <summary>
        /// 新規登録または置換え先設定ファイル名を取得する。
        /// </summary>
        /// <value></value>
        public string NewSetupFileName
        {
            get
            {
                // The same name serves as the local temp file name and as the remote file name in
                // UploadFTPInfo.
                return m_NewSetupFileName;
            }
        }

        /// <summary>
        /// Defaults to the root of drive C, set in the constructor.
        /// </summary>
        protected string m_SetupFolerName;
        protected string m_NewSetupFileName;

        /// <summary>
        /// デフォルトのコンストラクタ
        /// </summary>
        public CamCtrlGXE100()
            : base()
        {
            // Used both for the staged local copy and as the upload target name.
            m_NewSetupFileName = "iprosetup.dat";
            m_SetupFolerName = "C:\\";
        }

        /// <summary>
        /// cgiを使用した設定ファイルの取得
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strWinSavePath">WindowsPC保存先パス</param>
        /// <returns>実行結果ステータス</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // The current setup file name becomes the local save name, and the call goes through
            // the four-argument overload with false, as in the three-argument overload.
            string strWinSaveFileName = m_CurSetupFileName;     //Windows端末側のファイル名
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);            //cgiを使用した設定ファイルの取得
        }

        /// <summary>
        /// cgiを使用した設定ファイルの取得
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strWinSavePath">WindowsPC保存先パス</param>
        /// <param name="strWinSaveFileName">Windows端末側のファイル名</param>
        /// <returns>実行結果ステータス</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Passes the caller's file name on, with the same false as the two-argument overload.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);    //cgiを使用した設定ファイルの取得
        }

        /// <summary>
        /// FTPJソケットCGIを使用したFTP情報のアップロード
        /// </summary>
        /// <param name="ipAddr">参照先IPアドレス</param>
        /// <param name="getsyscfgData">設定データ</param>
        /// <param name="strFileDataAll">nicamd.conf,icamd.confのパスリスト配列</param>
        /// <returns>実行結果ステータス</returns>
        /// <param name="camNwInfo">カメラネットワーク情報</param>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Holds the status of each step. The value returned is the one built in the try/catch
            // path, possibly replaced in finally when a port close fails; the early returns inside
            // try keep their own value.
            int retVal = 0;
            // Only true when this call fetched the network info itself; the finally block uses it
            // to decide whether it must close the FTP port.
            bool bSetPortOpen = false;                      //ポートオープン要求状態
            var dateStart = DateTime.Now;                                 //開始日時
            ProtocolFtpExt conn = null;                                   //FTP接続対象
            AdminConsoleException ex = null;                                    //AdminConsole Exception
            Exception ex2 = null;                                               //Exception
            string tmpFilePath = string.Empty;              //一時保存する設定ファイルのパス
            string tmpFileFolder = string.Empty;          //一時保存用のフォルダ
            string strResult;                               //成否のstring
            string fileName = null;                                 //ファイル名
            string tmpStrExt;                               //拡張子一時格納用
            ProtocolHttp http;                                  //httpプロトコル
            string adminUserName;                               //管理者ユーザー名
            string adminPassword;                               //管理者パスワード
            int httpPortNo;                                 //http通信ポート番号
            List<string> conffiles;                               //アップロードするコンフィグファイルのパスのリスト
            FileStream fs;                                      //保存ファイルを書き込むFileStream

            strResult = null;
            ex = null;
            ex2 = null;
            conn = null;
            bSetPortOpen = false;
            // Copies the stored admin credentials and HTTP port for the ProtocolHttp used for
            // network info and opening or closing ports.
            adminPassword = this.m_strAdminPassword;
            adminUserName = this.m_strAdminUserName;
            httpPortNo = this.m_nHttpPortNo;

            //ProtocolHTTPのインスタンスを作成
            http = new ProtocolHttp(ipAddr, httpPortNo, adminUserName, adminPassword);

            tmpFilePath = string.Empty;
            tmpFileFolder = string.Empty;
            //保存用のファイル
            conffiles = new List<string>();


            //開始時刻取得
            dateStart = DateTime.Now;

            try
            {
                //------------------------------------------------------------
                //各ファイル保存先フォルダの作成(設定データがnullで無い場合)
                //------------------------------------------------------------
                tmpFileFolder = String.Format(SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes()));

                //指定IPアドレスのフォルダが存在しなければ作成する
                if (!System.IO.Directory.Exists(tmpFileFolder))
                {
                    // The folder is created only if missing; the finally block removes it again if
                    // it ends up empty.
                    System.IO.Directory.CreateDirectory(tmpFileFolder);
                }

                //一時保存用設定ファイルの作成
                tmpFilePath = tmpFileFolder + String.Format("\\" + NewSetupFileName, "");

                //設定ファイルが無ければ作る
                if (!File.Exists(tmpFilePath))
                {
                    //作成先ファイルパスでファイルを作る
                    fs = new FileStream(tmpFilePath, FileMode.Create, FileAccess.ReadWrite);

                    //書き込みデータが存在する場合
                    if (null != getsyscfgData)
                    {
                        //現在のiprosetup.datの内容で一時ファイルを作る
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            // Copies the byte array into the new file one byte at a time; with
                            // null data the file is created empty.
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }

                    // Closing flushes the bytes before the upload. If a file already existed at
                    // tmpFilePath it is used as is and getsyscfgData is ignored.
                    fs.Close();
                }

                //FTP転送に必要な個数分確保するため、サイズを再設定する
                //また、設定ファイルが存在する場合のみ要素を加える
                for (int i = 0; i < strFileDataAll.Length; i++)
                {
                    // Entries whose file-name part is null or empty, such as paths ending in a
                    // separator, are dropped; a null strFileDataAll throws here and ends up as
                    // UnknownError.
                    fileName = System.IO.Path.GetFileName(strFileDataAll[i]);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // Entries are added regardless of extension; the extension filter is
                        // applied in the upload loop.
                        conffiles.Add(strFileDataAll[i]);
                    }
                }

                //------------------------------------------------
                //**カメラネットワーク情報取得
                //------------------------------------------------
                if (null == camNwInfo) //渡されて無い場合
                {
                    // Set before fetching so that the finally block treats any port opened below
                    // as this call's to close.
                    bSetPortOpen = true;
                    //**カメラネットワーク情報ｸﾗｽのｲﾝｽﾀﾝｽ生成
                    camNwInfo = new CamNetworkInfo();

                    //**カメラネットワーク情報取得
                    retVal = camNwInfo.DownloadNetworkInfo(http);

                    //**カメラネットワーク情報取得結果判定
                    if (!DeviceCtrl.IsSuccess(retVal))
                    {
                        // Thrown here and caught below, where ErrorCode becomes the return value.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)EFailFactor.GetCamNetworkInfoFail, retVal));
                    }


                    //**カメラネットワーク情報が使用不可能設定の場合、強制オン
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // Enables FTP through the HTTP connection when the camera reports it as
                        // not accessible; a caller-supplied camNwInfo skips this step entirely.
                        retVal = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(retVal))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)EFailFactor.OpenFtpPortFail, retVal));
                        }
                    }
                }

                //------------------------------------------------
                //FTP接続
                //------------------------------------------------
                conn = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // Connects with the FtpPortNo, AdminUserName and AdminPassword properties, not the
                // local copies used for HTTP.
                retVal = conn.Connect();
                if (!conn.IsSuccess(retVal))//失敗した時
                {
                    //Exceptionスロー
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)EFailFactor.ConnectToFtpServerFail, retVal));
                }

                //change directory
                retVal = conn.ChangeDirectory(SetupFolerName);
                // A failure other than FileTransferError aborts. On FileTransferError the
                // connection is dropped and execution continues to UploadFile.
                if (!conn.IsSuccess(retVal))//失敗した時
                {
                    if ((int)EFtpResponseCode.FileTransferError != retVal)//通常の失敗時
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)EFailFactor.ChangeWorkingDirectoryFail, retVal));
                    }
                    else
                    {
                        //再接続要求(FTPアップロード後処理)
                        conn.Disconnect();
                    }
                }

                //FTPファイルアップロード実行
                retVal = conn.UploadFile(tmpFilePath, NewSetupFileName);
                if (!conn.IsSuccess(retVal))//失敗した時
                {
                    // The log line carries the camera address and the raw FTP return code.
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), retVal));

                    //FTPコネクション切断
                    conn.Disconnect();

                    //クローズ処理
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // Closes the port when CanAccessFtp is false, whether or not this call
                        // opened it.
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    }

                    // The return value is computed before the finally block runs, so a later
                    // change to retVal in finally does not alter it; cleanup of the connection and
                    // temp file still happens.
                    return DeviceCtrl.MakeDllRetCode((int)EFailFactor.SubmitRequestFail, retVal);
                }

                //confファイルのアップロード
                for (int index = 0; index < conffiles.Count; index++)
                {
                    // GetExtension includes the dot, and the comparison ignores case, so ".CONF"
                    // also qualifies; other files in the list are skipped without error.
                    tmpStrExt = System.IO.Path.GetExtension(conffiles[index]);

                    //拡張子チェック
                    if (0 == string.Compare(tmpStrExt, ".conf", true, CultureInfo.CurrentCulture))
                    {

                        //ファイルアップロード実行
                        retVal = conn.UploadFile(conffiles[index], System.IO.Path.GetFileName(conffiles[index]));
                        // Any failed .conf upload stops the loop; files already uploaded stay on
                        // the camera.
                        if (!conn.IsSuccess(retVal))//失敗した時
                        {
                            SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), retVal));
                            //FTPコネクション切断
                            conn.Disconnect();

                            //クローズ処理
                            if (!camNwInfo.CanAccessFtp)
                            {
                                ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                            }

                            // Same early-return path as the setup-file failure, with the same
                            // return code built from SubmitRequestFail and the FTP code.
                            return DeviceCtrl.MakeDllRetCode((int)EFailFactor.SubmitRequestFail, retVal);
                        }
                    }
                }

                //FTPコネクション切断
                conn.Disconnect();

                // 再起動
                WaitForReboot();

                // Success is encoded with Success in both parts of the DLL return code.
                retVal = DeviceCtrl.MakeDllRetCode((int)ECommonRetID.Success, (int)ECommonRetID.Success);
            }
            catch (AdminConsoleException eX)
            {
                ex = eX;
                WriteAppLog(ex);
                // The code was already packed with MakeDllRetCode where the exception was thrown.
                retVal = ex.ErrorCode;

            }
            catch (Exception exp)
            {
                ex2 = exp;
                WriteAppLog(ex2);

                // Any other exception, such as file IO errors, maps to UnknownError with the Fail
                // code.
                retVal = DeviceCtrl.MakeDllRetCode((int)EFailFactor.UnknownError, (int)ECommonRetID.Fail);

            }
            finally
            {
                //切断していなかったら切断
                if ((null != conn) && (true == conn.IsConnected))
                {
                    // Covers exceptions thrown after Connect succeeded; paths that already
                    // disconnected skip this when IsConnected is false.
                    conn.Disconnect();
                }

                // Port cleanup only applies when this call fetched the network info and the camera
                // reported FTP as off.
                if ((bSetPortOpen == true) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))//ポートオープンした場合	
                {
                    // The stored FTP port state decides whether a close is still needed; if it is
                    // false, nothing is closed here.
                    bSetPortOpen = m_OpenedPortStateArry[(int)EPortID.FTP];
                    if (true == bSetPortOpen)
                    {
                        //クローズ処理
                        int retVal2 = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);

                        if (!DeviceCtrl.IsSuccess(retVal2))
                        {
                            // A close failure replaces retVal even after a successful upload, but
                            // not the value of an early return already taken.
                            retVal = DeviceCtrl.MakeDllRetCode((int)EFailFactor.CloseFtpPortFail, retVal2);
                        }

                    }
                }
                //一時ファイルの削除
                // 一時保存した設定ファイルがあった場合Delete
                if (!String.IsNullOrEmpty(tmpFilePath) && File.Exists(tmpFilePath) == true)
                {
                    // The staged setup file is removed on every path once it exists, including
                    // failures.
                    File.Delete(tmpFilePath);

                    //フォルダのIPアドレスのなかが空なら削除。同じIPアドレスのなかのファイルを操作しているかもしれないので、例外はなし
                    if (true == Directory.Exists(tmpFileFolder))
                    {
                        try
                        {
                            // Non-recursive delete throws IOException while the folder still holds
                            // files; only that exception is swallowed.
                            Directory.Delete(tmpFileFolder);
                        }
                        catch (IOException)
                        {
                            // The folder is left in place while other files remain in it.
                        }
                    }
                }


                //成否の判断
                if (DeviceCtrl.IsSuccess(retVal) == false)//失敗の時
                {
                    // The label only feeds the timing message below.
                    strResult = "NG";
                }
                else//成功の時
                {
                    strResult = "OK";
                }

                //ログ処理(経過時間を出力する)
                TimeSpan times = (DateTime.Now) - dateStart;
                // Debug.WriteLine only emits in builds with DEBUG defined; the timing starts from
                // dateStart, reset just before the try block.
                Debug.WriteLine(String.Format("【所要時間】FTPデータ設定アップロード: {0}秒" + " IPv4Address:{1} 結果:{2}", times.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
            }
            return retVal;
        }

        /// <summary>
        /// パラメータ名:mergeFlgと値を比較し認証用パラメータ等の不要なパラメータを設定する文字列、
        /// CGI名、更新後再起動要パラメータを判定リストに追加する
        /// </summary>
        /// <param name="strSetData">Cam設定値</param>
        /// <param name="iCGIhttpMethodList">リクエストタイプの格納領域</param>
        /// <param name="strCGINameList">CGI名の格納領域</param>
        /// <param name="strCGIParmList">設定データの格納領域</param>
        /// <param name="brebootList">カメラ更新後のリブート要否格納領域</param>
        /// <param name="mergeFlg">設定データ更新対象制御コード（ビット毎に対象を特定）</param>
        /// <returns>追加した個数</returns>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData
                                       , List<int> iCGIhttpMethodList
                                       , List<string> strCGINameList
                                       , List<string> strCGIParmList
                                       , List<bool> brebootList
                                       , long mergeFlg)
        {
            // tmpInsertPosition is reused as the search offset in the first loop and as the match
            // position in the second.
            int tmpInsertPosition, iRetVal, iParamIndex;
            int addParamNum = 0;                                      //追加した個数

            //  マルチキャストアドレスの条件付判定
            if ((mergeFlg & (int)EUploadSetDataType.SetH264MultiAddrData) != 0)
            {
                // The ST1 table and CGI_MULTI_ADDR_TBL are read with the same index, so the key
                // found at index i is sent under the CGI name at index i.
                for (iParamIndex = 0; iParamIndex < CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL.Length; iParamIndex++)
                {
                    // Stays -1 when the key is never found, which keeps the entry from being added
                    // below.
                    int retVal = -1;

                    // Scans for the key followed directly by a comma. A match without a comma,
                    // such as a longer name with the key as prefix, restarts the search one
                    // character past that match.
                    for (tmpInsertPosition = 0; tmpInsertPosition <= strSetData.Length; tmpInsertPosition++)
                    {
                        // multicast_address1が存在するか判定
                        retVal = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iParamIndex], tmpInsertPosition);

                        // 見つからなければ終了
                        if (retVal < 0)
                        {
                            break;
                        }
                        // 見つかった場合は文字列再探索
                        else
                        {
                            if (strSetData.Substring(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iParamIndex].Length + retVal, 1) == ",")
                            {
                                break;
                            }

                            // 見つかった位置の次から再探索
                            tmpInsertPosition = retVal;
                        }
                    }

                    // Only an accepted match adds an entry; a bit set in mergeFlg with no key in
                    // the text adds nothing.
                    if ((tmpInsertPosition <= strSetData.Length) && (retVal >= 0))
                    {
                        String strParam;
                        int paramPos, paramLen;

                        paramPos = retVal + CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iParamIndex].Length + 2;
                        paramLen = (strSetData.IndexOf("\n", paramPos) - 2) - (paramPos);
                        // When no newline follows, IndexOf returns -1 and the length goes
                        // negative, so the closing quote is used instead; in the example, 13-6
                        // gives 7.
                        if (paramLen < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            paramLen = strSetData.IndexOf("\"", paramPos) - paramPos;
                        }
                        strParam = strSetData.Substring(paramPos, paramLen);

                        //設定ファイルの値を情報に追加
                        addParamNum++;
                        // All four lists are appended together so index i in each describes one
                        // request: POST to set_h264, name=value, and no reboot.
                        iCGIhttpMethodList.Add((int)ECGIType.POST);
                        strCGINameList.Add(String.Format("/cgi-bin/set_h264"));
                        strCGIParmList.Add(String.Format(CamCtrl.CGI_MULTI_ADDR_TBL[iParamIndex] + "={0}", strParam));
                        brebootList.Add(false);
                    }
                }

                //  eth1にマルチキャストアドレスがあるか判定
                for (iParamIndex = 0; iParamIndex < CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL.Length; iParamIndex++)
                {
                    // Takes the first occurrence of the ST2 key without the comma check used for
                    // ST1.
                    tmpInsertPosition = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[iParamIndex], 0);
                    if (tmpInsertPosition >= 0)
                    {
                        String strParam;
                        int paramPos, paramLen;

                        // Uses the same KEY,"VALUE" layout and the same newline or quote fallback
                        // as the ST1 loop.
                        paramPos = tmpInsertPosition + CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[iParamIndex].Length + 2;
                        paramLen = (strSetData.IndexOf("\n", paramPos) - 2) - (paramPos);
                        if (paramLen < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            paramLen = strSetData.IndexOf("\"", paramPos) - paramPos;
                        }
                        strParam = strSetData.Substring(paramPos, paramLen);

                        //設定ファイルの値を情報に追加
                        addParamNum++;
                        iCGIhttpMethodList.Add((int)ECGIType.POST);
                        strCGINameList.Add(String.Format("/cgi-bin/set_h264_2"));
                        // The ST2 keys share the parameter names in CGI_MULTI_ADDR_TBL by index
                        // but go to set_h264_2.
                        strCGIParmList.Add(String.Format(CamCtrl.CGI_MULTI_ADDR_TBL[iParamIndex] + "={0}", strParam));
                        brebootList.Add(false);
                    }
                }
            }

            // Equals the number of entries appended to each list, and is 0 when the multicast bit
            // of mergeFlg is clear.
            return addParamNum;
        }

        /// <summary>
        /// ファームウェアアップデートの終了を待つ
        /// </summary>
        /// <param name="iPAddress">接続するデバイスのIPアドレス</param>
        /// <param name="httpPortNo">接続するデバイスのポート番号</param>
        /// <returns>実行結果ステータス</returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            //ファ－ムフラッシュ書込み要求アップデート中の電源断があり得るのでfwUpdSt=1でループしない
            //それと、必要なパラメータはSlaveコンペのみなのでCGIのステータスも見ないことにする
            Thread.Sleep(60 * 1000);
            //④カメラ応答確認
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }
    }
}
