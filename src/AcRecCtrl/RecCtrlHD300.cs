/*
 * Adapts the ND300 recorder control to the HD300 family. It reports model code 4, keeps the FTP
 * port closed, and replaces the firmware update paths with an HD300-specific HTTP sequence. Both
 * UpdateFirmwareSystem and UpdateFirmwareOS send SYSTEM=KILL to update.cgi, pause five seconds,
 * and build the upload fields through CreateVersionUpInformationForSystem or ForOS. They then POST
 * the file, judge the reply text, request RESET=1 and wait for the reboot. The system path also
 * releases the ExecutiveParallel lock tracked by the shared m_LockExecutiveParallel flag.
 * UpdateFirmware lets only models 6, 7 and 8 reach the base update.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Collections.ObjectModel;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// RecCtrlHD300 class
    /// </summary>
    /// <description>Ver2.4 HD300のコントロールクラスの実装</description>
    public class RecCtrlHD300 : RecCtrlND300
    {
        /// <summary>
        /// Model number
        /// </summary>
        public override int ModelNo
        {
            // Model code 4; UpdateFirmware below compares ModelNo against 6, 7 and 8, so an
            // instance of this class itself is refused there.
            get { return 4; }
        }

        /// <summary>
        /// Flag to open the ftp port.
        /// </summary>
        protected override bool NeedOpenFtpPort
        {
            // Overrides the base flag so that HD300 devices report that no FTP port needs opening.
            get { return false; }
        }

        /// <summary>
        /// HD300 Systemバージョンアップに必要な拡張ユニットのバージョン
        /// </summary>
        public override string SystemVersionCanVersionUpExtendUnit
        {
            // Supplies the HD300 value kept in DeviceCtrl as the system version required of the
            // extend unit; every subclass inherits it unchanged.
            get { return DeviceCtrl.HD300SystemVersionCanVersionUpExtendUnit; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <remarks></remarks>
        public RecCtrlHD300()
            : base()
        {
        }

        /// <summary>
        /// Gets the number of device.
        /// </summary>
        /// <param name="ipAddr">IPAddress.</param>
        /// <param name="httpPortNo">HTTP port number.</param>
        /// <param name="userName">User logon name.</param>
        /// <param name="password">User password.</param>
        /// <param name="serialNo">Character string of the serial number is stored.</param>
        /// <returns>In the event of success DeviceCtrl.DeviceResultCodeSuccess
        /// In the event of an error, regardless of error details, an error code</returns>
        /// <remarks>Ver2.21 add</remarks>
        public override int GetSerialNo(IPAddress ipAddr, int httpPortNo, string userName, string password, ref string serialNo)
        {
            // Never queries the device: every call returns the same error code built from 5018 and
            // 5011, and serialNo is left as the caller passed it.
            return DeviceCtrl.MakeDllRetCode(5018, 5011);
        }

        /// <summary>
        /// Determines whether success in the server response string update.
        /// </summary>
        /// <param name="strHttpRes">Character string of http response.</param>
        /// <returns>
        /// 	<c>true</c> if the update is successful to; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks></remarks>
        protected override bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
        {
            // A null response counts as a failed update rather than throwing.
            if (null == strHttpRes)
            {
                return false;
            }

            // Any case-insensitive occurrence of "error" anywhere in the reply means failure; for
            // example "Update ERROR" gives false, and a reply without that word gives true.
            return (0 <= strHttpRes.IndexOf("error", StringComparison.CurrentCultureIgnoreCase)) ? false : true;
        }

        /// <summary>
        /// Update firmware version
        /// </summary>
        /// <param name="iPAddr">IP address</param>
        /// <param name="httpPortNo">HTTP port number</param>
        /// <param name="userName">User Name</param>
        /// <param name="password">Password</param>
        /// <param name="fileNameSystem">SYSTEM firmware file open path</param>
        /// <param name="fileNameOS">OS firmware file open path</param>
        /// <param name="fileNameExtend">EXTEND firmware file open path</param>
        /// <param name="getInfo">Process result parameters</param>
        /// <returns>A negative value is the Error code from SNDevCtrl fixed value is a Success</returns>
        /// <remarks>Ver2.4 Add Class</remarks>
        public override int UpdateFirmware(IPAddress iPAddr, int httpPortNo, string userName, string password, string fileNameSystem, string fileNameOS, string fileNameExtend, ref DeviceCtrl.StGetInfo getInfo)
        {
            // Only model codes 6, 7 and 8 (RecCtrlHD316A, RecCtrlHD350 and RecCtrlHD309) get
            // through to the base update. ModelNo is virtual, so the check sees the subclass
            // value, and models 4, 5 and 9 receive the 5005/5032 error code.
            if ((6 != ModelNo) && (7 != ModelNo) && (8 != ModelNo))
            {
                return DeviceCtrl.MakeDllRetCode(5005, 5032);
            }

            return base.UpdateFirmware(iPAddr, httpPortNo, userName, password, fileNameSystem, fileNameOS, fileNameExtend, ref getInfo);
        }

        /// <summary>
        /// Obtains the version of the OS to firmware.
        /// </summary>
        /// <param name="ipAddr">IP address</param>
        /// <param name="nHttpPortNo">HTTP port number</param>
        /// <param name="strUser">User name</param>
        /// <param name="strPass">password</param>
        /// <param name="firmwareVersion">Version of OS firmware</param>
        /// <returns>Process results. Success with an empty version because HD300 does not acquire the OS version</returns>
        /// <remarks>Ver2.10 Add Class<br/>
        /// Ver2.21 OSバージョンの取得処理を変更（NDと同一に）し正常終了のリザルトを返却するように変更
        /// </remarks>
        public override int GetCurrentFirmwareOSVersion(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string firmwareVersion)
        {
            // Ver2.21 Start += 2 lines
            firmwareVersion = string.Empty;
            // The out value is cleared before returning success, so callers get an empty version
            // string rather than the value they passed in.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DeviceResultSucceed, DeviceCtrl.DeviceResultSucceed);
        }


        #region Overridable method
        /// <summary>
        /// Create instance of the ProtocolFtpExt.
        /// </summary>
        /// <returns>instance of the ProtocolFtpExt</returns>
        /// <remarks></remarks>
        protected override ProtocolFtpExt CreateFtpExtCtrl()
        {
            // Any FTP extension work obtained through this factory uses the HD300 variant,
            // ProtocolFtpExtHD300.
            return new ProtocolFtpExtHD300();
        }

        /// <summary>
        /// start re-boot device and wait for re-boot.
        /// </summary>
        /// <returns>Result of re-boot device.</returns>
        /// <remarks>Ver2.25 Add</remarks>
        protected override int WaitForReboot()
        {
            // please wait this time.
            Thread.Sleep(4 * 60 * 1000 + 30 * 1000);
            // Reached only after the thread has been blocked for a fixed 4×60×1000 + 30×1000 =
            // 270,000 ms (four and a half minutes). Success is then returned unconditionally; the
            // device is never polled.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DeviceResultSucceed, DeviceCtrl.DeviceResultSucceed);
        }

        /// <summary>
        /// Create device log information.
        /// </summary>
        /// <remarks>Ver2.23 Add device log ID=33</remarks>
        protected override void CreateLogInformation()
        {
            // Base entries are added first, so the HD300 USER_DATA folder entry always comes after
            // them in m_LogInfoList.
            base.CreateLogInformation();

            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "/user/HD300/USER_DATA/"));
        }

        /// <summary>
        /// バージョンアップに必要な情報の作成を行う(Extend用)
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strFirmDataFile">バージョンアップファイル名</param>
        /// <param name="verUpCgiName">バージョンアップ用CGI名</param>
        /// <param name="httpContents">送信変数規定情報のHTTPコンテンツ</param>
        /// <param name="extendUnitVersions">拡張ユニットの現在使用しているバージョン(Out)</param>
        /// <returns>処理結果</returns>
        /// <remarks>Ver2.6 MPR16対応</remarks>
        protected override int CreateVersionUpInformationForExtend(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strFirmDataFile, ref string verUpCgiName, ref List<HttpContent> httpContents, ref string[] extendUnitVersions)
        {
            int nRetCode;

            // The base builds the CGI name, the HTTP contents and extendUnitVersions; this
            // override only post-processes the version labels.
            nRetCode = base.CreateVersionUpInformationForExtend(iPAddr, nHttpPortNo, strUserName, strPassword, strFirmDataFile, ref verUpCgiName, ref httpContents, ref extendUnitVersions);

            // On failure the base results are returned untouched and no relabelling happens.
            if (!DeviceCtrl.IsSuccess(nRetCode))
            {
                return nRetCode;
            }

            // 拡張ユニット情報を修正 BUILT-IN -> EXT[1,2,3]
            string strCurVer;
            string strExtFormatString;
            int nCount;
            int nSize;

            strExtFormatString = "BUILT-IN";
            // Assumes the base left a non-null array when it succeeded. An empty array skips the
            // loop through the size check below, which keeps the do-while from reading index 0.
            nSize = extendUnitVersions.Length;

            nCount = 0;
            if (0 < nSize)
            {
                do
                {
                    // Each entry is uppercased only for matching. It is written back, uppercased,
                    // only when it contains BUILT-IN, so other entries keep their original case.
                    strCurVer = extendUnitVersions[nCount].ToUpper();
                    if (0 <= strCurVer.IndexOf(strExtFormatString))
                    {
                        // The label becomes EXT plus the 1-based slot: for example entry 1
                        // "built-in v2" is uppercased to "BUILT-IN V2" and stored as "EXT2 V2".
                        extendUnitVersions[nCount] = strCurVer.Replace(strExtFormatString, string.Format("EXT{0}", nCount + 1));
                    }
                    ++nCount;
                } while (nCount < nSize);
            }
            return nRetCode;
        }
        #endregion


        #region overrided
        /// <summary>
        /// Determines whether success in the server response string update.
        /// </summary>
        /// <param name="strHttpRes">Character string of http response.</param>
        /// <returns>
        /// 	<c>true</c> if the update is successful to; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>Ver2.10 Add class for OS update.</remarks>
        protected override bool IsSuccessVersionUpSystemOS(string strHttpRes)
        {
            // HD300 is response of server and event update termination processing is different
            bool bRet = false;

            // The OS upload counts as successful only when "Expand Success", matched
            // case-insensitively, appears somewhere after the first character of the reply; any
            // other reply means failure.
            if (0 < strHttpRes.IndexOf("Expand Success", StringComparison.CurrentCultureIgnoreCase))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// バージョンアップに必要な情報の作成を行う(System用)
        /// </summary>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strFirmDataFile">バージョンアップファイル名</param>
        /// <param name="verUpCgiName">バージョンアップ用CGI名</param>
        /// <param name="httpContents">送信変数規定情報のHTTPコンテンツ</param>
        /// <returns>処理結果</returns>
        /// <remarks></remarks>
        protected override int CreateVersionUpInformationForSystem(string strUserName, string strPassword, string strFirmDataFile, ref string verUpCgiName, ref List<HttpContent> httpContents)
        {
            // The system and OS uploads go to the same update.cgi; only the name of the file field
            // differs.
            verUpCgiName = "/cgi-bin/update.cgi";

            httpContents = new List<HttpContent>();
            // USER and PASS are sent as text fields marked VarEncryptNo, ahead of the binary file
            // field.
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.VarContentText, "USER", strUserName, ProtocolHttp.EncryptType.VarEncryptNo));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.VarContentText, "PASS", strPassword, ProtocolHttp.EncryptType.VarEncryptNo));
            // SYS_FILE carries the file named by strFirmDataFile as binary content. Nothing here
            // can fail, so the success code is always returned.
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.VarContentBinary, "SYS_FILE", strFirmDataFile, ProtocolHttp.EncryptType.VarEncryptNo));
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DeviceResultSucceed, DeviceCtrl.DeviceResultSucceed);
        }

        /// <summary>
        /// バージョンアップに必要な情報の作成を行う(OS用)
        /// </summary>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strFirmDataFile">バージョンアップファイル名</param>
        /// <param name="verUpCgiName">バージョンアップ用CGI名</param>
        /// <param name="httpContents">送信変数規定情報のHTTPコンテンツ</param>
        /// <returns>処理結果</returns>
        /// <remarks></remarks>
        protected override int CreateVersionUpInformationForOS(string strUserName, string strPassword, string strFirmDataFile, ref string verUpCgiName, ref List<HttpContent> httpContents)
        {
            verUpCgiName = "/cgi-bin/update.cgi";

            httpContents = new List<HttpContent>();
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.VarContentText, "USER", strUserName, ProtocolHttp.EncryptType.VarEncryptNo));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.VarContentText, "PASS", strPassword, ProtocolHttp.EncryptType.VarEncryptNo));
            // For OS updates the firmware file goes under OS_FILE instead of SYS_FILE.
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.VarContentBinary, "OS_FILE", strFirmDataFile, ProtocolHttp.EncryptType.VarEncryptNo));
            // A SYS_FILE field of type FileName with a null value is still added after OS_FILE, so
            // the request always carries both field names.
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.FileName, "SYS_FILE", null, ProtocolHttp.EncryptType.VarEncryptNo));
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DeviceResultSucceed, DeviceCtrl.DeviceResultSucceed);
        }

        /// <summary>
        /// IPカメラのシステムファームウェアバージョンアップを行う
        /// </summary>
        /// <param name="iPAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="systemVersionUpFileName"></param>
        /// <returns></returns>
        /// <remarks>Ver2.4 Add Class</remarks>
        protected override int UpdateFirmwareSystem(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string systemVersionUpFileName)
        {
            // Constant true, compared against m_LockExecutiveParallel in the finally block, so the
            // lock is released there only while the shared flag is still set.
            bool hasLock = true; // To calculate the execution time into consideration, in HD300 is fixed
            int nRetCode;
            string strCgiFullName = null;
            List<HttpContent> httpContents = null;
            WebResult wResultSys = null;
            AdminConsoleException exAc = null;
            Exception exOther = null;

            try
            {
                // check version up fileの整合性を check
                ResultCheckFirmwareFileName resFitm = null;
                // The file is checked as a Bin-type version-up file before any request is sent. A
                // bad file throws with code 5005 and the check's detail, and the device is never
                // contacted.
                VersionUpFile vupSys = new VersionUpFile(systemVersionUpFileName);
                nRetCode = vupSys.CheckValidFormatVersionUpFile(VersionUpFile.VersionUpFileType.Bin, ref resFitm);
                if (false == vupSys.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, DeviceCtrl.GetDllErrDetail(nRetCode)));
                }

                // バージョンアップファイル送信より前に処理時間を計算し、アプリケーションのタイムアウトに反映するように変更
                int sendTimeout = CalculateVersionUpSendTimeout(systemVersionUpFileName);

                // HD300 12.09.10 SYSTEMリセット → IPIMG起動処理を追加
                ProtocolHttp httpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                // The timeout computed from the file applies to both send and receive of the KILL
                // request. It is replaced by DeviceCtrl.TimeoutSendVersionUpFile before the
                // upload.
                httpCtrl.TimeoutSend = sendTimeout;
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;
                // User name and password go in the query string of the SYSTEM=KILL request. This
                // request must succeed before the upload is built; a failure throws with code
                // 5025.
                strCgiFullName = string.Format("/cgi-bin/update.cgi?SYSTEM=KILL&USER={0}&PASS={1}",
                    strUserName, strPassword);
                nRetCode = httpCtrl.HttpGet(strCgiFullName).StatusCode;
                if (false == httpCtrl.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5025, ProtocolCommon.GetDllErrDetail(nRetCode)));
                }
                // wait re-starting camera
                Thread.Sleep(1000 * 5);

                // バージョンアップ情報の作成
                strCgiFullName = string.Empty;
                httpContents = null;
                // Called virtually, so a subclass override of CreateVersionUpInformationForSystem
                // changes the CGI name and fields posted below.
                nRetCode = CreateVersionUpInformationForSystem(strUserName, strPassword, systemVersionUpFileName,
                    ref strCgiFullName, ref httpContents);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, DeviceCtrl.GetDllErrDetail(nRetCode)));
                }

                // バージョンアップ開始
                httpCtrl.TimeoutSend = DeviceCtrl.TimeoutSendVersionUpFile;
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;
                // The fields are wrapped read-only. The result carries both the HTTP status and
                // the response text, and each is checked below.
                wResultSys = httpCtrl.HttpPost(strCgiFullName, new ReadOnlyCollection<HttpContent>(httpContents), ProtocolHttp.ResponseTypes.Refer);
                // An HTTP failure is logged with the device IP and status, and the status itself
                // becomes the detail of the returned 5005 code.
                if (false == httpCtrl.IsSuccess(wResultSys.StatusCode))
                {
                    // ログ出力
                    Object[] objLog = new Object[2];
                    objLog[0] = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    objLog[1] = wResultSys.StatusCode;
                    SharedInstance.AppLog.Write(string.Format(null, "Error : Update Firmware. ip:{0:s} HttpState:{1:d}", objLog));

                    // エラー返却
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, wResultSys.StatusCode));
                }

                // バージョンアップファイル送信終了通知により排他解除
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);

                // An accepted POST is also judged by its text, after the lock has already been
                // released. A failing reply is logged in full and mapped to detail 401 when it
                // contains "Authorization error", otherwise to 5024.
                if (false == this.IsSuccessVersionUpSystemSoftware(wResultSys.ResponseString))
                {
                    // ログ出力
                    object[] objLog = new object[1];
                    objLog[0] = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    SharedInstance.AppLog.Write(string.Format(null, "Error : Update Firmware. ip:{0:s} Please check the sent http contents.", objLog));
                    SharedInstance.AppLog.Write(wResultSys.ResponseString);

                    // for authorization error
                    if (0 < wResultSys.ResponseString.IndexOf("Authorization error"))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            5005, 401));
                    }

                    // error return
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, 5024));
                }

                // HD300 12.09.13 カメラリセット処理を追加
                strCgiFullName = "/cgi-bin/update.cgi?RESET=1";
                // The reset request fails the update only on a 4xx or 5xx status. Any other
                // unsuccessful status is ignored, and the flow goes on to wait for the reboot.
                wResultSys = httpCtrl.HttpGet(strCgiFullName, ProtocolHttp.ResponseTypes.Refer);
                if (!httpCtrl.IsSuccess(wResultSys.StatusCode))
                {
                    // Integer division yields the status class: for example 503 / 100 = 5 throws,
                    // while 302 / 100 = 3 does not.
                    int nStatusClassCode = wResultSys.StatusCode / 100;

                    if (4 == nStatusClassCode || 5 == nStatusClassCode)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            5005,
                            wResultSys.StatusCode));
                    }
                }

                // wait re-starting camera
                nRetCode = this.WaitForReboot(iPAddr, nHttpPortNo, strUserName, strPassword, 7200000, 60000);
                // If the device is not found running again, that result is returned directly. The
                // return still passes through the finally block, so the lock flag is still
                // checked.
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {// 起動完了したことを見つけられなかったのでエラー
                    return nRetCode;
                }

                // The success code is produced only after both the reset and the reboot wait have
                // passed.
                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DeviceResultSucceed, DeviceCtrl.DeviceResultSucceed);
            }
            catch (AdminConsoleException exLocal)
            {
                exAc = exLocal;
                // Every planned failure above is thrown as AdminConsoleException carrying a
                // ready-made code, so this catch returns that code after logging.
                nRetCode = exAc.ErrorCode;
                Debug.WriteLine("Error Update firmware for System! " + exAc.ToString());
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(exAc.ToString());
                }
            }
            catch (Exception exLocal)
            {
                exOther = exLocal;
                // Any other exception collapses to the fixed 5005/5002 code; its details go only
                // to the debug output and the application log.
                nRetCode = DeviceCtrl.MakeDllRetCode(5005,
                    5002);
                Debug.WriteLine("Error Update firmware for System! " + exOther.ToString());
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(exOther.ToString());
                }
            }
            finally
            {
                // バージョンアップファイル送信終了通知により排他解除
                if (hasLock == m_LockExecutiveParallel)
                {
                    // Runs on every exit path, including exceptions thrown before the release
                    // after the POST. It releases the ExecutiveParallel lock while
                    // m_LockExecutiveParallel still reads true.
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);
                }
            }

            // Holds either the success code or the code set by one of the catch blocks.
            return nRetCode;
        }

        /// <summary>
        /// IPカメラの OSファームウェアバージョンアップを行う
        /// </summary>
        /// <param name="iPAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="osVersionUpFileName"></param>
        /// <returns></returns>
        /// <remarks>Ver2.4 Add Class<br/>
        /// Ver2.20 受信終了直後の処理で結果がタイムアウトエラーになるため、Timeout値の調整を追加
        /// </remarks>
        protected override int UpdateFirmwareOS(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string osVersionUpFileName)
        {
            int nRetCode;
            string strCgiFullName = null;
            List<HttpContent> httpContents = null;
            WebResult wResultOs = null;
            AdminConsoleException exAc = null;
            Exception exOther = null;

            try
            {
                // Unlike the system path, this path has no file format check before contacting the
                // device, and no lock handling or finally block.
                int sendTimeout = this.CalculateVersionUpSendTimeout(osVersionUpFileName);

                // HD300 12.09.10 SYSTEMリセット → IPIMG起動処理を追加
                ProtocolHttp httpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                httpCtrl.TimeoutSend = sendTimeout;
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;
                strCgiFullName = string.Format("/cgi-bin/update.cgi?SYSTEM=KILL&USER={0}&PASS={1}",
                    strUserName, strPassword);
                // A failed KILL request aborts with code 5025 before any file is sent.
                nRetCode = httpCtrl.HttpGet(strCgiFullName).StatusCode;
                if (!httpCtrl.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5025, ProtocolHttp.GetDllErrDetail(nRetCode)));
                }
                // wait re-starting camera
                Thread.Sleep(1000 * 5);

                // バージョンアップ情報の作成
                strCgiFullName = String.Empty;
                httpContents = null;
                // Virtual call; the override in this class posts OS_FILE plus an empty SYS_FILE
                // field to update.cgi.
                nRetCode = CreateVersionUpInformationForOS(strUserName, strPassword, osVersionUpFileName,
                    ref strCgiFullName, ref httpContents);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, DeviceCtrl.GetDllErrDetail(nRetCode)));
                }

                // バージョンアップ開始
                httpCtrl.TimeoutSend = DeviceCtrl.TimeoutSendVersionUpFile;
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;
                // The upload uses the fixed DeviceCtrl.TimeoutSendVersionUpFile for both
                // directions, not the file-based timeout computed earlier.
                wResultOs = httpCtrl.HttpPost(strCgiFullName, new ReadOnlyCollection<HttpContent>(httpContents), ProtocolHttp.ResponseTypes.Refer);
                if (false == httpCtrl.IsSuccess(wResultOs.StatusCode))
                {
                    // ログ出力
                    Object[] objLog = new Object[2];
                    objLog[0] = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    objLog[1] = wResultOs.StatusCode;
                    SharedInstance.AppLog.Write(string.Format(null, "Error : OS version up. ip:{0:s} HttpState:{1:d}", objLog));

                    // エラー返却
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, wResultOs.StatusCode));
                }

                // OS success is decided by IsSuccessVersionUpSystemOS, which looks for "Expand
                // Success", whereas the system upload checks for the absence of "error".
                if (false == this.IsSuccessVersionUpSystemOS(wResultOs.ResponseString))
                {
                    // ログ出力
                    object[] objLog = new object[1];
                    objLog[0] = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    SharedInstance.AppLog.Write(string.Format(null, "Error : OS version up. ip:{0:s} Please check the sent http contents.", objLog));
                    SharedInstance.AppLog.Write(wResultOs.ResponseString);

                    // for authorization error
                    if (0 < wResultOs.ResponseString.IndexOf("Authorization error"))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            5005, 401));
                    }

                    // error return
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        5005, 5024));
                }

                // HD300 12.09.13 カメラリセット処理を追加
                strCgiFullName = "/cgi-bin/update.cgi?RESET=1";
                // Same reset and tolerance rule as the system path: only a 4xx or 5xx status
                // aborts.
                wResultOs = httpCtrl.HttpGet(strCgiFullName, ProtocolHttp.ResponseTypes.Refer);
                if (!httpCtrl.IsSuccess(wResultOs.StatusCode))
                {
                    int nStatusClassCode = wResultOs.StatusCode / 100;

                    if (4 == nStatusClassCode || 5 == nStatusClassCode)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            5005,
                            wResultOs.StatusCode));
                    }
                }

                // wait re-starting camera
                nRetCode = this.WaitForReboot(iPAddr, nHttpPortNo, strUserName, strPassword, 7200000, 60000);
                // A failed reboot wait returns its own code directly instead of being wrapped.
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {// 起動完了したことを見つけられなかったのでエラー
                    return nRetCode;
                }

                nRetCode = DeviceCtrl.MakeDllRetCode(
                    DeviceCtrl.DeviceResultSucceed, DeviceCtrl.DeviceResultSucceed);
            }
            catch (AdminConsoleException exLocal)
            {
                exAc = exLocal;
                // Planned failures return the code carried by the exception; unlike the system
                // path, nothing goes to the debug output here.
                nRetCode = exAc.ErrorCode;
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(exAc.ToString());
                }
            }
            catch (Exception exLocal)
            {
                exOther = exLocal;
                // Unexpected exceptions map to the same fixed 5005/5002 code as in the system
                // path.
                nRetCode = DeviceCtrl.MakeDllRetCode(
                    5005, 5002);
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(exOther.ToString());
                }
            }

            return nRetCode;
        }
        #endregion

    }
}
