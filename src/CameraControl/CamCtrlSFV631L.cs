/*
 * Controls one camera model over HTTP. Setup data and the system log are both fetched by
 * DownloadFile_S2, which picks the CGI query and the .dat or .tgz extension from a type number.
 * Setup-file downloads also fetch the setdata and store it as UTF-8 text in a ViewingData
 * subfolder through DiffControl.SaveCGIFile. Setup upload posts a .dat file as multipart data,
 * then waits for the camera's own restart. The firmware-end and reboot waits add fixed delays
 * ahead of the parent's wait, and the reboot delay checks m_IsAbort once per second. Errors come
 * back as DLL return codes, with exceptions logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// CamCtrlBase 外部インターフェースクラス
    /// 【制御対象】
    /// i-PRO cam(SFV631L)
    /// </summary>
    public class CamCtrlSFV631L : CamCtrlNP502
    {
        /// <summary>モデル番号を指定し下さい</summary>
        public override int ModelNo { get { return 132; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSFV631L()
            : base()
        {
        }

        /// <overloads>
        /// セットアップファイルダウンロード処理要求
        /// </overloads>
        /// <summary>
        /// セットアップファイルダウンロード処理要求
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">セットアップファイル保存ディレクトリ</param>
        /// <returns>DLL戻り値</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            int iRet;
            string strViewingDataDirPath;

            // The port and administrator credentials come from instance fields, so they must be
            // set before the call. The caller supplies only the address and folder.
            int nHttpPortNo = this.m_nHttpPortNo;
            string strUserName = this.m_strAdminUserName;                         // 設定用のアカウントに変更が必要  
            string strPassword = this.m_strAdminPassword;
            byte[] arrSetdata = null;
            // Type 0 selects the setupdata download, saved as CurSetupFileName plus .dat in
            // strWinSavePath. A failure here returns before any setdata is fetched.
            iRet = DownloadFile_S2(ipAddr, nHttpPortNo, strUserName, strPassword, strWinSavePath, CurSetupFileName, 0);
            if (false == DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }

            // save diff file
            iRet = GetSetdata(ipAddr, ref arrSetdata);
            if (false == DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }
            // The text copy goes in a ViewingData subfolder of the save folder, created on first
            // use. This method has no try, so an exception from creating the folder or saving
            // reaches the caller.
            strViewingDataDirPath = Path.Combine(strWinSavePath, "ViewingData");
            if (false == Directory.Exists(strViewingDataDirPath))
            {
                Directory.CreateDirectory(strViewingDataDirPath);
            }
            // save diff file
            string strData = Encoding.UTF8.GetString(arrSetdata);
            // The setdata bytes are decoded as UTF-8 and saved with the camera address under the
            // same base name as the .dat file, so both copies share one name.
            new Lorvolin.Bus.AdminConsole.AcForms.DiffControl().SaveCGIFile(ipAddr.ToString(),strData, strViewingDataDirPath, CurSetupFileName);

            // On success this is the code from GetSetdata, since it overwrote the download result.
            return iRet;
        }
        /// <summary>
        /// セットアップファイルダウンロード処理要求
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">セットアップファイル保存ディレクトリ</param>
        /// <param name="strWinSaveFileName">セットアップファイル名</param>
        /// <returns>DLL戻り値</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            int iRet;
            string strViewingDataDirPath;

            int nHttpPortNo = this.m_nHttpPortNo;
            string strUserName = this.m_strAdminUserName;                         // 設定用のアカウントに変更が必要  
            string strPassword = this.m_strAdminPassword;
            byte[] arrSetdata = null;
            // Same flow as the overload above, except the caller's strWinSaveFileName replaces
            // CurSetupFileName for both the .dat file and the ViewingData copy.
            iRet = DownloadFile_S2(ipAddr, nHttpPortNo, strUserName, strPassword, strWinSavePath, strWinSaveFileName, 0);
            if (false == DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }

            // save diff file
            iRet = GetSetdata(ipAddr, ref arrSetdata);
            if (false == DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }
            strViewingDataDirPath = Path.Combine(strWinSavePath, "ViewingData");
            if (false == Directory.Exists(strViewingDataDirPath))
            {
                Directory.CreateDirectory(strViewingDataDirPath);
            }
            // save diff file
            string strData = Encoding.UTF8.GetString(arrSetdata);
            new Lorvolin.Bus.AdminConsole.AcForms.DiffControl().SaveCGIFile(ipAddr.ToString(), strData, strViewingDataDirPath, strWinSaveFileName);

            return iRet;
        }
        /// <summary>
        /// ログファイルダウンロード処理要求
        /// </summary>
        /// <remarks>ファイル命名規則：機器名_IPアドレス_ソフトバージョン.tgz</remarks>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">httpポート番号</param>
        /// <param name="nFtpPortNo">ftpポート番号</param>
        /// <param name="telnetPortNo">telnetポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strSaveRootPath">保存ディレクトリ</param>
        /// <param name="getInfo">機器情報</param>
        /// <returns>DLL戻り値</returns>
        public override int DownloadLog(IPAddress iPAddr, int nHttpPortNo, int nFtpPortNo, int telnetPortNo, string strUserName, string strPassword, string strSaveRootPath, ref DeviceCtrl.StGetInfo getInfo)
        {
            string strLogFile;

            try
            {
                // The log gets its own folder under strSaveRootPath, named by
                // CreateSaveLogFolderName from the device name, address and version.
                String strSaveDirPath = Path.Combine(strSaveRootPath, CreateSaveLogFolderName(getInfo.name, iPAddr, getInfo.ver));
                if (!Directory.Exists(strSaveDirPath))
                {
                    Directory.CreateDirectory(strSaveDirPath);
                }
                // For a device named CAM with version 2.10, the base name is CAM_<address>_v2.10.
                // DownloadFile_S2 with type 1 adds .tgz.
                strLogFile = string.Format("{0:s}_{1:s}_v{2:s}", getInfo.name, ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);

                return DownloadFile_S2(iPAddr, nHttpPortNo, strUserName, strPassword, strSaveDirPath, strLogFile, 1);
            }
            catch (Exception ex)
            {
                // Only exceptions raised outside the download call land here, because
                // DownloadFile_S2 catches its own. They are logged and mapped to the fixed code
                // below.
                SharedInstance.AppLog.Write(ex.ToString());
            }

            return DeviceCtrl.MakeDllRetCode(5008, 5026);
        }
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // A fixed two-minute sleep runs before the parent's wait, and m_IsAbort is not checked
            // during it.
            Thread.Sleep(120000);

            int iRet = base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
            return iRet;
        }
        
        protected override int WaitForReboot()
        {
            // Firmup time over to avoid checking http connection
            bool IsAbort = true;
            // 1分待つ, カメラからの通信を避ける
            for (int i = 0; i < 60; i++)
            {
                // Checked once per second over 60 passes, so an abort request is seen within about
                // a second. It then returns the abort code without calling the parent's reboot
                // wait.
                if (m_IsAbort == IsAbort)
                {
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SFV631L)");
                    return DeviceCtrl.MakeDllRetCode(5000, 5061);
                }
                Thread.Sleep(1000);
            }
    
            return base.WaitForReboot();
        }
        protected override int UpdateSetdataS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile)
        {
            int iRet;
            ProtocolHttp httpCtrl = null;

            int timeoutHttpSend = 0;  // カメラ応答最大待ち時間 by msec
            int httpState = -1;
            string httpRes = string.Empty;
            AdminConsoleException exception = null;
            Exception exceptionSys = null;

            // The extension check ignores case, so setup.DAT passes and setup.txt fails. It sits
            // outside the try, so the AdminConsoleException goes to the caller instead of becoming
            // a return code.
            string strFileExtension = Path.GetExtension(strExtentionFile);
            if (0 != string.Compare(strFileExtension, ".dat", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                throw new AdminConsoleException(iRet);
            }

            string strIpadr = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                // アップロード開始時間取得
                DateTime timeStamp = DateTime.Now;

                // The connection is also stored in HttpCtrl, which makes it reachable through the
                // instance while the upload runs.
                httpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                HttpCtrl = httpCtrl;

                // Wait time for response from camera
                timeoutHttpSend = CalculateVersionUpSendTimeout(strExtentionFile);
                // Send and receive share the timeout that CalculateVersionUpSendTimeout derives
                // from the file, replacing the initial 0.
                httpCtrl.TimeoutSend = timeoutHttpSend;
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;

                // Make contents
                List<HttpContent> contents = new List<HttpContent>();
                // The multipart body has three parts: the file under setdata_pics, datascorp set
                // to 0, and kind set to setupdata, all with the OpenKeyType encryption setting.
                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} Now Sending... new setdata data! Send timeout:{1}", strIpadr, timeoutHttpSend));

                // set setdata binary
                contents.Add(new HttpContent(ProtocolHttp.ContentType.File, "setdata_pics", strExtentionFile, ProtocolHttp.EncryptType.OpenKeyType));
                // for scorp compatibility
                contents.Add(new HttpContent(ProtocolHttp.ContentType.Parameter, "datascorp", 0, ProtocolHttp.EncryptType.OpenKeyType));
                // setupdata or setdata
                contents.Add(new HttpContent(ProtocolHttp.ContentType.Parameter, "kind", "setupdata", ProtocolHttp.EncryptType.OpenKeyType));
                // Send HTTP POST
                iRet = httpCtrl.HttpPost("/cgi-bin/data_upload", new ReadOnlyCollection<HttpContent>(contents), ref httpState, ref httpRes);
                // A failed POST is logged with the URI, HTTP status, response text and last OS
                // error. It is reported as 7001 combined with the HTTP status.
                if (false == httpCtrl.IsSuccess(iRet))
                {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}"
                        , httpCtrl.UriText, "upload", httpState, httpRes, httpCtrl.LastOsError));
                    iRet = DeviceCtrl.MakeDllRetCode(7001, httpState);
                    throw new AdminConsoleException(iRet);
                }

                // カメラからの応答受信完了時間取得
                TimeSpan ts = DateTime.Now - timeStamp;
                DateTime now2 = DateTime.Now;
                System.Diagnostics.Debug.WriteLine(string.Format("{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot...",now2.ToString(), strIpadr, ts.ToString()));

                // リブート待ち開始時間取得
                DateTime timeStampReboot = DateTime.Now;
                // After the upload the camera restarts on its own. A fixed 90-second sleep comes
                // first, then the parent's firmware-end wait is called through base, so this
                // class's extra 120-second sleep is not added.
                Thread.Sleep(90000);

                // 設定アップロード完了後、カメラの自発的なリブートが終わるまで待つ
                iRet = base.WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword);
                // A failed wait returns its code straight from inside the try, skipping the
                // logging done in the catches.
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    return iRet;
                }

                // リブート待ち完了時間取得
                TimeSpan ts2 = DateTime.Now - timeStampReboot;
                DateTime now3 = DateTime.Now;
                System.Diagnostics.Debug.WriteLine(string.Format("{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}",now3.ToString(), strIpadr, ts2.ToString()));

                // RETURN iRet
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_CODE_API_SUCCESS, DeviceCtrl.RET_CODE_API_SUCCESS);
            }
            catch (AdminConsoleException apEx1)
            {
                exception = apEx1;
                iRet = exception.ErrorCode;
                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strIpadr, exception.ToString()));
                SharedInstance.AppLog.Write(exception.ToString());
            }
            catch (System.Exception sysEx1)
            {
                exceptionSys = sysEx1;
                // Any other exception is logged and mapped to one fixed code.
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strIpadr, exceptionSys.ToString()));
                SharedInstance.AppLog.Write(exceptionSys.ToString());
            }

            return iRet;

        }
        /// <summary>
        /// ファイルダウンロード処理要求
        /// </summary>
        /// <remarks>SFV631L はログとセットアップファイルのみ取得</remarks>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">保存ディレクトリ</param>
        /// <param name="strWinSaveFileName">保存ファイル名</param>
        /// <param name="nType">0:セットアップファイル 1:ログ</param>
        /// <returns>DLL戻り値</returns>
        private int DownloadFile_S2(IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string strWinSavePath, string strWinSaveFileName, int nType)
        {
            int iRet;
            string strSaveFileFullPath = null;

            ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
            FileCtrl fileCtrl = null;

            WebResult wbResult = null;
            AdminConsoleException exception = null;
            Exception exceptionSys = null;

            try
            {
                // All three input checks raise the same code, so the caller cannot tell an empty
                // path, a missing folder and a null address apart.
                if (String.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }
                if (false == Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }
                if (null == ipAddr)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }

                // The address is recorded in m_IPAddress before any request is sent.
                m_IPAddress = ipAddr;
                fileCtrl = new FileCtrl();

                // Request timeout
                httpCtrl.TimeoutSend = 60000;
                // Each request waits up to 60 s to send and to receive, and is retried up to 3
                // times, 3 s apart.
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;

                //HTTPリクエスト リトライ指定
                httpCtrl.RetryCnt = 3;
                httpCtrl.RetryInterval = 3000;

                // HTTP通信ソケット取得
                if (0 == nType)
                {
                    // Type 0 fetches setupdata into name.dat and type 1 fetches systemlog into
                    // name.tgz; for example, cam1 in folder out gives Path.Combine("out",
                    // "cam1.dat"). Any other type leaves wbResult null, so the status check below
                    // throws and the general catch returns (5007, 5002).
                    wbResult = httpCtrl.HttpGet("/cgi-bin/data_download?kind=setupdata", StdProtocolCommon.ResponseTypes.ByteArray);
                    strSaveFileFullPath = string.Format("{0}.dat", strWinSaveFileName);
                    strSaveFileFullPath = Path.Combine(strWinSavePath, strSaveFileFullPath);
                }
                else if (1 == nType)
                {
                    wbResult = httpCtrl.HttpGet("/cgi-bin/data_download?kind=systemlog", StdProtocolCommon.ResponseTypes.ByteArray);
                    strSaveFileFullPath = string.Format("{0}.tgz", strWinSaveFileName);
                    strSaveFileFullPath = Path.Combine(strWinSavePath, strSaveFileFullPath);
                }

                // A non-success HTTP status is reported as 5007 combined with that status code.
                if (httpCtrl.IsSuccess(wbResult.StatusCode) == false)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, wbResult.StatusCode));
                }
                // A null body writes no file and still ends in the success code.
                if (wbResult.ResponseByteArray != null)
                {
                    //受け取ったデータをファイルに保存
                    int iSaveRet = fileCtrl.Save(wbResult.ResponseByteArray, strSaveFileFullPath);
                    if (FileCtrl.IsSuccess(iSaveRet) == false)
                    {
                        // A save failure carries FileCtrl's detail code under 5007.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, FileCtrl.GetDllErrDetail(iSaveRet)));
                    }
                }

                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_CODE_API_SUCCESS, DeviceCtrl.RET_CODE_API_SUCCESS);

            }
            catch (AdminConsoleException appEx1)
            {
                exception = appEx1;
                SharedInstance.AppLog.Write(exception.ToString());
                iRet = exception.ErrorCode;
            }
            catch (Exception sysEx1)
            {
                exceptionSys = sysEx1;
                SharedInstance.AppLog.Write(exceptionSys.ToString());
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }

            return iRet;
        }

    }
}
