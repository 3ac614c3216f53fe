/*
 * Turns the setup data of one camera model into HTTP CGI requests and an FTP file transfer, and
 * reads some device data back into that setup format. The Setdata1, Setdata2 and Setdata3 builders
 * scan text made of KEY,"value" lines and fill parallel arrays of HTTP method, CGI path, parameter
 * string and, for data 2 and 3, a wait-for-reboot flag. The matching UploadSetdata methods then
 * send those entries in order and stop at the first failure. UploadFTPInfo and GetFTPInfo move the
 * device configuration file over FTP, opening the FTP port over HTTP first when the network info
 * says FTP is closed. The remaining overrides rewrite the inherited tables of CGI names, parameter
 * formats, value maps and upload group order.
 */
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Net;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcDocument;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

    /// <summary>
    /// Reads the admin user name, password and ports kept by its base classes. Several overrides
    /// here change the base tables in place, and the changes stay in effect for later calls on the
    /// same instance.
    /// </summary>
    public class CamCtrlSF132 : CamCtrlNF302Latest
    {

        #region メンバ定数

        /// <summary>
        /// Setup-data keys read for image adjustment. Entry i pairs with entry i of
        /// IMAGE_ADJUST_PARAM_132_TBL, so the two tables must keep the same length (16) and order.
        /// "BW," keeps its comma, so only the key followed by a comma matches.
        /// Setdata1ParamToUpload gives it its own line-start search.
        /// </summary>
        private static string[] IMAGE_ADJUST_132_TBL = new string[]
        {
            "WHITEBAL",
            "APERTURE",
            "SENSITIVITY",
            "BLC",
            "ALCELC",
            "MEGASD",
            "SHUTTER",
            "AGC",
            "DNR",
            "CHROMA",
            "PEDESTAL",
            "BW,",
            "DARKCOMP",
            "RVOL",
            "BVOL",
            "FACESD",
        };
        /// <summary>
        /// Parameter names sent to image_adjust, in step with IMAGE_ADJUST_132_TBL by index. For
        /// example, a value found under "APERTURE" (index 1) is sent as "sharpness=&lt;value&gt;",
        /// and one under "FACESD" (index 15) as "sd_face=&lt;value&gt;".
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_132_TBL = new string[]
		{
            "whitebalance",
            "sharpness",
            "slowshutter",
            "blc",
            "alc_elc",
            "sd",
            "shutter",
            "agc",
            "dnr",
            "chroma",
            "pedestal",
            "black_white",
            "dark_revise",
            "rvol",
            "bvol",
            "sd_face",
        };
        /// <summary>
        /// Second image-adjust key list. Its single key is the prefix GetSetdata_Mask writes in
        /// front of the mask text it appends to the setup data, and Setdata1ParamToUpload looks for
        /// exactly this string.
        /// </summary>
        private static string[] IMAGE_ADJUST_132_TBL2 = new string[]
        {
            "CGI_IMAGE_ADJUST_MASKAREA",
        };
        /// <summary>
        /// Parameter prefix paired with the mask key. Because it already contains "mask=set&amp;",
        /// the generated item "mask=set&amp;maskarea=&lt;12 hex digits&gt;" holds two query pairs
        /// in one list entry.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_132_TBL2 = new string[]
		{
            "mask=set&maskarea",
        };

        /// <summary>
        /// Privacy-zone keys: the four corner values of two areas, then the two display modes. They
        /// are paired by index with PRIVACYMODE_PARAM_132_TBL (10 entries each), so "PRVMODE1" at
        /// index 8 becomes "zone1_display".
        /// </summary>
        private static string[] PRIVACYMODE_132_TBL = new string[]
        {
            "PRVULX1",
            "PRVULY1",
            "PRVBRX1",
            "PRVBRY1",
            "PRVULX2",
            "PRVULY2",
            "PRVBRX2",
            "PRVBRY2",
            "PRVMODE1",
            "PRVMODE2",
        };
        /// <summary>
        /// Names used in the single privacymode request. Every privacy key found in the setup data
        /// adds one name=value item, and all items are joined into one parameter string.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_132_TBL = new string[]
		{
            "area1_ulx",
            "area1_uly",
            "area1_brx",
            "area1_bry",
            "area2_ulx",
            "area2_uly",
            "area2_brx",
            "area2_bry",
            "zone1_display",
            "zone2_display",
        };

        /// <summary>
        /// VMD keys: the four corner values for each of four areas (16 entries), then the VMDAREA,
        /// VMDSTATUS and VMDSENSE groups of four, then VMDLIGHTC, 29 in all. They are paired by
        /// index with VMDAREA_PARAM_132_TBL.
        /// </summary>
        private static string[] VMDAREA_132_TBL = new string[]
        {
            "VMDULX1",
            "VMDULY1",
            "VMDBRX1",
            "VMDBRY1",
            "VMDULX2",
            "VMDULY2",
            "VMDBRX2",
            "VMDBRY2",
            "VMDULX3",
            "VMDULY3",
            "VMDBRX3",
            "VMDBRY3",
            "VMDULX4",
            "VMDULY4",
            "VMDBRX4",
            "VMDBRY4",
            "VMDAREA",
            "VMDAREA2",
            "VMDAREA3",
            "VMDAREA4",
            "VMDSTATUS1",
            "VMDSTATUS2",
            "VMDSTATUS3",
            "VMDSTATUS4",
            "VMDSENSE",
            "VMDSENSE2",
            "VMDSENSE3",
            "VMDSENSE4",
            "VMDLIGHTC",
        };
        /// <summary>
        /// Names sent in the single set_vmdarea request built by Setdata1ParamToUpload. The 29
        /// entries must stay aligned with VMDAREA_132_TBL, because the loop runs over the key table
        /// and indexes this one with the same position.
        /// </summary>
        private static string[] VMDAREA_PARAM_132_TBL = new string[]
		{
            "area1_ulx",
            "area1_uly",
            "area1_brx",
            "area1_bry",
            "area2_ulx",
            "area2_uly",
            "area2_brx",
            "area2_bry",
            "area3_ulx",
            "area3_uly",
            "area3_brx",
            "area3_bry",
            "area4_ulx",
            "area4_uly",
            "area4_brx",
            "area4_bry",
            "area1_th",
            "area2_th",
            "area3_th",
            "area4_th",
            "area1_state",
            "area2_state",
            "area3_state",
            "area4_state",
            "area_sens",
            "area_sens2",
            "area_sens3",
            "area_sens4",
            "suspend_ld",
        };
        #endregion

        #region メンバ変数
        /// <summary>
        /// 保存時のiProセットアップファイル名
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// 新規iProセットアップファイル名（デバイス側新規iProセットアップファイル名 (ファイル名のみ)）
        /// </summary>
        protected string m_NewSetupFileName;

        #endregion

        #region プロパティ
        #region 抽象デバイスに対するアクセス プロパティ
        /// <summary>
        /// デバイス及び対象デバイスグループを識別する識別子を取得します
        /// </summary>
        public override int ModelNo
        {
            // A constant, so every instance reports the same value no matter which device it talks
            // to. The value does not depend on any device query.
            get { return 88; }
        }

        #endregion

        #region 派生デバイスに対するアクセス プロパティ
        /// <summary>
        /// 現在のiProカメラセットアップファイル（フルパス）
        /// </summary>
        public string CurSetupFileName
        {
            // Read-only view of the base field m_CurSetupFileName. The two-argument
            // DownloadSetupFile uses the same field as its save name.
            get { return this.m_CurSetupFileName; }
        }
        /// <summary>
        /// 保存時のiProセットアップファイル名
        /// </summary>
        public string SetupFolerName
        {
            // Set to "C:\" by the constructor. UploadFTPInfo changes to this FTP directory before
            // it uploads the setup file.
            get { return this.m_SetupFolerName; }
        }
        /// <summary>
        /// 新規iProセットアップファイル名（デバイス側新規iProセットアップファイル名 (ファイル名のみ)）
        /// </summary>
        public string NewSetupFileName
        {
            // Holds only a file name ("iprosetup.dat"). UploadFTPInfo uses it for the local
            // temporary copy and, through this property, as the remote file name.
            get { return this.m_NewSetupFileName; }
        }
        #endregion
        #endregion

        #region コンストラクタ
        /// <summary>
        /// カメラ制御クラスをインスタンス化します
        /// </summary>
        public CamCtrlSF132()
            : base()
        {
            // If setting the defaults throws, Dispose(true) releases whatever base construction
            // already set up before the exception is rethrown. A constructor that throws returns
            // no object the caller could dispose.
            try
            {
                #region メンバ初期値設定
                m_NewSetupFileName = "iprosetup.dat";	// デバイス側iProセットアップファイル名 (ファイル名のみ)
                m_SetupFolerName = @"C:\";
                #endregion
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }
        #endregion

        #region Modelインスタンスクラス固有 制御メソッド
        #region CamCtrl virtualメソッド オーバーライド
        /// <summary>
        /// i-PROカメラのセットアップファイルをダウンロードし、ファイルとして保存します
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="strWinSavePath">保存先ファイルのフォルダパス（終端はバックスラッシュ (\) ）</param>
        /// <returns>エラーコード</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // The save name comes from the base field, and the call forwards to the same
            // five-argument overload with the same trailing arguments (false, 2) as the overload
            // below.
            string strWinSaveFileName = this.m_CurSetupFileName;

            //	基底クラスのメソッドをコールし、結果を返却します
            return this.DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }
        /// <summary>
        /// i-PROカメラのセットアップファイルをダウンロードし、ファイルとして保存します
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="strWinSavePath">保存先ファイルのフォルダパス（終端はバックスラッシュ (\) ）</param>
        /// <param name="strWinSaveFileName">セットアップファイル名 (フルパス)</param>
        /// <returns>エラーコード</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Passes the caller's save name straight to the five-argument overload of a base
            // class, which does the download and produces the return code.
            return this.DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }
        /// <summary>
        /// 文字列型名カメラ制御データ（TCP値情報）をアップロードします
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="strSetData">アップロードするカメラ制御データ（byte[]型カメラ制御データを文字列に変換したもの）</param>
        /// <returns>エラーコード</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Starts as RET_OK. Every path overwrites it before the finally block reads it to mark
            // the timing line as OK or NG.
            int MethodRet = DeviceCtrl.RET_OK;

            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;
            // Changed to "NG" in finally whenever MethodRet is not a success code, so early
            // returns inside the loop are also recorded as failures.
            string sTimerStart = "OK";// 所要時間計測開始時の状態を「OK」に

            try
            {
                #region ローカル変数
                // コンソールプロトコルクラスの各メソッドの戻り値格納用
                int ret = DeviceCtrl.RET_OK;

                WebResult cgiRes = null;        // http応答情報格納用

                int[] iCGIhttpMethod = null;    // 使用するメソッド
                string[] strCGIName = null;     // アップロードする CGI名
                string[] strCGIParm = null;     // アップロード CGI にセットするパラメータ（1次元）
                #endregion

                // カメラ制御データ１ → CGI変換処理値取得

                #region フォーマット変換処理、送信
                ret = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm); // セットアップファイルから、各CGIとパラメータセットを作る
                // A parse failure is rethrown as AdminConsoleException so the catch below logs it
                // and returns its code unchanged. No request has been sent at this point.
                if (DeviceCtrl.IsSuccess(ret) == false)
                {
                    throw new AdminConsoleException(ret);
                }

                // コンソールプロトコルを作成
                string pswd = this.m_strAdminPassword;
                string userName = this.m_strAdminUserName;
                int portno = this.m_nHttpPortNo;
                // One ProtocolHttp object, built from the admin credentials and HTTP port kept by
                // the base class, carries every request in the loop below.
                ProtocolHttp ph = new ProtocolHttp(ipAddr, portno, userName, pswd);
                int cnt = 0;

                // The loop count comes from strCGIName. Setdata1ParamToUpload fills all three
                // arrays from parallel lists, so they have the same length. When no key matched,
                // the length is 0, and the method goes straight to success without contacting the
                // device.
                int seqCnt = strCGIName.Length;

                for (cnt = 0; cnt < seqCnt; cnt++)
                {
                    // Method code 1 means POST with the parameter string passed separately. Any
                    // other code is sent as a GET of "cgi?param". Setdata1ParamToUpload in this
                    // class only emits 1, so the GET branch serves overrides that emit other
                    // codes.
                    if (1 == iCGIhttpMethod[cnt])
                    {
                        int state = -1;
                        string strRes = string.Empty;
                        // state and strRes are filled by HttpPost and used only in the log line
                        // when the request fails.
                        ret = ph.HttpPost(strCGIName[cnt], string.Empty, strCGIParm[cnt], ref state, ref strRes);
                        // The first failing request ends the method: later entries are not sent,
                        // and entries already sent stay applied on the device. The return inside
                        // try still runs finally, which sees the failure code and marks the timing
                        // line NG.
                        if (false == ph.IsSuccess(ret))
                        {
                            string logText = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            ph.UriText,
                            strCGIName[cnt],
                            strCGIParm[cnt],
                            state,
                            strRes,
                            ph.LastOsError
                            );
                            SharedInstance.AppLog.Write(logText);
                            // The returned code pairs the ErrClsCamSetdata class with the
                            // protocol's return value as the detail.
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, ret);
                            return MethodRet;
                        }
                    }
                    else
                    {
                        // The CGI path and parameters are joined with '?'. For example, path
                        // "/cgi-bin/x" and parameters "a=1&b=2" give the request
                        // "/cgi-bin/x?a=1&b=2".
                        string httpResourceQuery = string.Format("{0}?{1}", strCGIName[cnt], strCGIParm[cnt]);
                        cgiRes = ph.HttpGet(httpResourceQuery, ProtocolHttp.ResponseTypes.AsciiText);

                        // GET failures are judged by the HTTP status code, which also becomes the
                        // detail part of the returned code and appears in the log line with the
                        // response text.
                        if (false == ph.IsSuccess(cgiRes.StatusCode))
                        {
                            string logText = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            ph.UriText,
                            strCGIName[cnt],
                            strCGIParm[cnt],
                            cgiRes.StatusCode,
                            cgiRes.ResponseString,
                            ph.LastOsError
                            );
                            SharedInstance.AppLog.Write(logText);
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, cgiRes.StatusCode);
                            return MethodRet;
                        }
                    }
                }
                #endregion

                // 成功のリザルトをセットする
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);

                // 例外処理
            }
            catch (AdminConsoleException exc)
            {
                // An AdminConsoleException already carries a complete code, such as the builder's
                // result, so it is returned as is after logging.
                this.WriteAppLog(exc);
                MethodRet = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                // Any other exception is logged and reported as ErrClsCamSetdata with ErrUnknown,
                // so callers always get a code rather than an exception.
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                if (DeviceCtrl.IsSuccess(MethodRet) == false)
                {
                    sTimerStart = "NG";
                }

                // 所要時間計測ストップウォッチの終了
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定1アップロード: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sTimerStart);
            }
            return MethodRet;
        }
        /// <summary>
        /// カメラ制御データ１（FTP値情報）をアップロードします
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="getsyscfgData">アップロードするセットアップファイルのデータ</param>
        /// <param name="strFileDataAll">セットアップファイルの行データ</param>
        /// <param name="camNwInfo">カメラネットワーク情報, IPの比較に使用</param>
        /// <returns>エラーコード</returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;

            #region ローカル変数
            int ret = DeviceCtrl.RET_OK;
            ProtocolFtpExt ftp = null;

            string saveFileName = string.Empty;    // カレント ファイル名
            string targetFolder = string.Empty;    // ディレクトリ名

            // Records whether this method fetched the network info itself. Only then does finally
            // close the FTP port; the upload-failure path below closes it whenever CanAccessFtp is
            // false, even for caller-supplied info.
            bool needToDispose = false;

            int MethodRet = DeviceCtrl.RET_OK;
            Stream sFile = null;

            #endregion

            // コンソールプロトコルを作成
            string pswd = this.m_strAdminPassword;
            string userName = this.m_strAdminUserName;
            int portno = this.m_nHttpPortNo;
            // The HTTP object is used only to read network info and to open or close the FTP port.
            // The file itself goes through ProtocolFtpExt.
            ProtocolHttp ph = new ProtocolHttp(ipAddr, portno, userName, pswd);

            saveFileName = string.Empty;
            targetFolder = string.Empty;

            try
            {
                #region フォーマット変換、送信 処理
                // アップロード・ファイルのローカルの保管場所，ディレクトリ名
                targetFolder = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()));

                // デバイスアップロード用ファイル名
                saveFileName = string.Format(@"\" + this.m_NewSetupFileName);

                // The local working folder is DataPath followed by a folder named after the device
                // address, so each device gets its own folder. CreateDirectory also creates any
                // missing parent folders.
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }

                // The bytes are written only when no file of that name exists yet. An existing
                // file is uploaded as found and getsyscfgData is ignored. A null getsyscfgData
                // produces an empty file.
                if (!File.Exists(targetFolder + saveFileName))
                {
                    //ファイルを新規作成して開く
                    sFile = new FileStream(targetFolder + saveFileName, FileMode.Create, FileAccess.ReadWrite);

                    if (getsyscfgData != null)
                    {
                        for (int index = 0; index < getsyscfgData.Length; index++)
                        {
                            sFile.WriteByte(getsyscfgData[index]);
                        }
                    }

                    // Closed before the FTP upload reads the same path. The finally block deletes
                    // this file whatever the outcome.
                    sFile.Close();
                }
                #endregion
                // Without caller-supplied network info, it is downloaded here, and if FTP is
                // reported as not accessible the port is opened over HTTP. Failures at either step
                // throw codes in ErrClsNetwork or ErrClsPortControl.
                if (null == camNwInfo)
                {
                    needToDispose = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(ph);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsNetwork, ret));
                    }
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        ret = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, ph);
                        if (DeviceCtrl.IsSuccess(ret) == false)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsPortControl, ret));
                        }
                    }
                }

                #region FTP制御クラスインスタンス化
                // FTP制御クラスをインスタンス化
                ftp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);

                // Connects with the FTP port number and the admin credentials read through
                // properties. A failed connect throws an ErrClsFtpConn code, and finally then
                // closes the port if this method opened it.
                ret = ftp.Connect();
                if (false == ftp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsFtpConn, ret));
                }
                #endregion

                // Changes to m_SetupFolerName. A CTRLRESPONSE_CWD_UNAVAILABLE reply is tolerated:
                // the connection is dropped and the method goes on to UploadFile. Any other
                // failure throws ErrClsFtpCwd.
                ret = ftp.ChangeDirectory(this.m_SetupFolerName);
                if (false == ftp.IsSuccess(ret))
                {
                    if (ProtocolFtpExt.CTRLRESPONSE_CWD_UNAVAILABLE != ret)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsFtpCwd, ret));
                    }

                    ftp.Disconnect();
                }

                // アップロード呼び出し
                ret = ftp.UploadFile(targetFolder + saveFileName, this.NewSetupFileName);

                // On an upload failure the method logs the device address and FTP code,
                // disconnects, closes the FTP port when FTP was not accessible, and returns an
                // ErrClsFtpUpload code.
                if (false == ftp.IsSuccess(ret))
                {
                    SharedInstance.AppLog.Write(
                        string.Format(
                        "Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                        ConvertIp.ToString(ipAddr.GetAddressBytes()),
                        ret));
                    ftp.Disconnect();

                    // ポートクローズ (FTP)
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // The result of this ClosePort is not checked on this path. Finally may
                        // still try again, depending on the base class's opened-port array.
                        this.ClosePort(DeviceCtrl.UriSchemes.Ftp, ph);
                    }
                    int rsltErrDllRtnCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsFtpUpload, ret);

                    MethodRet = rsltErrDllRtnCd;

                    // Returning from inside try still runs finally, so the local copy and its
                    // empty folder are removed here too.
                    return MethodRet;
                }

                ftp.Disconnect();

                // After a successful upload the method blocks in WaitForReboot, at least about 60
                // seconds in this class unless the abort flag is set, and ignores its result.
                this.WaitForReboot();

                #region 成功のリザルトをセットする
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
                #endregion
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                MethodRet = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // Covers exits through exceptions after Connect, when the connection may still be
                // open. IsConnected keeps an already closed connection from being closed twice.
                if (null != ftp)
                {
                    //	接続中フラグがtrueであるならば
                    if (true == ftp.IsConnected)
                    {
                        //	 FTPサーバから切断します
                        ftp.Disconnect();
                    }
                }

                // ポートクローズ (FTP)
                if ((true == needToDispose) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))
                {
                    // Element 1 of the base class's opened-port array decides whether a close is
                    // needed. A failed close here replaces MethodRet, even when the upload itself
                    // succeeded.
                    bool isPortFTPOpend = m_OpenedPortStateArry[1];
                    if (true == isPortFTPOpend)
                    {
                        int rsltErr = ClosePort(DeviceCtrl.UriSchemes.Ftp, ph);
                        if (false == DeviceCtrl.IsSuccess(rsltErr))
                        {
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsPortControl, rsltErr);
                        }
                    }
                }

                // The local copy is removed whatever the outcome, and its folder too when nothing
                // else is left in it.
                if ((!string.IsNullOrEmpty(targetFolder + saveFileName))
                    && (true == File.Exists(targetFolder + saveFileName)))
                {
                    File.Delete(targetFolder + saveFileName);

                    // ディレクトリ（フォルダ）の削除
                    if (true == Directory.Exists(targetFolder) && Directory.GetFileSystemEntries(targetFolder).Length == 0)
                    {
                        Directory.Delete(targetFolder);
                    }
                }

                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(MethodRet)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】FTPデータ設定アップロード: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sResult);
            }

            return MethodRet;
        }
        /// <summary>
        /// カメラ制御データ2（渡された文字列から作成したほか情報データ）をアップロードします
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="strSetData">アップロードするカメラ制御データ（byte[]型カメラ制御データを文字列に変換したもの）</param>
        /// <returns>エラーコード</returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Same flow as UploadSetdata1, with one addition: after any entry flagged in breboot
            // succeeds, the method waits for the device to restart before sending the next entry.
            int MethodRet = DeviceCtrl.RET_OK;

            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;
            string sTimerStart = "OK";// 所要時間計測開始時の状態を「OK」に

            try
            {
                #region ローカル変数 (コンソールプロトコルクラスの各メソッドの戻り値格納用)
                int ret = DeviceCtrl.RET_OK;

                int[] iCGIhttpMethod = null;    // 使用するメソッド
                string[] strCGIName = null;     // アップロードする CGI名
                string[] strCGIParm = null;     // アップロード CGI にセットするパラメータ（1次元）,データのアップロード及びリクエスト内容を示すCGIパラメータ
                // Parallel to the other three arrays. A true entry makes the loop call
                // WaitForReboot after that request succeeds.
                bool[] breboot = null;

                WebResult cgiRes = null;        // http応答情報格納用
                #endregion

                #region フォーマット変換処理、送信
                // カメラ制御データ２ → CGI変換処理値取得
                ret = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo); // セットアップファイルから、各CGIとパラメータセットを作る
                // camNwInfo is handed to the builder so it can compare the requested network speed
                // with the current one. A builder failure is thrown and returned unchanged.
                if (DeviceCtrl.IsSuccess(ret) == false)
                {
                    throw new AdminConsoleException(ret);
                }

                // コンソールプロトコルを作成
                string pswd = this.m_strAdminPassword;
                string userName = this.m_strAdminUserName;
                int portno = this.m_nHttpPortNo;
                ProtocolHttp ph = new ProtocolHttp(ipAddr, portno, userName, pswd);
                int cnt = 0;

                int seqCnt = strCGIName.Length;
                for (cnt = 0; cnt < seqCnt; cnt++)
                {
                    if (1 == iCGIhttpMethod[cnt])
                    {
                        int state = -1;
                        string strRes = string.Empty;
                        ret = ph.HttpPost(strCGIName[cnt], string.Empty, strCGIParm[cnt], ref state, ref strRes);
                        if (false == ph.IsSuccess(ret))
                        {
                            string logText = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            ph.UriText,
                            strCGIName[cnt],
                            strCGIParm[cnt],
                            state,
                            strRes,
                            ph.LastOsError
                            );
                            SharedInstance.AppLog.Write(logText);
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, ret);
                            return MethodRet;
                        }
                        // The wait runs only after a successful request, and its return code is
                        // ignored. In Setdata2ParamToUpload only the network speed change is
                        // flagged, so only that request is followed by a wait.
                        if (true == breboot[cnt])
                            this.WaitForReboot();
                    }
                    else
                    {
                        string httpResourceQuery = string.Format("{0}?{1}", strCGIName[cnt], strCGIParm[cnt]);
                        cgiRes = ph.HttpGet(httpResourceQuery, ProtocolHttp.ResponseTypes.AsciiText);
                        if (false == ph.IsSuccess(cgiRes.StatusCode))
                        {
                            string logText = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            ph.UriText,
                            strCGIName[cnt],
                            strCGIParm[cnt],
                            cgiRes.StatusCode,
                            cgiRes.ResponseString,
                            ph.LastOsError
                            );
                            SharedInstance.AppLog.Write(logText);
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, cgiRes.StatusCode);
                            return MethodRet;
                        }
                        // The GET branch follows the same rule: it waits only after success and
                        // only for flagged entries.
                        if (true == breboot[cnt])
                            this.WaitForReboot();
                    }
                }
                #endregion

                // 成功のリザルトをセットする
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);

                // 例外処理
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                MethodRet = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                if (DeviceCtrl.IsSuccess(MethodRet) == false)
                {
                    sTimerStart = "NG";
                }

                // 所要時間計測ストップウォッチの終了
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定2アップロード: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sTimerStart);

            }
            return MethodRet;
        }

        /// <summary>
        /// カメラ制御データ3（渡された文字列から作成したほか情報データ）をアップロードします
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="strSetData">アップロードするカメラ制御データ（byte[]型カメラ制御データを文字列に変換したもの）</param>
        /// <returns>エラーコード</returns>
        public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Same request loop as UploadSetdata2. mergeFlg goes to the builder, which in this
            // class produces entries only when bit 0 is set.
            int MethodRet = DeviceCtrl.RET_OK;

            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;
            string sTimerStart = "OK";// 所要時間計測開始時の状態を「OK」に

            try
            {
                // ローカル変数
                int ret = DeviceCtrl.RET_OK;                // コンソールプロトコルクラスの各メソッドの戻り値格納用

                int[] iCGIhttpMethod = null;    // 使用するメソッド
                string[] strCGIName = null;     // アップロードする CGI名
                string[] strCGIParm = null;     // アップロード CGI にセットするパラメータ（1次元）,データのアップロード及びリクエスト内容を示すCGIパラメータ
                bool[] breboot = null;

                WebResult cgiRes = null;        // http応答情報格納用

                // カメラ制御データ３ → CGI変換処理値取得
                ret = Setdata3ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo, mergeFlg); // セットアップファイルから、各CGIとパラメータセットを作る
                // A builder failure is thrown here, so the device receives nothing.
                if (DeviceCtrl.IsSuccess(ret) == false)
                {
                    throw new AdminConsoleException(ret);
                }

                // コンソールプロトコルを作成
                string pswd = this.m_strAdminPassword;
                string userName = this.m_strAdminUserName;
                int portno = this.m_nHttpPortNo;
                ProtocolHttp ph = new ProtocolHttp(ipAddr, portno, userName, pswd);
                int cnt = 0;

                int seqCnt = strCGIName.Length;
                for (cnt = 0; cnt < seqCnt; cnt++)
                {
                    if (1 == iCGIhttpMethod[cnt])
                    {
                        int state = -1;
                        string strRes = string.Empty;
                        ret = ph.HttpPost(strCGIName[cnt], string.Empty, strCGIParm[cnt], ref state, ref strRes);
                        if (false == ph.IsSuccess(ret))
                        {
                            string logText = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            ph.UriText,
                            strCGIName[cnt],
                            strCGIParm[cnt],
                            state,
                            strRes,
                            ph.LastOsError
                            );
                            SharedInstance.AppLog.Write(logText);
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, ret);
                            return MethodRet;
                        }
                        // The entries built by Setdata3ParamMergeFlgToUpload in this class are all
                        // flagged false, so these waits run only for entries an override flags
                        // true.
                        if (true == breboot[cnt])
                            this.WaitForReboot();
                    }
                    else
                    {
                        string httpResourceQuery = string.Format("{0}?{1}", strCGIName[cnt], strCGIParm[cnt]);
                        cgiRes = ph.HttpGet(httpResourceQuery, ProtocolHttp.ResponseTypes.AsciiText);
                        if (false == ph.IsSuccess(cgiRes.StatusCode))
                        {
                            string logText = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            ph.UriText,
                            strCGIName[cnt],
                            strCGIParm[cnt],
                            cgiRes.StatusCode,
                            cgiRes.ResponseString,
                            ph.LastOsError
                            );
                            SharedInstance.AppLog.Write(logText);
                            MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, cgiRes.StatusCode);
                            return MethodRet;
                        }
                        if (true == breboot[cnt])
                            this.WaitForReboot();
                    }
                }

                // 成功のリザルトをセットする
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);

            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                MethodRet = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                MethodRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                if (DeviceCtrl.IsSuccess(MethodRet) == false)
                {
                    sTimerStart = "NG";
                }

                // 所要時間計測ストップウォッチの終了
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定3アップロード: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sTimerStart);
            }
            return MethodRet;
        }
        #endregion

        #region CamCtrl CGI送受信処理 オーバーライド
        /// <summary>
        /// ソフトウェアアップデートが完了するまでデバイスを制御して待ちます
        /// </summary>
        /// <param name="iPAddress">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="httpPortNo">接続に使用するポート番号</param>
        /// <param name="userName">認証に使用するユーザ名</param>
        /// <param name="password">認証に使用するパスワード</param>
        /// <returns>エラーコード</returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            //	固定で60秒待ちます
            Thread.Sleep(60000);

            // The fixed 60000 ms sleep runs first, so this override always takes at least a minute
            // before the base check starts. The thread is blocked during that time and the abort
            // flag is not checked.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }
        #endregion

        #region カメラ操作
        /// <summary>
        /// カメラ装置が再起動完了するまで待ちます
        /// </summary>
        /// <returns>カメラ再起動完了 : SUCCEED 
        ///		カメラが再起動しなかった : &lt; 0</returns>
        protected override int WaitForReboot()
        {
            //	60秒間ポーリングします
            for (int itnCnt = 0; itnCnt < 60; itnCnt++)
            {
                //	中断フラグチェック
                if (CamCtrl.m_IsAbort == true)
                {
                    // An abort returns at once with the Success class and the Reset detail,
                    // without running the base wait.
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF132)");
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Reset);
                }

                //	1秒待ちます
                Thread.Sleep(1000);
            }

            // Without an abort, about 60 seconds pass (60 checks, one second apart) before the
            // base wait runs. The flag is checked before each sleep, so an abort raised during the
            // last sleep is not seen by this loop.
            return base.WaitForReboot();
        }
        #endregion
        #endregion

        #region modelクラス固有 CGIパラメータ作成メソッド

        #region protected

        /// <summary>
        /// generates the CGI name and CGI parameter table.
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();

            // Added after the base table is built. ChangeToMpegH264CGI later overwrites this entry
            // with the h264_rtsp_mode2 form whenever Mpeg texts are created.
            this.m_UploadCgiParmNameTable.Add(CamCtrl.eCamParamKinds.CamParmMpegRtspMode2, "rtsp_mode2={0}");

            return;
        }

        /// <summary>
        /// generates the sequence of the CGIs which upload the device configuration.
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // Generates the base sequence.
            base.CreateUploadCgiSequence();

            #region MpegCgi
            // Runs after the base sequence exists and replaces each Mpeg group in place, so its
            // position in the sequence is kept.
            int kind;
            int kindCount = this.m_CgiCamGroupKindTable.Count;

            for (kind = 0; kind < kindCount; kind++)
            {
                if (CamCtrl.UploadGroupType.Mpeg == this.m_CgiCamGroupKindTable[kind].GroupType)
                {
                    // Three entries in a fixed order: CamCgiMpeg, CamCgiMpeg2, then
                    // CamCgiMpegRtsp. Each has its own error class and text builder.
                    CgiCamInfo[] cgis = new CgiCamInfo[3];

                    // DO NOT CHANGE ORDER
                    // set_h264 -> set_h264_2
                    cgis[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg, true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg, new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextMpeg));
                    cgis[1] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2, true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg2, new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextMpeg2));
                    cgis[2] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpegRtsp, true, DeviceCtrl.eErrClasses.ErrClsCgiMpegRtsp, new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextMpegRtsp));

                    // The whole group object is replaced, so any Mpeg entries the base had put in
                    // it are dropped.
                    this.m_CgiCamGroupKindTable[kind] = new CgiCamGroupKind(CamCtrl.UploadGroupType.Mpeg, cgis);
                }
            }
            #endregion
            #region AlarmCgi
            // One-entry Alarm group, built with the CgiCamInfo overload that takes two flags.
            // Inserting it at index 0 after the Mpeg loop shifts every other group back by one.
            CgiCamInfo[] cgiArray = new CgiCamInfo[]
			{
				new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiImageCaptureMode, true, true, DeviceCtrl.eErrClasses.ErrClsCgiImageCaptureMode, new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextJpegImageCaptureMode)),
			};
            // CgiImageCaptureModeはアラーム画像JPEGサイズとモードを同時に設定するため、最初に送信する
            this.m_CgiCamGroupKindTable.Insert(0, new CgiCamGroupKind(CamCtrl.UploadGroupType.Alarm, cgiArray));
            #endregion
        }
        /// <summary>
        /// カメラ制御データ１のFTPワークを作成
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="strWinSavePath">保存先ファイルのフォルダパス（終端はバックスラッシュ (\) ）</param>
        /// <param name="strWinSaveFileName">セットアップファイル名 (フルパス)</param>
        /// <param name="camNwInfo">カメラネットワーク情報, IPの比較に使用</param>
        /// <returns>エラーコード</returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;

            int RetMethodVal = DeviceCtrl.RET_OK;

            int ret = DeviceCtrl.RET_OK;
            ProtocolFtpExt objFtp = null;
            LogInfoFtp objLogInfo = null;
            // Lists FTP codes that DownloadFtpFolder should accept. It is used only in the folder
            // branch.
            int[] succesIf = null;

            // As in UploadFTPInfo, finally closes the FTP port only when this method downloaded
            // the network info and opened the port itself.
            bool needToDispose = false;
            //	コンソールプロトコルを作成
            string strPswd = this.m_strAdminPassword;
            string strUserName = this.m_strAdminUserName;
            int nPortNo = this.m_nHttpPortNo;
            ProtocolHttp ph = new ProtocolHttp(ipAddr, nPortNo, strUserName, strPswd);

            try
            {
                // 取得するデバイス側ファイル情報
                objLogInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", @"system.cfg", @"C_Drive");

                #region FTPワークフォルダを作成
                // FTPワークフォルダを作成する
                if (false == Directory.Exists(strWinSavePath))
                {
                    // CreateDirectory also creates missing parent folders, so a nested
                    // strWinSavePath works on first use.
                    Directory.CreateDirectory(strWinSavePath);
                }
                #endregion
                // Without caller-supplied network info, it is downloaded here, and the FTP port is
                // opened over HTTP if FTP is reported as not accessible. Each failure throws with
                // its own error class.
                if (null == camNwInfo)
                {
                    needToDispose = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(ph);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsNetwork, ret));
                    }
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        ret = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, ph);
                        if (DeviceCtrl.IsSuccess(ret) == false)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsPortControl, ret));
                        }
                    }
                }

                #region FTPクラス設定
                // FTP制御クラスをインスタンス化
                objFtp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                #endregion

                #region 接続
                // FTPサーバへ接続
                ret = objFtp.Connect();
                if (false == objFtp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsFtpConn, ret));
                }
                #endregion

                #region フォルダ移動
                succesIf = new int[] { ProtocolFtpExt.CTRLRESPONSE_CWD_UNAVAILABLE };
                // The directory change is skipped when the LogInfoFtp drive name is empty or ".".
                // A CWD_UNAVAILABLE reply drops the connection and processing continues. Other
                // replies throw ErrClsFtpCwd.
                if (false == string.IsNullOrEmpty(@objLogInfo.DriveName) && @"." != objLogInfo.DriveName)
                {
                    ret = objFtp.ChangeDirectory(@objLogInfo.DriveName);
                    if (false == objFtp.IsSuccess(ret))
                    {
                        if (ProtocolFtpExt.CTRLRESPONSE_CWD_UNAVAILABLE != ret)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsFtpCwd, ret));
                        }

                        objFtp.Disconnect();
                    }
                }
                #endregion

                #region ファイル移動
                // With the UnitTypes.File object created above, the else branch is the one that
                // runs. The folder branch applies only when UnitType reports Folder.
                if (LogInfoFtp.UnitTypes.Folder == objLogInfo.UnitType)
                {
                    // フォルダのダウンロード
                    RetMethodVal = this.DownloadFtpFolder(objFtp, objLogInfo.FolderName, System.IO.Path.Combine(strWinSavePath, objLogInfo.SaveFolderName), succesIf);
                    if ((false == DeviceCtrl.IsSuccess(RetMethodVal))
                        && (ProtocolFtpExt.CTRLRESPONSE_CWD_UNAVAILABLE != DeviceCtrl.GetDllErrDetail(RetMethodVal)))
                    {
                        throw new AdminConsoleException(RetMethodVal);
                    }
                }
                else
                {
                    // Formatting with "{0}" returns the file name unchanged, so the remote path is
                    // the LogInfoFtp file name as given.
                    string fullCamFilePath = string.Format(@"{0}", objLogInfo.FileName);
                    // For example, a save name "cam01" becomes "cam01.dat", stored at
                    // Path.Combine(strWinSavePath, "cam01.dat"). If the name is a rooted path,
                    // Path.Combine returns it and ignores strWinSavePath.
                    string winSaveFileName = string.Format(@"{0}.dat", strWinSaveFileName);
                    ret = objFtp.DownloadFile(fullCamFilePath, System.IO.Path.Combine(strWinSavePath, winSaveFileName));
                    // A failure whose detail, taken with GetDllErrDetail, equals CWD_UNAVAILABLE
                    // is accepted, and the method still reports success. Any other failure code is
                    // thrown as is.
                    if ((false == objFtp.IsSuccess(ret))
                        && (ProtocolFtpExt.CTRLRESPONSE_CWD_UNAVAILABLE != DeviceCtrl.GetDllErrDetail(ret)))
                    {
                        throw new AdminConsoleException(ret);
                    }
                }
                #endregion

                #region 切断
                // Disconnects on the normal path. Finally checks IsConnected, so this connection
                // is not closed a second time.
                objFtp.Disconnect();
                #endregion

                #region カメラ制御データ１FTPワークの書込処理
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);

                #endregion
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                // Unexpected exceptions use ErrClsCamGet here, while the upload methods use
                // ErrClsCamSetdata.
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamGet, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                if (null != objFtp)
                {
                    //	接続中フラグがtrueであるならば
                    if (true == objFtp.IsConnected)
                    {
                        //	 FTPサーバから切断します
                        objFtp.Disconnect();
                    }
                }

                // Closes the port only when this method opened the network info itself, FTP was
                // not accessible, and element 1 of the opened-port array is set. A close failure
                // replaces the result.
                if ((true == needToDispose) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))
                {
                    bool isPortFTPOpened = this.m_OpenedPortStateArry[1];
                    if (true == isPortFTPOpened)
                    {
                        int rsltErrDetail = ClosePort(DeviceCtrl.UriSchemes.Ftp, ph);
                        if (false == DeviceCtrl.IsSuccess(rsltErrDetail))
                        {
                            RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsPortControl, rsltErrDetail);
                        }
                    }
                }

                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(RetMethodVal)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】FTPサーバー設定情報取得: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sResult);
            }
            return RetMethodVal;
        }
        /// <summary>
        /// カメラ制御データ２用カメラ制御データ取得（LastImage）
        /// </summary>
        /// <param name="ipAddr">対象装置のIPv4アドレスを設定した構造体</param>
        /// <param name="resData">カメラ制御データ</param>
        /// <returns>エラーコード</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;

            int RetMethodVal = DeviceCtrl.RET_OK;

            try
            {
                // コンソールプロトコルクラスの各メソッドの戻り値格納用
                WebResult cgiRes = null;    // http応答情報格納用

                // コンソールプロトコルを作成
                string strPswd = this.m_strAdminPassword;
                string strUserName = this.m_strAdminUserName;
                int nPortNo = this.m_nHttpPortNo;

                ProtocolHttp ph = new ProtocolHttp(ipAddr, nPortNo, strUserName, strPswd);
                // Requests the image_adjust page with mask=start and searches its text for the
                // mask value.
                cgiRes = ph.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.AsciiText);
                if (ph.IsSuccess(cgiRes.StatusCode) == false)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamGet, cgiRes.StatusCode));
                }

                // 取得したマスク値をresDataに連結

                string copiedCgiResString = string.Copy(cgiRes.ResponseString);
                int startIndex = 0;
                int tempIdxKeyword = 0;
                int subLength = 0;
                string maskareaString = string.Empty;

                Encoding encoding = Encoding.UTF8;

                // The text between "var sMaskArea=" and the next ";" is taken verbatim, quotes
                // included. For example, var sMaskArea="0101"; gives "0101" with its quotes, so
                // the appended line has the KEY,"value" layout that Setdata1ParamToUpload reads.
                tempIdxKeyword = copiedCgiResString.IndexOf("var sMaskArea=", startIndex);
                subLength = tempIdxKeyword + "var sMaskArea=".Length;
                string subText = copiedCgiResString.Substring(subLength, copiedCgiResString.IndexOf(";", subLength) - subLength);
                // No line break is added. When this text is last in the data,
                // Setdata1ParamToUpload finds no newline after it and measures the value up to the
                // closing quote instead.
                maskareaString = "CGI_IMAGE_ADJUST_MASKAREA," + subText;

                byte[] bytesDataArray = new byte[encoding.GetByteCount(maskareaString)];
                bytesDataArray = encoding.GetBytes(maskareaString);

                // The new array holds resData followed by the mask text. For example, 100 existing
                // bytes and 25 mask bytes give 125. resData must not be null; a null array throws
                // and ends as ErrClsCamGet with ErrUnknown.
                byte[] array = new byte[resData.Length + bytesDataArray.Length];

                for (int idx = 0; idx < resData.Length; idx++)
                {
                    array[idx] = resData[idx];
                }

                for (int idx = 0; idx < bytesDataArray.Length; idx++)
                {
                    array[resData.Length + idx] = bytesDataArray[idx];
                }


                // Only here does the caller's reference change. Any failure before this point
                // leaves resData as it was.
                resData = array;

                #region 成功のリザルトをセットする
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
                #endregion
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamGet, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(RetMethodVal)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定2のマスク値データ取得: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sResult);
            }
            return RetMethodVal;
        }
        /// <summary>
        /// カメラ制御データ３用カメラ制御データ取得
        /// </summary>
        /// <param name="numData">取得したカメラ制御データのデータ数</param>
        /// <param name="addData">取得したカメラ制御データの先頭アドレス</param>
        /// <param name="sizeData">取得したカメラ制御データの数[単位:byte]</param>
        /// <param name="resData">カメラ制御データ</param>
        /// <returns>エラーコード</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData,
                    ref byte[] sizeData, ref byte[] resData)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;

            int RetMethodVal = DeviceCtrl.RET_OK;

            // Built before the try block, so an exception from this constructor reaches the caller
            // instead of becoming a return code.
            ProtocolHttp ph = new ProtocolHttp(ipAddr, this.HttpPortNo, this.AdminUserName, this.AdminPassword);

            try
            {
                // コンソールプロトコルクラスの各メソッドの戻り値格納用
                WebResult cgiRes = null;    // http応答情報格納用

                // The device is read only while the shared counter is below 1. This method reads
                // m_GetCamEvrProcCnt but never changes it. It sets the flag true on the read path
                // and false on the other path.
                if (m_GetCamEvrProcCnt < 1)
                {
                    this.m_GetCamEvrProcFlg = true;

                    string sAddress = "";
                    string sSize = "";

                    // カメラ設定から、アドレス値・サイズ値を取得
                    PropCameraSF132 objCamera = new PropCameraSF132();
                    // PropCameraSF132 supplies the address and size strings for the current
                    // counter value. If it cannot, the counter value becomes the detail of an
                    // ErrClsCamGet code.
                    if (false == objCamera.CamEvrAddrSizeGet(this.m_GetCamEvrProcCnt, ref sAddress, ref sSize))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamGet, this.m_GetCamEvrProcCnt));
                    }

                    // The address and size strings go into the query unchanged, so they must
                    // already be in the form the device expects.
                    string _getParam = string.Format(@"/cgi-bin/cam_evr?mode=re&add={0}&size={1}", sAddress, sSize);

                    cgiRes = ph.HttpGet(_getParam, ProtocolHttp.ResponseTypes.AsciiText);
                    if (ph.IsSuccess(cgiRes.StatusCode) == false)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamGet, cgiRes.StatusCode));
                    }

                    // 取得したカメラ部データを３つの値に分割し、それぞれ引き数に設定
                    int startIndex = 0;
                    int tempIdxKeyword = 0;
                    int subIndexLength = 0;
                    int subIndexSize = 0;
                    int subLength = 0;

                    Encoding encoding = Encoding.UTF8;

                    string tmpCgiResString = cgiRes.ResponseString;

                    // カメラ制御データ:プロトコルに渡す識別コード(2byte)
                    tempIdxKeyword = tmpCgiResString.IndexOf("var sAddress", startIndex);
                    // The value starts right after `var sAddress = "`, which is 16 characters, and
                    // ends at the next quote. For example, var sAddress = "0A10"; yields "0A10".
                    subIndexLength = tempIdxKeyword + "var sAddress = \"".Length;
                    subIndexSize = tmpCgiResString.IndexOf("\"", subIndexLength) - subIndexLength;

                    // The value is parsed as hex through Int16 and then cast. Up to four hex
                    // digits are taken as a bit pattern, so "FFFF" parses to -1 and the cast gives
                    // 65535. Five or more digits overflow and end as ErrUnknown.
                    System.UInt16 sAddressValue = (System.UInt16)System.Int16.Parse(tmpCgiResString.Substring(subIndexLength, subIndexSize), System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] bufSaddress = System.BitConverter.GetBytes(sAddressValue);

                    // アドレス値を逆順に変換
                    byte[] reverseBufSaddress = new byte[bufSaddress.Length];

                    // Reverses BitConverter's byte order. On a little-endian machine, 0x0A10 goes
                    // from {0x10, 0x0A} to {0x0A, 0x10}, so addData holds the high byte first.
                    for (int idx = 0; idx < reverseBufSaddress.Length; idx++)
                    {
                        reverseBufSaddress[idx] = bufSaddress[bufSaddress.Length - idx - 1];
                    }
                    addData = reverseBufSaddress;

                    // カメラ制御データ:プロトコルに渡すデータ長(2byte)
                    tempIdxKeyword = tmpCgiResString.IndexOf("var sSize", tempIdxKeyword + 1);
                    // The search starts after the address keyword, so sSize must come after
                    // sAddress in the response, and sData after sSize. The prefix `var sSize = "`
                    // is 13 characters long.
                    subIndexLength = tempIdxKeyword + "var sSize = \"".Length;
                    subIndexSize = tmpCgiResString.IndexOf("\"", subIndexLength) - subIndexLength;

                    System.UInt16 sSizeValue = (System.UInt16)System.Int16.Parse(tmpCgiResString.Substring(subIndexLength, subIndexSize), System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] bufsizeData = System.BitConverter.GetBytes(sSizeValue);

                    // Unlike the address, the size bytes are not reversed and stay in
                    // BitConverter's machine order.
                    sizeData = bufsizeData;

                    // １６ビット値データ(文字列)をカメラ制御データに変換する;
                    tempIdxKeyword = tmpCgiResString.IndexOf("var sData", tempIdxKeyword + 1);

                    // The sData text is copied as UTF-8 bytes of its characters. It is not decoded
                    // from hex here.
                    subLength = tempIdxKeyword + "var sData = \"".Length;

                    int subIndex = cgiRes.ResponseString.IndexOf("\"", subLength);

                    string bufRes = cgiRes.ResponseString.Substring(subLength, subIndex - subLength);

                    byte[] bytesDataArray = new byte[encoding.GetByteCount(bufRes)];
                    bytesDataArray = encoding.GetBytes(bufRes);

                    resData = bytesDataArray;

                    // 取得したカメラ部データのデータ数を設定;
                    System.UInt16 numInt = (System.UInt16)System.Int16.Parse("1", System.Globalization.NumberStyles.AllowHexSpecifier);
                    // The data count is always 1 ("1" read as hex), stored as the two BitConverter
                    // bytes of a UInt16.
                    byte[] numByte = System.BitConverter.GetBytes(numInt);
                    numData = numByte;
                }
                else
                {
                    // On this path the ref parameters are left untouched and success is returned.
                    // The return inside try still runs finally, which writes the timing line.
                    this.m_GetCamEvrProcFlg = false;

                    // set return value
                    RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
                    return RetMethodVal;
                }

                #region 成功のリザルトをセットする
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
                #endregion
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamGet, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(RetMethodVal)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】カメラ部データ取得: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + sResult);
            }
            return RetMethodVal;
        }
        #endregion

        #region protected / virtual
        /// <summary>
        /// カメラ制御データ１用のCGIパラメータを作成
        /// </summary>
        /// <param name="strSetData">カメラ制御データ</param>
        /// <param name="iCGIhttpMethod">使用するメソッド</param>
        /// <param name="strCGIName">アップロードする CGI名</param>
        /// <param name="strCGIParm">アップロード CGI にセットするパラメータ（1次元）</param>
        /// <returns>エラーコード</returns>
        protected virtual int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;

            int RetMethodVal = DeviceCtrl.RET_OK;

            #region カメラ制御データ１→CGI送信データ変換処理
            try
            {
                // Counts blocks, not entries: the image-adjust block adds three entries but counts
                // once. The count only decides whether the lists are copied out; the array lengths
                // come from the lists.
                int cgiCnt = 0;         // 作成するCGIの数管理用

                // カメラデータの取得処理
                int ctrlDataPos = 0;    // ctrlDataBuf参照用インデックス変数

                #region デバイス変換テーブルの初期化

                // List's Initialize
                List<string> tmpValue = new List<string>();

                // Parallel lists with one entry per request. Every block adds to all three
                // together, so index i refers to the same request in each.
                List<int> _iCGIhttpMethod = new List<int>();        // 使用するメソッド
                List<string> _strCGIName = new List<string>();      // アップロードする CGI名
                List<string> _strCGIParm = new List<string>();      // アップロード CGI にセットするパラメータ（1次元）

                #endregion


                #region Upside down

                #region Upside down
                ctrlDataPos = 0;
                // UPSIDEDOWN takes its first occurrence anywhere in the text. The value starts
                // after `UPSIDEDOWN,"`, which is 12 characters.
                ctrlDataPos = strSetData.IndexOf("UPSIDEDOWN", 0);
                if (ctrlDataPos >= 0)
                {
                    int tempCtrlDataIdxKeyword = ctrlDataPos + "UPSIDEDOWN,\"".Length;
                    // The value length is the newline index minus the start, minus 2, which drops
                    // the closing quote and carriage return. For `UPSIDEDOWN,"on"\r\n` at index 0:
                    // the start is 12, "\n" is at 16, and 16 − 14 = 2, giving "on".
                    int iTblShotterLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                    // When no newline follows (the last line of the text), IndexOf returns −1 and
                    // the length comes out negative, so the closing quote marks the end instead.
                    if (iTblShotterLength < 0)
                        iTblShotterLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;
                    string udValue;
                    udValue = strSetData.Substring(tempCtrlDataIdxKeyword, iTblShotterLength);
                    // add work
                    cgiCnt += 1;
                    // Queued as its own POST to set_basic, ahead of every other block, so it is
                    // sent first.
                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(string.Format(@"/cgi-bin/set_basic"));
                    _strCGIParm.Add(string.Format(@"upsidedown={0}", udValue));
                }
                #endregion

                #region 画質調整
                for (int idx = 0; idx < IMAGE_ADJUST_132_TBL.Length; idx++)
                {
                    ctrlDataPos = 0;

                    // "BW," is accepted only at the start of a line. Each match not preceded by
                    // "\n" moves the search on by one character, and the first match at a line
                    // start is used. Its start offset adds only 1 because the key already includes
                    // the comma.
                    if (IMAGE_ADJUST_132_TBL[idx] == "BW,")
                    {
                        while (ctrlDataPos <= strSetData.Length)
                        {
                            ctrlDataPos = strSetData.IndexOf(IMAGE_ADJUST_132_TBL[idx], ctrlDataPos);
                            if (ctrlDataPos < 0)
                                break;

                            // A match at index 0 has no character before it and counts as the
                            // start of a line.
                            string ctrlDataIdxKeyword = (ctrlDataPos == 0) ? "\n" : strSetData.Substring(ctrlDataPos - 1, 1);
                            if (ctrlDataIdxKeyword == "\n")
                            {
                                int tempCtrlDataIdxKeyword = ctrlDataPos + IMAGE_ADJUST_132_TBL[idx].Length + 1;
                                int iTblLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                                if (iTblLength < 0)
                                    iTblLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;
                                string retStr;
                                retStr = strSetData.Substring(tempCtrlDataIdxKeyword, iTblLength);
                                tmpValue.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_132_TBL[idx], retStr));
                                break;
                            }

                            // Moving on one character lets IndexOf find the next occurrence
                            // instead of the same one again.
                            ctrlDataPos++;
                        }
                        // Skips the generic search below, which would otherwise add the value a
                        // second time.
                        continue;
                    }

                    // Other keys use their first occurrence anywhere. The start offset is the key
                    // length + 2, to skip `,"`. For example, `SHUTTER,"off"` at index 0 gives
                    // start 9 and the value "off".
                    ctrlDataPos = strSetData.IndexOf(IMAGE_ADJUST_132_TBL[idx], 0);
                    if (ctrlDataPos >= 0)
                    {
                        int tempCtrlDataIdxKeyword = ctrlDataPos + IMAGE_ADJUST_132_TBL[idx].Length + 2;
                        int iTblLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                        if (iTblLength < 0)
                            iTblLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;

                        string retStr;
                        retStr = strSetData.Substring(tempCtrlDataIdxKeyword, iTblLength);
                        tmpValue.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_132_TBL[idx], retStr));
                    }
                }
                #endregion
                #region 送信データ配列の作成
                // If any image-adjust value was found, three POSTs are queued in this order:
                // get_camdetail with picture=detail, then image_adjust twice with the same
                // combined parameter string.
                if (tmpValue.Count > 0)
                {
                    cgiCnt++;

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/get_camdetail");
                    _strCGIParm.Add(@"picture=detail");

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/image_adjust");
                    _strCGIParm.Add(CombainCGIParms(tmpValue));

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/image_adjust");
                    _strCGIParm.Add(CombainCGIParms(tmpValue));

                    // tmpValue is shared by every block, so it is cleared here to keep these items
                    // out of the next request.
                    tmpValue.Clear();
                }
                #endregion
                #endregion

                #region 画質調整テーブル2
                for (int idx = 0; idx < IMAGE_ADJUST_132_TBL2.Length; idx++)
                {
                    ctrlDataPos = 0;

                    // The only table entry takes this branch. The else branch would handle any
                    // other key added to the table by sending its value uppercased.
                    if (IMAGE_ADJUST_132_TBL2[idx] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        ctrlDataPos = strSetData.IndexOf(IMAGE_ADJUST_132_TBL2[idx], 0);
                        if (ctrlDataPos >= 0)
                        {
                            int tempCtrlDataIdxKeyword
                                = ctrlDataPos + IMAGE_ADJUST_132_TBL2[idx].Length + 2;

                            int iTblLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                            if (iTblLength < 0)
                                iTblLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;

                            // This is the mask text in the line GetSetdata_Mask appends, i.e. the
                            // characters between the quotes after CGI_IMAGE_ADJUST_MASKAREA.
                            string retStr = strSetData.Substring(tempCtrlDataIdxKeyword, iTblLength);
                            StringBuilder tmpStrBuilder = new StringBuilder();

                            // Exactly 48 characters are packed eight at a time into six bytes, the
                            // first character of each group being the highest bit. Any other
                            // length sends twelve zeros.
                            if (retStr.Length == 48)
                            {
                                // Worked example: the group "10000001" gives (1<<7) + (1<<0) =
                                // 129, written as "81". Six groups give twelve hex digits.
                                for (int cnt = 0; cnt < retStr.Length; cnt = cnt + 8)
                                {
                                    int baffval = 0;
                                    int shiftbit = 7;
                                    for (int i = 0; i < 8; i++)
                                    {
                                        string tmptext;
                                        int val;

                                        tmptext = retStr.Substring(i + cnt, 1);
                                        // Each character that parses as an integer adds its value
                                        // shifted by its bit position. A character that does not
                                        // parse adds nothing.
                                        if (true == int.TryParse(tmptext, out val))
                                        {
                                            baffval = (val << shiftbit) + baffval;
                                        }
                                        shiftbit--;
                                    }
                                    // "x2" writes two lowercase hex digits with a leading zero,
                                    // for example 5 becomes "05". The result is uppercased below.
                                    tmpStrBuilder.Append(string.Format("{0:x2}", baffval));
                                }
                            }
                            else
                            {
                                tmpStrBuilder.Append("000000000000");
                            }

                            string tmpStr = tmpStrBuilder.ToString();
                            tmpStr = tmpStr.ToUpper();
                            // Produces "mask=set&maskarea=" followed by the twelve uppercase
                            // digits.
                            tmpValue.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_132_TBL2[idx], tmpStr));
                        }
                    }
                    else
                    {
                        ctrlDataPos = strSetData.IndexOf(IMAGE_ADJUST_132_TBL2[idx], 0);
                        if (ctrlDataPos >= 0)
                        {
                            int tempCtrlDataIdxKeyword
                                = ctrlDataPos + IMAGE_ADJUST_132_TBL2[idx].Length + 2;

                            int iTblLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                            if (iTblLength < 0)
                                iTblLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;

                            string retStr;
                            retStr = strSetData.Substring(tempCtrlDataIdxKeyword, iTblLength);
                            retStr = retStr.ToUpper();
                            tmpValue.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_132_TBL2[idx], retStr));
                        }
                    }
                }
                #region 送信データ配列の作成

                // Sends the same three-request sequence as the image-adjust block: a get_camdetail
                // read followed by two identical image_adjust posts.
                if (tmpValue.Count > 0)
                {
                    cgiCnt++;

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/get_camdetail");
                    _strCGIParm.Add(@"picture=detail");

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/image_adjust");
                    _strCGIParm.Add(CombainCGIParms(tmpValue));

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/image_adjust");
                    _strCGIParm.Add(CombainCGIParms(tmpValue));

                    tmpValue.Clear();
                }
                #endregion
                #endregion

                #region プライバシー
                // Each privacy key found adds one name=value item, using the same offset and
                // length rules as the image-adjust keys.
                for (int idx = 0; idx < PRIVACYMODE_132_TBL.Length; idx++)
                {
                    ctrlDataPos = 0;

                    ctrlDataPos = strSetData.IndexOf(PRIVACYMODE_132_TBL[idx], 0);
                    if (ctrlDataPos >= 0)
                    {

                        int tempCtrlDataIdxKeyword = ctrlDataPos + PRIVACYMODE_132_TBL[idx].Length + 2;
                        int prcModeLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                        if (prcModeLength < 0)
                            prcModeLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;

                        string retStr;
                        retStr = strSetData.Substring(tempCtrlDataIdxKeyword, prcModeLength);
                        tmpValue.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_132_TBL[idx], retStr));

                    }
                }

                #region 送信データ配列の作成
                // All privacy items go in a single privacymode POST.
                if (tmpValue.Count > 0)
                {
                    cgiCnt++;

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/privacymode");
                    _strCGIParm.Add(CombainCGIParms(tmpValue));

                    tmpValue.Clear();
                }
                #endregion
                #endregion

                #region VMD
                // Each VMD key found adds one item, and all items go in a single set_vmdarea POST.
                for (int idx = 0; idx < VMDAREA_132_TBL.Length; idx++)
                {
                    ctrlDataPos = 0;
                    ctrlDataPos = strSetData.IndexOf(VMDAREA_132_TBL[idx], 0);
                    if (ctrlDataPos >= 0)
                    {

                        int tempCtrlDataIdxKeyword = ctrlDataPos + VMDAREA_132_TBL[idx].Length + 2;
                        int vmdLength = strSetData.IndexOf("\n", tempCtrlDataIdxKeyword) - (tempCtrlDataIdxKeyword + 2);
                        if (vmdLength < 0)
                            vmdLength = strSetData.IndexOf("\"", tempCtrlDataIdxKeyword) - tempCtrlDataIdxKeyword;
                        // A computed length of 0 is raised to 2, so two characters from the value
                        // start are sent instead of an empty value.
                        if (vmdLength == 0)
                        {
                            vmdLength = 2;
                        }

                        string retStr;
                        retStr = strSetData.Substring(tempCtrlDataIdxKeyword, vmdLength);
                        tmpValue.Add(string.Format("{0}={1}", VMDAREA_PARAM_132_TBL[idx], retStr));
                    }
                }

                #region 送信データ配列の作成
                if (tmpValue.Count > 0)
                {
                    cgiCnt++;

                    _iCGIhttpMethod.Add(1);
                    _strCGIName.Add(@"/cgi-bin/set_vmdarea");
                    _strCGIParm.Add(CombainCGIParms(tmpValue));

                    tmpValue.Clear();
                }
                #endregion
                #endregion

                #region 配列への格納
                // When no section matched, empty arrays are handed back, as
                // Setdata3ParamToUpload does.
                if (cgiCnt > 0)
                {
                    iCGIhttpMethod = _iCGIhttpMethod.ToArray();
                    strCGIName = _strCGIName.ToArray();
                    strCGIParm = _strCGIParm.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }
                #endregion

                #region 成功のリザルトをセットする
                // Success is reported even when no block matched. The caller then receives empty
                // arrays and sends nothing.
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
                #endregion
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                // A key with no newline or closing quote after it gives a negative length, so
                // Substring throws. The whole conversion then fails here and UploadSetdata1 sends
                // nothing.
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(RetMethodVal)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定1パラメータ設定: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " 結果:" + sResult);
            }
            #endregion
            return RetMethodVal;
        }
        /// <summary>
        /// カメラ制御データ2をCGIパラメータに変換
        /// </summary>
        /// <param name="strSetData">カメラ制御データ</param>
        /// <param name="iCGIhttpMethod">使用するメソッド</param>
        /// <param name="strCGIName">アップロードする CGI名</param>
        /// <param name="strCGIParm">アップロード CGI にセットするパラメータ（1次元）</param>
        /// <param name="breboot">送信後に再起動を待つかどうか</param>
        /// <param name="camNwInfo">カメラネットワーク情報</param>
        /// <returns>エラーコード</returns>
        protected virtual int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;
            int RetMethodVal = DeviceCtrl.RET_OK;

            #region iproファイル変換処理
            try
            {
                int cgiCnt = 0;         // 作成するCGIの数管理用

                #region デバイス変換テーブルの初期化

                List<string> tmpValue = new List<string>();

                List<int> _iCGIhttpMethod = new List<int>();        // 使用するメソッド
                List<string> _strCGIName = new List<string>();      // アップロードする CGI名
                List<string> _strCGIParm = new List<string>();      // アップロード CGI にセットするパラメータ（1次元）,データのアップロード及びリクエスト内容を示すCGIパラメータ
                List<bool> _breboot = new List<bool>();

                #endregion


                #region 帯域制限
                #region iPro1.0 -> 2.0
                // ファイルデータ行ループ
                int loopCnt = 0;
                int iTblLength = 0;

                // Finds the first BWC that starts a line, advancing one character past each match
                // that does not.
                while (loopCnt <= strSetData.Length)
                {
                    loopCnt = strSetData.IndexOf("BWC", loopCnt);
                    if (loopCnt < 0)
                        break;

                    string strIdxKey = (loopCnt == 0) ? "\n" : strSetData.Substring(loopCnt - 1, 1);

                    // BWC counts only at the start of a line, and any other match moves the search
                    // on by one character. As with BW, a match at index 0 counts as a line start.
                    if (strIdxKey == "\n")
                    {
                        // The value starts after `BWC,"`, which is 5 characters, and its length
                        // follows the same newline-or-quote rule as the other keys.
                        int tempPosIdxKeyword = loopCnt + "BWC,\"".Length;
                        iTblLength = strSetData.IndexOf("\n", tempPosIdxKeyword) - (tempPosIdxKeyword + 2);
                        if (iTblLength < 0)
                            iTblLength = strSetData.IndexOf("\"", tempPosIdxKeyword) - tempPosIdxKeyword;
                        string bwValue = strSetData.Substring(tempPosIdxKeyword, iTblLength);

                        // add work
                        cgiCnt += 1;
                        _iCGIhttpMethod.Add(1);
                        _strCGIName.Add(@"/cgi-bin/set_bandwidth");
                        _strCGIParm.Add(string.Format(@"bandwidth={0}", bwValue));
                        // Bandwidth is queued first and without a reboot wait, so it is sent
                        // before any speed change.
                        _breboot.Add(false);
                        break;
                    }

                    loopCnt++;
                }
                #endregion

                #region iPro2.0 -> 2.50
                //ファイルデータ行ループ
                loopCnt = 0;

                // SPEED takes its first occurrence anywhere in the text, with no line-start check.
                loopCnt = strSetData.IndexOf("SPEED", 0);
                if (loopCnt >= 0)
                {
                    int tempPosIdxKeyword = loopCnt + "SPEED,\"".Length;
                    iTblLength = strSetData.IndexOf("\n", tempPosIdxKeyword) - (tempPosIdxKeyword + 2);
                    if (iTblLength < 0)
                        iTblLength = strSetData.IndexOf("\"", tempPosIdxKeyword) - tempPosIdxKeyword;
                    string speedValue = strSetData.Substring(tempPosIdxKeyword, iTblLength);
                    // The change is queued only when the value differs from the speed in
                    // camNwInfo, compared exactly and case-sensitively. A null camNwInfo makes
                    // this line throw, which ends as ErrUnknown.
                    if (speedValue != camNwInfo.GetNetworkSpeed)
                    {
                        // add work
                        cgiCnt += 1;

                        _iCGIhttpMethod.Add(1);
                        _strCGIName.Add(@"/cgi-bin/network");
                        _strCGIParm.Add(string.Format(@"speed={0}", speedValue));
                        // Flagged true, so UploadSetdata2 waits for the device to restart after
                        // this request succeeds.
                        _breboot.Add(true);
                    }
                }
                #endregion

                #region 配列への格納
                // If neither key is found, empty arrays are handed back.
                if (cgiCnt > 0)
                {
                    iCGIhttpMethod = _iCGIhttpMethod.ToArray();
                    strCGIName = _strCGIName.ToArray();
                    strCGIParm = _strCGIParm.ToArray();
                    breboot = _breboot.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }
                #endregion
                #endregion

                #region 成功のリザルトをセットする
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
                #endregion
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(RetMethodVal)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定2パラメータ設定: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " 結果:" + sResult);
            }
            #endregion
            return RetMethodVal;
        }
        /// <summary>
        /// カメラ制御データ3をCGIパラメータに変換
        /// </summary>
        /// <param name="strSetData">カメラ制御データ</param>
        /// <param name="iCGIhttpMethod">使用するメソッド</param>
        /// <param name="strCGIName">アップロードする CGI名</param>
        /// <param name="strCGIParm">アップロード CGI にセットするパラメータ（1次元）,データのアップロード</param>
        /// <param name="breboot">送信後に再起動を待つかどうか</param>
        /// <returns>エラーコード</returns>
        protected virtual int Setdata3ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName,
                                                ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // 所要時間計測ストップウォッチ値格納用
            DateTime dtStartTime = DateTime.Now;

            int RetMethodVal = DeviceCtrl.RET_OK;

            int cgiCnt = 0;         // 作成するCGIの数管理用

            #region 本メソッド処理内容：iproファイル変換処理
            try
            {
                List<int> _iCGIhttpMethod = new List<int>();  // 使用するメソッド
                List<string> _strCGIName = new List<string>();      // アップロードする CGI名
                List<string> _strCGIParm = new List<string>();      // アップロード CGI にセットするパラメータ（1次元）,データのアップロード及びリクエスト内容を示すCGIパラメータ
                List<bool> _breboot = new List<bool>();

                cgiCnt = this.Setdata3ParamMergeFlgToUpload(strSetData, _iCGIhttpMethod, _strCGIName, _strCGIParm, _breboot, mergeFlg);
                // Here the helper's return value counts entries, one per request, but it is still
                // used only to choose between copying the lists and returning empty arrays.
                if (cgiCnt > 0)
                {
                    // 送信データ配列の作成
                    iCGIhttpMethod = _iCGIhttpMethod.ToArray();
                    strCGIName = _strCGIName.ToArray();
                    strCGIParm = _strCGIParm.ToArray();
                    breboot = _breboot.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }

                // リザルトは成功を返却する
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, DeviceCtrl.eErrDetails.Success);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                RetMethodVal = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCamSetdata, DeviceCtrl.eErrDetails.ErrUnknown);
            }
            finally
            {
                // 所要時間計測ストップウォッチの終了
                string sResult = (DeviceCtrl.IsSuccess(RetMethodVal)) ? "OK" : "NG";
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定2パラメータ設定: " + (DateTime.Now - dtStartTime).TotalSeconds + "秒"
                    + " 結果:" + sResult);
            }
            #endregion

            return RetMethodVal;
        }
        /// <summary>
        /// Appends H.264 address settings to the caller's lists when bit 0 of mergeFlg is set, and
        /// returns how many entries were added. Each entry adds exactly one item to each list.
        /// Values from ST1 keys go to set_h264 and those from ST2 keys to set_h264_2. Both use
        /// CGI_MULTI_ADDR_TBL[val] as the parameter name, so the three tables must line up by
        /// index.
        /// </summary>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList,
                                                List<string> strCGIParmList, List<bool> brebootList, long mergeFlg)
        {
            int cgiCnt = 0;         // 作成するCGIの数管理用
            #region iPro2.0→2.50
            // For example, mergeFlg 3 has bit 0 set and runs both loops, while mergeFlg 2 adds
            // nothing and returns 0.
            if ((mergeFlg & 1L) != 0L)
            {
                int val;
                int ctrlDataPos = 0;

                for (val = 0; val < CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL.Length; val++)
                {
                    ctrlDataPos = 0;

                    while (ctrlDataPos <= strSetData.Length)
                    {
                        // A key counts only when a comma follows it directly. A match that is part
                        // of a longer key is skipped one character at a time. A key ending the
                        // text makes the one-character Substring throw.
                        ctrlDataPos = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[val], ctrlDataPos);
                        if (ctrlDataPos < 0)
                            break;

                        string str;
                        str = strSetData.Substring(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[val].Length + ctrlDataPos, 1);
                        if (str != ",")
                        {
                            ctrlDataPos++;
                            continue;
                        }

                        int cgicnt = ctrlDataPos + CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[val].Length + 2;
                        int iTblLength = strSetData.IndexOf("\n", cgicnt) - (cgicnt + 2);
                        if (iTblLength < 0)
                            iTblLength = strSetData.IndexOf("\"", cgicnt) - cgicnt;
                        string retStr = strSetData.Substring(cgicnt, iTblLength);

                        // add work
                        cgiCnt += 1;
                        iCGIhttpMethodList.Add(1);
                        strCGINameList.Add(@"/cgi-bin/set_h264");
                        // The name and "={0}" form the format string. For example, name "abc" with
                        // value "x" gives "abc=x". Only the first matching occurrence of each key
                        // is used, because of the break below.
                        strCGIParmList.Add(string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[val] + "={0}", retStr));
                        brebootList.Add(false);
                        break;
                    }
                }

                for (val = 0; val < CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL.Length; val++)
                {
                    ctrlDataPos = 0;
                    // ST2 keys use their first occurrence without the comma check and add at most
                    // one entry each.
                    ctrlDataPos = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[val], 0);
                    if (ctrlDataPos >= 0)
                    {
                        int cgicnt = ctrlDataPos + CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[val].Length + 2;
                        int iTblLength = strSetData.IndexOf("\n", cgicnt) - (cgicnt + 2);
                        if (iTblLength < 0)
                            iTblLength = strSetData.IndexOf("\"", cgicnt) - cgicnt;
                        string retStr = strSetData.Substring(cgicnt, iTblLength);

                        // add work
                        cgiCnt += 1;
                        iCGIhttpMethodList.Add(1);
                        strCGINameList.Add(@"/cgi-bin/set_h264_2");
                        strCGIParmList.Add(string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[val] + "={0}", retStr));
                        brebootList.Add(false);
                    }
                }
            }
            #endregion

            // Equals the number of entries added to each list by this call.
            return cgiCnt;
        }
        #endregion
        #endregion

        #region 抽象値の定義
        /// <summary>
        /// 音声入力感度テーブルを作成します
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            base.CreateDeviceValTableAudioSens();

            // Extends the base dictionary at index 33 in place. Dictionary.Add throws if the base
            // already has key 5, 4 or 3.
            Dictionary<int, object> dicAudSense = (Dictionary<int, object>)this.m_DeviceValTable[33];
            dicAudSense.Add(5, "line_low");
            dicAudSense.Add(4, "line_middle");
            dicAudSense.Add(3, "line_high");
            // Stores the same object back. The content was already changed by the Add calls above.
            this.m_DeviceValTable[33]	/*音声入力感度*/ = dicAudSense;
        }
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();

            Dictionary<int, object> tmpDictionary = (Dictionary<int, object>)this.m_DeviceValTable[12];
            // Adds key 3 → 2048 to the base dictionary at index 12. Add throws if the base already
            // defined key 3.
            tmpDictionary.Add(3, 2048);

            this.m_DeviceValTable[12]	/*JPEGメインサイズ*/ = tmpDictionary;

            return;
        }
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();

            // The base entry at index 22 is replaced wholesale, so after this only keys 0, 1 and 2
            // (320, 640, 1280) remain.
            Dictionary<int, object> tmpDictionary = new Dictionary<int, object>();
            tmpDictionary.Add(0, 320);
            tmpDictionary.Add(1, 640);
            tmpDictionary.Add(2, 1280);

            this.m_DeviceValTable[22]	/*MPEGメインサイズ*/ = tmpDictionary;
        }
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // The check compares true with ContainsKey, so it simply tests whether the key exists.
            // The base method is not called, so this table holds only the two entries built here.
            bool boResult = true;

            Dictionary<int, object> tmpDictionary = new Dictionary<int, object>();
            tmpDictionary.Add(0, 0);
            tmpDictionary.Add(1, 1);

            if (boResult == this.m_DeviceValTable.ContainsKey(15))
            {
                this.m_DeviceValTable[15]	/*MPEG配信優先*/ = tmpDictionary;
            }
            else
            {
                this.m_DeviceValTable.Add(15, tmpDictionary);
            }
        }
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool boResult = true;

            // Maps keys 0–7 to frame-rate strings. "7.5" is stored as text, like the other values.
            Dictionary<int, object> tmpDictionary = new Dictionary<int, object>();
            tmpDictionary.Add(0, "1");
            tmpDictionary.Add(1, "3");
            tmpDictionary.Add(2, "5");
            tmpDictionary.Add(3, "7.5");
            tmpDictionary.Add(4, "10");
            tmpDictionary.Add(5, "15");
            tmpDictionary.Add(6, "20");
            tmpDictionary.Add(7, "30");

            if (boResult == this.m_DeviceValTable.ContainsKey(21))
            {
                this.m_DeviceValTable[21]	/*MPEGフレームレート*/ = tmpDictionary;
            }
            else
            {
                this.m_DeviceValTable.Add(21, tmpDictionary);
            }
        }
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();

            // The base method runs, but its entry at index 19 is then replaced. Keys 11–13 and 15
            // are absent, so lookups for them find nothing.
            Dictionary<int, object> tmpDictionary = new Dictionary<int, object>();
            tmpDictionary.Add(0, "64");
            tmpDictionary.Add(1, "128");
            tmpDictionary.Add(2, "256");
            tmpDictionary.Add(3, "384");
            tmpDictionary.Add(4, "512");
            tmpDictionary.Add(5, "768");
            tmpDictionary.Add(6, "1024");
            tmpDictionary.Add(7, "1536");
            tmpDictionary.Add(8, "2048");
            tmpDictionary.Add(9, "3072");
            tmpDictionary.Add(10, "4096");
            tmpDictionary.Add(14, "8192");
            tmpDictionary.Add(16, "F_unlimited");

            this.m_DeviceValTable[19]/*MPEG帯域制限*/ = tmpDictionary;
        }
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // Each value is 15 minus its key, so key 0 maps to "15" and key 14 to "1".
            Dictionary<int, object> tmpDictionary = new Dictionary<int, object>();
            tmpDictionary.Add(0, "15");
            tmpDictionary.Add(1, "14");
            tmpDictionary.Add(2, "13");
            tmpDictionary.Add(3, "12");
            tmpDictionary.Add(4, "11");
            tmpDictionary.Add(5, "10");
            tmpDictionary.Add(6, "9");
            tmpDictionary.Add(7, "8");
            tmpDictionary.Add(8, "7");
            tmpDictionary.Add(9, "6");
            tmpDictionary.Add(10, "5");
            tmpDictionary.Add(11, "4");
            tmpDictionary.Add(12, "3");
            tmpDictionary.Add(13, "2");
            tmpDictionary.Add(14, "1");

            this.m_DeviceValTable[43]/*VMD検知感度*/ = tmpDictionary;
        }
        #endregion

        #region CGIテキスト作成
        /// <summary>
        /// 引数に指定された設定項目のデバイスプロパティ値を元に、モード１CGIテキストの各テキストを作成し、CGIテキストリストに加えます
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティの参照</param>
        /// <param name="strCGITexts">CGIテキストリストの参照</param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Switches the shared tables to H.264 names before the base builds the texts, so the
            // base reads the rewritten names. They stay rewritten after the call.
            this.ChangeToMpegH264CGI();
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// 引数に指定された設定項目のデバイスプロパティ値を元に、モード２CGIテキストの各テキストを作成し、CGIテキストリストに加えます
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティの参照</param>
        /// <param name="strCGITexts">CGIテキストリストの参照</param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Makes the same switch as CreateCgiTextMpeg, so the order in which the two builders
            // run does not matter.
            this.ChangeToMpegH264CGI();
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// Adds the set_alarmsize and set_alarm texts only when the device does not already use the
        /// requested capture mode and, for mode 1, when none of the checked device settings blocks
        /// the change. Reading device pages happens here, while the texts are built.
        /// </summary>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // デバイスプロパティクラスからプロパティクラスへキャスト
            PropCamera devProp = (PropCamera)deviceProperty;

            // プロパティクラス内のアップロードフラグを取得
            if (devProp.UploadTargetFlag[(int)PropCamera.ePropCamera.JpegImageCaptureMode] == false)
            {//非対象
                return DeviceCtrl.RET_OK;
            }

            // サポートしているプロパティか確認
            bool devSupport = devProp.IsSupportProperty(devProp.ModelNo, (int)PropCamera.ePropCamera.JpegImageCaptureMode);
            // An unsupported property adds nothing and counts as success.
            if (devSupport == false)
            {
                return DeviceCtrl.RET_OK;
            }

            //JPEGサイズ取得
            int basJpegImgCaptMode = (int)devProp.GetValue((int)PropCamera.ePropCamera.JpegImageCaptureMode);

            // Every request in this method goes through the shared connection eq.
            WebResult cgiRes = eq.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.AsciiText);
            if (eq.IsSuccess(cgiRes.StatusCode) == false)
            {
                throw new AdminConsoleException(cgiRes.StatusCode);
            }

            string resString = cgiRes.ResponseString;
            string strFindImageselect = "IMAGESELECT,\"";
            // The current IMAGESELECT value is read from the device's setdata response.
            string findImageselect = GetKeywordString(strFindImageselect, resString, true);
            if (string.IsNullOrEmpty(findImageselect) == false)
            {
                string strImageSelect = string.Empty;
                // Mode 0 maps to "1.3m" and mode 1 to "3m". Any other mode gets an empty prefix.
                if (0 == basJpegImgCaptMode)
                {
                    strImageSelect = "1.3m";
                }
                else if (1 == basJpegImgCaptMode)
                {
                    strImageSelect = "3m";
                }
                else
                {
                    strImageSelect = string.Empty;
                }

                // A match returns 0 with no texts added. With an empty prefix IndexOf returns 0,
                // so for any other mode a non-empty IMAGESELECT value always ends the method here.
                // The comparison ignores case.
                if (0 == findImageselect.IndexOf(strImageSelect, StringComparison.CurrentCultureIgnoreCase))
                {
                    return 0;
                }
            }

            // These checks run only when switching to mode 1. A failed GET throws with its status
            // code, and since this method has no catch, the exception reaches the caller.
            if (1 == basJpegImgCaptMode)
            {
                WebResult cgiRes2 = eq.HttpGet(@"/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.AsciiText);
                if (eq.IsSuccess(cgiRes2.StatusCode) == false)
                {
                    throw new AdminConsoleException(cgiRes2.StatusCode);
                }

                // Each value has ';' and '"' removed and is then parsed; a value that does not
                // parse counts as 0. A missing keyword returns 16.
                string findValue = FindKeywordByHtmlText(cgiRes2.ResponseString, @"var iTimerCtr =");
                if (string.IsNullOrEmpty(findValue) == true)
                {
                    return 16;
                }
                findValue = findValue.Replace(";", "");
                findValue = findValue.Replace("\"", "");
                int tempInt = 0;
                int.TryParse(findValue, out tempInt);

                // If iTimerCtr is 1 and iResolution is 320, the method returns 17 without adding
                // any text.
                if (1 == tempInt)
                {
                    findValue = FindKeywordByHtmlText(cgiRes2.ResponseString, @"var iResolution =");
                    if (string.IsNullOrEmpty(findValue) == true)
                    {
                        return 16;
                    }
                    findValue = findValue.Replace(";", "");
                    findValue = findValue.Replace("\"", "");
                    tempInt = 0;
                    int.TryParse(findValue, out tempInt);

                    if (320 == tempInt)
                    {
                        return 17;
                    }
                }

                // Reads the alarm settings next. Only iFtpAlarm equal to 1 together with
                // sResolution equal to 320 returns 17.
                WebResult cgiRes3 = eq.HttpGet(@"/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.AsciiText);
                if (eq.IsSuccess(cgiRes3.StatusCode) == false)
                {
                    throw new AdminConsoleException(cgiRes3.StatusCode);
                }

                findValue = FindKeywordByHtmlText(cgiRes3.ResponseString, @"var iFtpAlarm =");
                if (string.IsNullOrEmpty(findValue) == true)
                {
                    return 16;
                }
                findValue = findValue.Replace(";", "");
                findValue = findValue.Replace("\"", "");
                tempInt = 0;
                int.TryParse(findValue, out tempInt);

                if (1 == tempInt)
                {
                    findValue = FindKeywordByHtmlText(cgiRes3.ResponseString, @"var sResolution =");
                    if (string.IsNullOrEmpty(findValue) == true)
                    {
                        return 16;
                    }
                    findValue = findValue.Replace(";", "");
                    findValue = findValue.Replace("\"", "");
                    tempInt = 0;
                    int.TryParse(findValue, out tempInt);

                    if (320 == tempInt)
                    {
                        return 17;
                    }
                }

                // Reads the system page last. Only sPriority equal to 1 together with an skind
                // value containing "jpeg" (any case) returns 17.
                WebResult cgiRes4 = eq.HttpGet(@"/admin/setup_system.html", ProtocolHttp.ResponseTypes.AsciiText);
                if (eq.IsSuccess(cgiRes4.StatusCode) == false)
                {
                    throw new AdminConsoleException(cgiRes4.StatusCode);
                }

                findValue = FindKeywordByHtmlText(cgiRes4.ResponseString, @"var sPriority =");
                if (string.IsNullOrEmpty(findValue) == true)
                {
                    return 16;
                }
                findValue = findValue.Replace(";", "");
                findValue = findValue.Replace("\"", "");
                tempInt = 0;
                int.TryParse(findValue, out tempInt);

                if (1 == tempInt)
                {
                    findValue = FindKeywordByHtmlText(cgiRes4.ResponseString, @"var skind =");
                    if (string.IsNullOrEmpty(findValue) == true)
                    {
                        return 16;
                    }

                    int _index = findValue.IndexOf(@"jpeg", StringComparison.CurrentCultureIgnoreCase);
                    if (0 <= _index)
                    {
                        return 17;
                    }
                }
            }

            // アラーム画像解像度コマンドラインを作成
            string strCgiParm = string.Empty;
            // The alarm size is always built from resolution value 1. If building it fails, its
            // code is returned before either text is added.
            int retVerifyParam = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref strCgiParm);
            if (retVerifyParam != DeviceCtrl.RET_OK)
            {
                return retVerifyParam;
            }

            CGIText cgiSetAlarmSize = new CGIText();
            cgiSetAlarmSize.CGIName = base.GetCgiName(CGICommand.set_alarmsize);
            cgiSetAlarmSize.CGIParm = strCgiParm;

            strCGITexts.Add(cgiSetAlarmSize);

            // アラーム画像撮影モードコマンドラインを作成
            strCgiParm = string.Empty;
            // If building the mode text fails, its code is returned, but the alarm-size text has
            // already been added to the list.
            retVerifyParam = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, basJpegImgCaptMode, ref strCgiParm);
            if (retVerifyParam != DeviceCtrl.RET_OK)
            {
                return retVerifyParam;
            }

            CGIText cgiSetAlarm = new CGIText();
            cgiSetAlarm.CGIName = base.GetCgiName(CGICommand.set_alarm);
            cgiSetAlarm.CGIParm = strCgiParm;

            strCGITexts.Add(cgiSetAlarm);

            // 0を返却
            return DeviceCtrl.RET_OK;
        }
        /// <summary>
        /// Builds one set_vmdarea text from the corner coordinates of each area, the per-area
        /// states and one sensitivity value. Any CreateCGIParm failure returns its code before the
        /// text is added, so the caller's list is left unchanged.
        /// </summary>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool boResult = true;
            // 戻り値変数の宣言と初期化
            string strOut = string.Empty;
            List<string> strCgiTextList = new List<string>();

            // デバイスプロパティクラスからプロパティクラスへキャスト
            PropCamera devProp = (PropCamera)deviceProperty;

            // プロパティクラス内のアップロードフラグを取得
            if (devProp.UploadTargetFlag[(int)PropCamera.ePropCamera.MotionDetect] == false)
            {//非対象
                return DeviceCtrl.RET_OK;
            }

            // 動作検知が無効な場合はアップロードしない
            object objvalue = devProp.GetValue((int)PropCamera.ePropCamera.MotionDetect);
            // A null value or false skips the whole upload and reports success.
            if (objvalue == null)
            {
                return DeviceCtrl.RET_OK;
            }
            else if (((bool)objvalue) == false)
            {
                return DeviceCtrl.RET_OK;
            }

            string strOutVal = null;

            bool boOut = true;

            // The maximum area count comes from the property. Both loops run only when it is above
            // 0.
            int cntVmdEvrVal = (int)devProp.GetMaximumPropertyItemCount((int)PropCamera.ePropCamera.VMDArea);

            if (devProp.IsSupportProperty((devProp.ModelNo), (int)PropCamera.ePropCamera.VMDArea) == boResult)
            {
                if (0 < cntVmdEvrVal)
                {
                    // The area number passed to CreateCGIParm starts at 1, while the property
                    // index is val − 1. Null areas are skipped, and each remaining area adds four
                    // items: ulx, uly, brx, bry.
                    for (int val = 1; val <= cntVmdEvrVal; val++)
                    {
                        object vmdRegArea = devProp.GetValue((int)PropCamera.ePropCamera.VMDArea, val - 1);
                        if (vmdRegArea == null)
                        {
                            continue;
                        }
                        else
                        {
                            AlarmVmdArea _vmdArea = (AlarmVmdArea)vmdRegArea;

                            strOut = null;
                            int retCVmdUlx = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, val, _vmdArea.PosTopLeft.X, ref strOut);
                            if (retCVmdUlx != DeviceCtrl.RET_OK)
                            {
                                // Returns the first failure code at once. Items already collected
                                // are discarded along with the local list.
                                return retCVmdUlx;
                            }
                            else
                            {
                                strOutVal = strOut;
                            }
                            strCgiTextList.Add(strOutVal);

                            strOut = null;
                            int retCVmdUly = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, val, _vmdArea.PosTopLeft.Y, ref strOut);
                            if (retCVmdUly != DeviceCtrl.RET_OK)
                            {
                                return retCVmdUly;
                            }
                            else
                            {
                                strOutVal = strOut;
                            }
                            strCgiTextList.Add(strOutVal);

                            strOut = null;
                            int retCVmdBrx = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, val, _vmdArea.PosBottomRight.X, ref strOut);
                            if (retCVmdBrx != DeviceCtrl.RET_OK)
                            {
                                return retCVmdBrx;
                            }
                            else
                            {
                                strOutVal = strOut;
                            }
                            strCgiTextList.Add(strOutVal);

                            strOut = null;
                            int retCVmdBry = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, val, _vmdArea.PosBottomRight.Y, ref strOut);
                            if (retCVmdBry != DeviceCtrl.RET_OK)
                            {
                                return retCVmdBry;
                            }
                            else
                            {
                                strOutVal = strOut;
                            }
                            strCgiTextList.Add(strOutVal);
                        }
                    }
                }
            }

            if (devProp.IsSupportProperty((devProp.ModelNo), (int)PropCamera.ePropCamera.VMDState) == boResult)
            {
                strOut = null;
                strOutVal = null;

                if (0 < cntVmdEvrVal)
                {
                    // Here the index starts at 0 and val + 1 is the area number. True is sent as 1
                    // and false as 0. Null states are skipped.
                    for (int val = 0; val < cntVmdEvrVal; val++)
                    {
                        object vmdStateVal = devProp.GetValue((int)PropCamera.ePropCamera.VMDState, val);
                        if (vmdStateVal == null)
                        {
                            continue;
                        }
                        boOut = (bool)vmdStateVal;
                        int retCVmdSt = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, val + 1, (boOut == true) ? 1 : 0, ref strOut);
                        if (retCVmdSt != DeviceCtrl.RET_OK)
                        {
                            return retCVmdSt;
                        }
                        else
                        {
                            strOutVal = strOut;
                        }
                        strCgiTextList.Add(strOutVal);
                    }
                }

                // The sensitivity check sits inside the VMDState check, so sensitivity is sent
                // only when VMDState is also supported. Only index 0 is read.
                if (devProp.IsSupportProperty((devProp.ModelNo), (int)PropCamera.ePropCamera.VMDDetectSensitive) == boResult)
                {
                    object vmdDetectVal = devProp.GetValue((int)PropCamera.ePropCamera.VMDDetectSensitive, 0);
                    if (vmdDetectVal != null)
                    {
                        strOut = null;
                        // The boxed value is unboxed as int. A boxed value of another type throws
                        // InvalidCastException, which reaches the caller.
                        int retCVmdSen = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)vmdDetectVal, ref strOut);
                        if (retCVmdSen != DeviceCtrl.RET_OK)
                        {
                            return retCVmdSen;
                        }
                        else
                        {
                            strOutVal = strOut;
                        }
                        strCgiTextList.Add(strOutVal);
                    }
                }
            }

            // VMDエリア設定の送信CGI文字列を作成（複数のCGIパラメータを'&'で結合する）
            CGIText cgiVmd = new CGIText();
            // Added even when no items were collected; the parameter string is then whatever
            // CombainCGIParms returns for an empty list.
            cgiVmd.CGIName = base.GetCgiName(CGICommand.set_vmdarea);
            cgiVmd.CGIParm = this.CombainCGIParms(strCgiTextList);

            strCGITexts.Add(cgiVmd);

            return DeviceCtrl.RET_OK;
        }
        #endregion

        /// <summary>
        /// Points entries 8 and 9 of the CGI name table at set_h264 and set_h264_2, and switches
        /// the Mpeg parameter formats to their h264_ forms. It overwrites through indexers, so
        /// repeated calls leave the same state, and nothing here restores the previous values.
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            this.m_CgiNameTable[8] = @"set_h264";
            this.m_CgiNameTable[9] = @"set_h264_2";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }
    }
}
