#region using
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using static Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl;
using System.Web;
#endregion

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    //=========================================================================
    ///<summary>
    /// @class  CamCtrl
    /// @date   2015/07/22
    /// @brief  SA用カメラ制御クラス
    /// @note   SA用カメラ設定のアップロード/ダウンロードを制御を行う
    ///         実装は派生クラス
    //=========================================================================
    public partial class CamCtrl : SACamControl
    {
        // ■カメラの設定をアップロードする
        /// <summary>指定したカメラ装置のプロパティをアップロードする</summary>
        /// <param name="deviceProperty">装置プロパティ</param>
        /// <param name="strAdminUser">Adminユーザー名</param>
        /// <pram name="strAdminPass">Adminパスワード</pram>
        /// <returns>戻り値には、下記の L"戻り値一覧" の値または、ライブラリ内部エラー値が返ります。</returns>
        public override int UploadPropertyForEasySetting(SADeviceProperty  deviceProperty, string strAdminUser, string strAdminPass)
        {
            int nRetCode = AcCommon.DefineCommon.AC_OK;
            int nCgiRet;
			// The start time and ip are used only by the timing line written in finally; ip stays
			// empty when validation fails before the address is read.
			string ip = string.Empty;
			DateTime dtStart = DateTime.Now;
            // Despite its name, this becomes true only when an NTP group's first send fails,
            // because only that case reaches the non-retry branch with a failure; it turns the
            // final result into the ERRNO_ONLYCAMERA_PROCESS detail instead of plain success.
            bool isTotalResult = false;
            try
            {
                // All three checks must pass; an empty user name, an empty password or a null
                // property ends in the else branch with ERRNO_FALSE_PARAM.
                if (!String.IsNullOrEmpty(strAdminUser) &&
                    !String.IsNullOrEmpty(strAdminPass) &&
                    null != deviceProperty)
                {
                    // Any device kind other than camera is rejected with the same parameter error
                    // before any connection object is created.
                    if (SystemAdmin.eSaDeviceKinds.CAMERA != deviceProperty.DeviceType)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)
                                      CtrlErrNoKinds.ERRNO_NG, (int)CtrlErrDetailNoKinds.ERRNO_FALSE_PARAM));
                    }
                    PropCamera propCamera = null;
                    List<CGIText> cgiTexts = null;
                    propCamera = (PropCamera)deviceProperty;
                    CgiCamGroupKind wClassFunction = null;
                    CgiCamInfo wGroupStr = null;

					// The readable address is kept only for the elapsed-time log in finally.
					ip = ConvertIp.ToString(propCamera.IpAddrInfo.IpAddr);
					// The new ProtocolHttp is assigned to the HttpCtrl property that ExecCGIs
					// receives below, so the timeouts must be set on this instance after it is
					// created.
					this.HttpCtrl = new ProtocolHttp(
						propCamera.IpAddrInfo.IpAddr,
						(int)propCamera.IpAddrInfo.HttpPortNo,
						strAdminUser,
						strAdminPass
                        );
                    // Send(Request)のタイムアウト値設定
                    this.HttpCtrl.TimeoutSend = this.GetTimeoutUploadCgi(eCommTyps.Send);
                    // Recv(Response)のタイムアウト値設定
                    this.HttpCtrl.TimeoutRecv = this.GetTimeoutUploadCgi(eCommTyps.Recv);
                    cgiTexts = new List<CGIText>();
                    wClassFunction = null;
                    // Carries a RebootAfterExecute request forward from one group; it is consumed
                    // only when a later group's first, no-retry send fails, and WaitForReboot then
                    // runs before the retried send.
                    bool isNeedWaitReboot = false;

                    //一括設定用リスト追加処理
                    int total = m_CgiCamGroupKindTable.Count;
                    // The outer loop walks m_CgiCamGroupKindTable in order and the inner loop
                    // walks each entry's GroupList, so groups are built and sent strictly in table
                    // order; reordering the table changes which reboot waits come before which
                    // sends.
                    for (int i = 0; i < total; i++)
                    {
                        wClassFunction = m_CgiCamGroupKindTable[i];
                        int count = m_CgiCamGroupKindTable[i].GroupList.Length;
                        for (int j = 0; j < count; j++)
                        {
                            //リトライカウント、リトライインターバルを設定しなおす
                            this.HttpCtrl.RetryCnt = 10;
                            // Retries are reset to 10 tries at 1000 at the start of every group
                            // because the non-integrated path below drops them to zero for its
                            // first attempt.
                            this.HttpCtrl.RetryInterval = 1000;
                            wGroupStr = wClassFunction.GroupList[j];
                            //一時的なバッファを無くす
                            cgiTexts.Clear();
                            // The one list instance is reused for every group and emptied just
                            // before this call, so CreateCGITexts fills it with this group's texts
                            // only.
                            nRetCode = wGroupStr.CreateCGITexts(propCamera, ref cgiTexts);

                            // AC_WRN_NOT_EXECUTE is not an error here. Any other non-OK code ends
                            // the whole upload: AC_USER_CAMERA_ACCESS maps to the
                            // authentication-failure detail and everything else to
                            // ERRNO_CAMERA_DATA_PROC_FAIL, both tagged with the group's
                            // ErrorClass.
                            if (DefineCommon.AC_OK != nRetCode && DefineCommon.AC_WRN_NOT_EXECUTE != nRetCode)
                            {
                                if (DefineCommon.AC_USER_CAMERA_ACCESS == nRetCode)
                                {
                                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)
                                                            wGroupStr.ErrorClass, (int)CtrlErrDetailNoKinds.ERRNO_USER_AUTHENTICATE_FAIL));
                                }
                                else
                                {
                                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)
                                                            wGroupStr.ErrorClass, (int)CtrlErrDetailNoKinds.ERRNO_CAMERA_DATA_PROC_FAIL));
                                }
                            }

                            // A group that produced no CGI text is skipped entirely: it sends
                            // nothing, waits for no reboot and leaves isNeedWaitReboot unchanged.
                            if (0 >= cgiTexts.Count)
                            {
                                //スキップ、何もすることはない
                            }
                            else if (true == this.IsIntegrateCGI(wGroupStr.CGIType))
                            {
                                //統合CGIのオブジェクトは別制御
                                this.Lock(DeviceCtrl.LockKids.FieldMember, true);
                                //存在しない場合に追加
                                if (!m_EncoderCommonCGIs.ContainsKey(propCamera.IpAddrInfo.IpAddr))
                                {
                                    m_EncoderCommonCGIs.Add(
                                        propCamera.IpAddrInfo.IpAddr,
                                        new CameraControl.CGIEncoderCommon(
                                            propCamera.ModelNo, propCamera.IpAddrInfo,
                                            strAdminUser, strAdminPass));
                                }
                                //データの追加
                                m_EncoderCommonCGIs[propCamera.IpAddrInfo.IpAddr].AddCGITexts(wGroupStr.CGIType, cgiTexts);
                                this.Lock(DeviceCtrl.LockKids.FieldMember, false);
                            }
                            else
                            {
                                //まずはリトライなしで実行する
                                this.HttpCtrl.RetryCnt = 0;
                                this.HttpCtrl.RetryInterval = 0;
                                nCgiRet = this.ExecCGIs(DeviceCtrl.HttpMethods.Post, this.HttpCtrl, cgiTexts);

                                // NTP groups never enter the retry path: a failed NTP send falls
                                // into the else branch and is only remembered in isTotalResult, so
                                // the remaining groups still run.
                                if (false == DeviceCtrl.IsSuccess(nCgiRet) && CamCtrl.eCGIKinds.CamCgiNTP != wGroupStr.CGIType)
                                {
                                    //リトライ対象外のエラーは失敗とする
                                    if (2023 != DeviceCtrl.GetDllErrDetail(nCgiRet)
                                    && 14 != DeviceCtrl.GetDllErrDetail(nCgiRet)
                                    && 15 != DeviceCtrl.GetDllErrDetail(nCgiRet)
                                    && 3 != DeviceCtrl.GetDllErrDetail(nCgiRet)
                                    && 4 != DeviceCtrl.GetDllErrDetail(nCgiRet)
                                    && 8 != DeviceCtrl.GetDllErrDetail(nCgiRet))
                                    {
                                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)
                                                            wGroupStr.ErrorClass, (int)DeviceCtrl.GetDllErrDetail(nCgiRet)));
                                    }

                                    //再起動要求ありは再起動して、リトライ
                                    if (true == isNeedWaitReboot)
                                    {
                                        // A reboot requested by an earlier group is waited for
                                        // only now, after a send has failed. The flag is then
                                        // cleared so the same request causes only one wait.
                                        this.WaitForReboot();
                                        isNeedWaitReboot = false;
                                    }

                                    //10回リトライ実行
                                    this.HttpCtrl.RetryCnt = 10;
                                    this.HttpCtrl.RetryInterval = 1000;
                                    // The retry resends the same cgiTexts with 10 tries at 1000;
                                    // if it still fails, the upload ends with that last detail
                                    // code.
                                    nCgiRet = this.ExecCGIs(DeviceCtrl.HttpMethods.Post, this.HttpCtrl, cgiTexts);
                                    if (!DeviceCtrl.IsSuccess(nCgiRet))
                                    {
                                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)
                                                            wGroupStr.ErrorClass, (int)DeviceCtrl.GetDllErrDetail(nCgiRet)));
                                    }

                                    //「常に再起動待ちがある」場合は必ず再起動
                                    if (true == wGroupStr.RebootAlways)
                                    {
                                        // A RebootAlways group waits for a reboot after its send
                                        // even when it needed the retry path.
                                        this.WaitForReboot();
                                    }
                                }
                                else
                                {
                                    //失敗した場合は結果がNGとなるので記憶しておきます。
                                    if (!DeviceCtrl.IsSuccess(nCgiRet))
                                    {
                                        // Only a failed NTP send can reach this point, because any
                                        // other failure took the retry branch or threw.
                                        isTotalResult = true;
                                    }
                                    //「常に再起動待ちがある」場合は必ず再起動
                                    if (true == wGroupStr.RebootAlways)
                                    {
                                        // A RebootAlways group waits here after a first-time
                                        // success as well.
                                        this.WaitForReboot();
                                    }
                                }
                                //すでに再起動待ちの場合はそのまま
                                if (false == isNeedWaitReboot)
                                {
                                    // RebootAfterExecute is recorded only when no wait is pending,
                                    // so a pending request is never overwritten with false.
                                    // Example: group A sets it true and group B, which has it
                                    // false, succeeds first time; the flag stays true until a
                                    // later first-attempt failure triggers the wait.
                                    isNeedWaitReboot = wGroupStr.RebootAfterExecute;
                                }
                            }
                        }
                    }


                    // After all groups have run, an NTP failure still returns the ERRNO_SUCCESS
                    // kind, but with the ERRNO_ONLYCAMERA_PROCESS detail, so callers can tell this
                    // case from full success.
                    if (isTotalResult == true)
                    {
                        //レスポンスがNGで終わる場合はカメラのみの処理結果で戻します。
                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_SUCCESS, (int)CtrlErrDetailNoKinds.ERRNO_ONLYCAMERA_PROCESS);
                    }
                    else
                    {
                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_SUCCESS, (int)CtrlErrDetailNoKinds.ERRNO_SUCCESS);
                    }
                }
                else
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG, (int)CtrlErrDetailNoKinds.ERRNO_FALSE_PARAM));
                }
            }
            catch (AdminConsoleException ace)
            {
                // AdminConsoleException carries the packed code chosen where it was thrown, and
                // that code is returned unchanged.
                SharedInstance.AppLog.Write(ace.ToString());
                nRetCode = ace.ErrorCode;
            }
            catch (System.Exception e)
            {
                // Any other exception, including a failed PropCamera cast or a null reference, is
                // reported with the ERRNO_ALLOCATION_MEMORY detail.
                SharedInstance.AppLog.Write(e.ToString());
                nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG, 
                    (int)CtrlErrDetailNoKinds.ERRNO_ALLOCATION_MEMORY);
            }
            finally
            {
                string strResult;
                // OK or NG is used only for the debug timing line; the returned code is not
                // changed here.
                if (DeviceCtrl.IsSuccess(nRetCode))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                TimeSpan ts = DateTime.Now - dtStart;
                Debug.WriteLine(String.Format("【所要時間】カメラ設定のアップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ip, strResult));
            }
            return nRetCode;
        }


        /// <summary>カメラの言語情報設定をアップロードする</summary>
        /// <param name="ipAddr">.NET FrameworkのIPAddressオブジェクト</param>
        /// <param name="httpPortNo">httpポート番号</param>
        /// <param name="ftpPortNo">ftpポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="uploadFileName">アップロードファイル名絶対パス指定</param>
        /// <param name="getInfo">取得情報構造体（バージョン、デバイスプロファイル情報）</param>
        /// <returns>戻り値には、下記の L"戻り値一覧" の値または、ライブラリ内部エラー値が返ります。</returns>
        public override int UploadPropertyLanguage(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName,
            string password, string uploadFileName, ref StGetInfo getInfo)
        {
            int nRetCode;
            // A constant true, compared with File.Exists below.
            const bool isResult = true;

            StreamReader sr = null;
            try
            {
                // A null address throws ArgumentNullException, which the general catch turns into
                // the ERRNO_ALLOCATION_MEMORY detail.
                if (null == ipAddr) { throw new ArgumentNullException("ipAddr"); }
                // Credentials and both ports are stored in instance fields before any check, so
                // they are updated even when the file is later rejected.
                this.m_strAdminUserName = userName;
                this.m_strAdminPassword = password;
                this.m_nFtpPortNo = ftpPortNo;
                this.m_nHttpPortNo = httpPortNo;

                int enModelNo;
                // エンコーダーのバージョンを格納
                string strVer = getInfo.ver;		
                //拡張子チェック
                string wExt = System.IO.Path.GetExtension(uploadFileName);
                //datか確認
                if (0 == string.Compare(wExt, ".dat", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    //問題なし
                }
                else
                {
                    // The extension comparison ignores case, so ".DAT" passes; a name with no
                    // extension, or a null name, gives a value that does not match and ends here
                    // with ERRNO_FAIL_EXECUTE_CGI.
                    nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                        (int)CtrlErrDetailNoKinds.ERRNO_FAIL_EXECUTE_CGI);
                    throw new AdminConsoleException(nRetCode);
                }

                //ファイルがあることを確認
                if (isResult == System.IO.File.Exists(uploadFileName))
                {
                    //ファイルが開けるか確認
                    sr = new System.IO.StreamReader(uploadFileName, Encoding.UTF8);
                    if (null == sr)
                    {
                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                            (int)CtrlErrDetailNoKinds.ERRNO_FAIL_EXECUTE_CGI);
                        throw new AdminConsoleException(nRetCode);
                    }

                    // The model number comes from getInfo.name for the camera device kind; the -1
                    // preset is overwritten at once.
                    enModelNo = -1;
                    enModelNo = DeviceInfoBasic.ChangeModelNo(SystemAdmin.eSaDeviceKinds.CAMERA,
                                                        getInfo.name);

                    int IssUniphireS = 0;
                    // Only the values 1 and 2 are used below; for any other value no file format
                    // can match, so the upload is later rejected with ERRNO_FALSE_PARAM.
                    IssUniphireS = DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)enModelNo);

                    // UniphierSで非対応バージョンならエラー
                    if ((strVer.CompareTo("1.61") < 0 && IssUniphireS == 1) ||
                        (strVer.CompareTo("1.30") < 0 && IssUniphireS == 2))
                    {
                        // getInfo.ver is compared as a string with CompareTo: against "1.61" when
                        // IssUniphireS is 1 and against "1.30" when it is 2. For example, ver
                        // "1.60" with value 1 sorts before "1.61" and is rejected with the
                        // old-version detail.
                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG, (int)CtrlErrDetailNoKinds.ERRNO_DIFF_UPLOADFILE_AND_CAMMODEL_OLDVERSION);
                        throw new AdminConsoleException(nRetCode);
                    }

                    // Records the file's format marker as 1 or 2, or stays 0 when no marker is
                    // found.
                    int nBeforeRestartNum = 0;
                    // The reader is used only to scan for the format: reading stops at the first
                    // line that names lang_format or layout_format and also contains a marker. A
                    // line with the name but no marker is passed over and scanning goes on;
                    // UploadFTPInfoLanguage is given the file path.
                    while (sr.Peek() >= 0)
                    {
                        string str = sr.ReadLine();
                        if (str.Contains("lang_format") || str.Contains("layout_format"))
                        {
                            // "0x31" is tested before "0x32", so a line containing both selects 1.
                            if (str.Contains("0x31"))
                            {
                                nBeforeRestartNum = 1;
                                break;
                            }
                            else if (str.Contains("0x32"))
                            {
                                nBeforeRestartNum = 2;
                                break;
                            }
                        }
                    }

                    //ファイルの種別とモデルの種別が一致する場合のみアップロードする
                    if ((nBeforeRestartNum == 1 && IssUniphireS == 1) ||
                        (nBeforeRestartNum == 2 && IssUniphireS == 2))
                    {
                        // Filled by CheckedFTPpermission. Its CanAccessFtp value decides both
                        // whether the FTP server is switched on before the upload and whether it
                        // is switched back off afterwards.
                        CamNetworkInfo camNWInfoBefore = null;

                        //FTP認証情報/接続可否情報 確認CGIの実行
                        nRetCode = CheckedFTPpermission(ipAddr, ref camNWInfoBefore);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

                        //FTPアクセス権限が無い場合
                        if (false == camNWInfoBefore.CanAccessFtp)
                        {
                            //FTPサーバ切り替え
                            nRetCode = SetFTPserver(ipAddr, (int)FtpCondition.SERVERSTATE_ON);
                            if (!DeviceCtrl.IsSuccess(nRetCode))
                            {
                                throw new AdminConsoleException(nRetCode);
                            }
                        }

                        //実行
                        nRetCode = this.UploadFTPInfoLanguage(ipAddr, uploadFileName, camNWInfoBefore);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            //FTPアクセス権限が無い場合はFTPサーバ切り戻し
                            if (false == camNWInfoBefore.CanAccessFtp)
                            {
                                // When the upload fails, the server is switched back off only if
                                // it was switched on above. The result of that call is ignored, so
                                // the upload's own error code is the one returned.
                                SetFTPserver(ipAddr, (int)FtpCondition.SERVERSTATE_OFF);
                            }
                            throw new AdminConsoleException(nRetCode);
                        }

                        //FTPアクセス権限が無い場合
                        if (false == camNWInfoBefore.CanAccessFtp)
                        {
                            //FTPサーバ切り戻し
                            nRetCode = SetFTPserver(ipAddr, (int)FtpCondition.SERVERSTATE_OFF);
                            // Switching back after a successful upload can itself fail, and its
                            // code then replaces success.
                            if (!DeviceCtrl.IsSuccess(nRetCode))
                            {
                                throw new AdminConsoleException(nRetCode);
                            }
                        }

                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_SUCCESS, (int)CtrlErrDetailNoKinds.ERRNO_SUCCESS);
                    }
                    else
                    {
                        //一致していないファイルはエラー
                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                            (int)CtrlErrDetailNoKinds.ERRNO_FALSE_PARAM);
                        // A file whose marker does not match the model's value, including a file
                        // with no marker at all, is rejected with ERRNO_FALSE_PARAM.
                        throw new AdminConsoleException(nRetCode);
                    }
                }
                else
                {
                    nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                        (int)CtrlErrDetailNoKinds.ERRNO_LANGUAGE_BAD_FILE);
                    // A missing file is reported with ERRNO_LANGUAGE_BAD_FILE before the file is
                    // opened.
                    throw new AdminConsoleException(nRetCode);
                }
            }
            catch (AdminConsoleException ace)
            {
                // Errors in this method go to Debug output only, not to SharedInstance.AppLog as
                // in UploadPropertyForEasySetting.
                Debug.WriteLine(ace.ToString());
                nRetCode = ace.ErrorCode;
            }
            catch (System.Exception e)
            {
                Debug.WriteLine(e.ToString());
                nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG, (int)CtrlErrDetailNoKinds.ERRNO_ALLOCATION_MEMORY);
            }
            finally
            {
                if (null != sr)
                {
                    // Once opened, the reader is closed on every exit, including the throws for an
                    // old version or a mismatched format.
                    sr.Close();
                }
            }

            return nRetCode;
        }

        /// <summary>指定したカメラ装置のプロパティをCGIを送ってアップロードする</summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="httpPortNo">httpポート</param>
        /// <param name="ftpPortNo">ftpポート</param>
        /// <param name="camera">カメラ情報クラス</param>
        /// <param name="getInfo">取得情報構造体（バージョン、デバイスプロファイル情報）</param>
        /// <returns>戻り値には、下記の L"戻り値一覧" の値または、ライブラリ内部エラー値が返ります。</returns>
        public override int UploadPropertySendCameraCGI(IPAddress ipAddr, int httpPortNo, int ftpPortNo, CameraBase camera, ref StGetInfo getInfo)
        {
            int nRetCode;
            //レスポンス結果を管理
            int nSetdataCGIRet = DefineCommon.AC_OK;
            int nBasicRet;
            WebResult webResult;
            string strLanguage;
            int nHttpResult;
            string strSetDataBefore, strSetDataAfter;
            string strLanguageCompare;
            string strRegistAlarmCompare;

            // Receives the DEVICE_BAD_KINDS value, which keys DeviceCtrl's shared before and after
            // tables; it is set only in the three SET_BASIC modes.
            object objParamAddr = null;

            List<int> lstSendError = null;

            // Holds a deferred error. UserAuthenticationProc may set it by ref, and a continuable
            // send error is stored in it; it becomes an NG result only after the post-upload
            // setdata has been captured.
            nBasicRet = DefineCommon.AC_OK;

            object objRetStr = null;

            strSetDataBefore = string.Empty;
            strSetDataAfter = string.Empty;
            strLanguageCompare = string.Empty;
            strLanguage = string.Empty;
            strRegistAlarmCompare = string.Empty;

            try
            {
                if (null == ipAddr) { throw new ArgumentNullException("ipAddr"); }
                if (null == camera) { throw new ArgumentNullException("camera"); }

                camera.GetItemValue(CameraBase.DeviceProperty.ADMIN_USER, ref objRetStr);
                // Admin credentials are read from the camera object and stored in AdminUserName
                // and AdminPassword before the HTTP object is created with them.
                AdminUserName = (String)objRetStr;

                objRetStr = null;
                camera.GetItemValue(CameraBase.DeviceProperty.ADMIN_PASS, ref objRetStr);
                AdminPassword = (String)objRetStr;
                FtpPortNo = (ushort)ftpPortNo;
                m_nHttpPortNo = httpPortNo;
                string strVer = getInfo.ver;

                HttpCtrl = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // Send(Request)のタイムアウト値設定
                this.HttpCtrl.TimeoutSend = this.GetTimeoutUploadCgi(eCommTyps.Send);
                // Recv(Response)のタイムアウト値設定
                this.HttpCtrl.TimeoutRecv = this.GetTimeoutUploadCgi(eCommTyps.Recv);

                // Every request in this method, including the set_basic and setdata reads, uses 10
                // tries at 1000.
                HttpCtrl.RetryCnt = 10;
                HttpCtrl.RetryInterval = 1000;

                AcSettingCtrl.AcSettingCtrl settingCtrl = new AcSettingCtrl.AcSettingCtrl();
                int cgiAmbiguity = -1;
                // SMART_SETTING and SEND_LIST_CHANGE build their list from the camera object
                // without reading setdata, and any other non-basic mode throws with
                // ERRNO_CREATE_CGI. The three SET_BASIC modes take the else branch and read
                // setdata first.
                if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC3 != camera.ExecuteInfo &&
                    (int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC2 != camera.ExecuteInfo &&
                    (int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC != camera.ExecuteInfo)
                {
                    int cgiAmbiguityType = 0;
                    if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SMART_SETTING == camera.ExecuteInfo)
                    {
                        // Texts are built only when FindExecuteItem returns true. A -1 index then
                        // means detection failed, so the state is set to CREATE_CGI_END before
                        // throwing. When it returns false, nothing is built, nSetdataCGIRet stays
                        // AC_OK and sending still proceeds.
                        if (true == camera.FindExecuteItem(ref cgiAmbiguity))
                        {
                            //曖昧CGI検出失敗
                            if (-1 == cgiAmbiguity)
                            {
                                camera.SetItemValue(CameraBase.DeviceProperty.STATE_CAMERA,
                                                                        CameraBase.eState.CREATE_CGI_END);
                                //曖昧CGI検出処理失敗
                                throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                    (int)CtrlErrNoKinds.ERRNO_NG, (int)CtrlErrDetailNoKinds.ERRNO_AMBIGUITY_CGI_FALSE));
                            }
                            else
                            {
                                nSetdataCGIRet = camera.CreateCgiTexts2(ref cgiAmbiguityType);
                            }
                        }
                    }
                    else if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SEND_LIST_CHANGE == camera.ExecuteInfo)
                    {
                        //送信予定CGI一覧取得済み
                        nSetdataCGIRet = camera.CGISendListChange();
                    }
                    else
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)
                                      CtrlErrNoKinds.ERRNO_CREATE_CGI, (int)CtrlErrDetailNoKinds.ERRNO_AMBIGUITY_CGI_FALSE));
                    }

                    //正常にCGIを生成できた場合は、そのまま実行する
                    if (DefineCommon.AC_OK == nSetdataCGIRet ||
                        DefineCommon.AC_WRN_NOT_EXECUTE == nSetdataCGIRet)
                    {
                        //何もしない
                    }
                    else
                    {
                        // Any other creation result marks the camera CREATE_CGI_END and aborts
                        // with ERRNO_ERROR_CREATE_CGI.
                        camera.SetItemValue(CameraBase.DeviceProperty.STATE_CAMERA,
                            CameraBase.eState.CREATE_CGI_END);

                        //CGI生成エラー
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                                        (int)CtrlErrDetailNoKinds.ERRNO_ERROR_CREATE_CGI));
                    }
                }
                else
                {
                    int nCgiTextsInfo = 0;
                    byte[] byteSetDataBefore = null;
                    //アップロード前の設定を取得
                    nHttpResult = GetSetdata(ipAddr, ref byteSetDataBefore);
                    //情報が取得できていなければここで処理終了する
                    if (!DeviceCtrl.IsSuccess(nHttpResult))
                    {
                        return nHttpResult;
                    }
                    camera.GetItemValue(CameraBase.DeviceProperty.DEVICE_BAD_KINDS, ref objParamAddr);

                    strSetDataBefore = Encoding.UTF8.GetString(byteSetDataBefore);
                    // The before-setdata text, the address and the file name base go into
                    // DeviceCtrl's static tables under the objParamAddr key; after the send, the
                    // matching after entries are added under the same key.
                    DeviceCtrl.m_ItemSettingBefore.Add((int)objParamAddr, strSetDataBefore);
                    DeviceCtrl.m_IPAddrSettingBefore.Add((int)objParamAddr, ipAddr.ToString());

                    // The base name is model name, address and "v" plus version; for example, name
                    // "CAM" and version "2.00" give "CAM_<address text>_v2.00".
                    string strBefore = string.Format(null, "{0:s}_{1:s}_v{2:s}",
                        getInfo.name,
                        ConvertIp.ToString(ipAddr.GetAddressBytes()),
                        getInfo.ver);
                    DeviceCtrl.m_SetDataFileName.Add((int)objParamAddr, strBefore);

                    //CGIを送信するためのリスト作成
                    if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC3 == camera.ExecuteInfo)
                    {
                        // SET_BASIC3 builds its list from the firmware version string.
                        nRetCode = camera.CreateCgiTexts3(strVer, ref nCgiTextsInfo);
                    }
                    else if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC2 == camera.ExecuteInfo)
                    {
                        webResult = null;
                        // SET_BASIC2 sends no CGI list. It reads the language from set_basic and
                        // the alarm register from the setup_notice page, stores both in the camera
                        // object and returns success directly.
                        webResult = HttpCtrl.HttpGet("/cgi-bin/set_basic",
                                        ProtocolHttp.ResponseTypes.STRING);
                        //CGIが実行できなかった場合はエラー
                        if (!HttpCtrl.IsSuccess(webResult.StatusCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_HTTP, (int)webResult.StatusCode));
                        }

                        // 言語情報の取得
                        strLanguage = string.Empty;
                        // Four keys are tried in order and the first non-empty match wins; if all
                        // are empty, an empty string is stored in the LAYOUT_FORMAT slot. Unlike
                        // in GetLanguageInfo, GetKeywordString is called with two arguments here.
                        strLanguage = GetKeywordString(SETBASIC_LANGUAGE, webResult.ResponseString);
                        if (string.IsNullOrEmpty(strLanguage) == true)
                        {
                            strLanguage = GetKeywordString(SETBASIC_LANGUAGE_2, webResult.ResponseString);
                        }
                        if (string.IsNullOrEmpty(strLanguage) == true)
                        {
                            strLanguage = GetKeywordString(SETBASIC_LANGUAGE_S2, webResult.ResponseString);
                        }
                        if (string.IsNullOrEmpty(strLanguage) == true)
                        {
                            strLanguage = GetKeywordString(SETBASIC_LANGUAGE_S2_2, webResult.ResponseString);
                        }
                        camera.SetSetDataParam((int)eBasicResultsIndex.LAYOUT_FORMAT, strLanguage);
                        
                        //登録アラーム比較用 初期化
                        camera.SetDataDiffAlarm = string.Empty;

                        //アラーム設定レジスタのチェック
                        webResult = HttpCtrl.HttpGet("admin/setup_notice.html",
                                        ProtocolHttp.ResponseTypes.STRING);
                        //CGIが実行できなかった場合はエラー
                        if (!HttpCtrl.IsSuccess(webResult.StatusCode))
                        {
                            // A failed alarm page read reports the ERRNO_DIGEST kind with the HTTP
                            // status as detail, whereas a failed set_basic read uses ERRNO_HTTP.
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_DIGEST, (int)webResult.StatusCode));
                        }

                        // レスポンスにレジスタの文字列が入っているか検索
                        string strAlermSetup;
                        strAlermSetup = string.Empty;
                        // REGADDR_ALARM is tried first and REGADDR_ALARM_2 second; the stored
                        // value may end up empty.
                        strAlermSetup = GetKeywordString(REGADDR_ALARM, webResult.ResponseString);

                        // 見つからない場合は
                        if (string.IsNullOrEmpty(strAlermSetup))
                        {
                            // もう一方のレジスタで検索
                            strAlermSetup = GetKeywordString(REGADDR_ALARM_2, webResult.ResponseString);
                        }

                        //取得値反映
                        camera.SetDataDiffAlarm = strAlermSetup;

                        return DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_SUCCESS, (int)CtrlErrDetailNoKinds.ERRNO_SUCCESS);
                    }
                    else
                    {
                        // ユーザー認証実行
                        nRetCode = UserAuthenticationProc(camera, ipAddr, strSetDataBefore, ref nBasicRet);
                        // Failed authentication returns its code at once; authentication can also
                        // set nBasicRet by ref, which defers an error to the end of the method.
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            return nRetCode;
                        }
                        //アップロード情報リスト生成
                        nRetCode = camera.CreateCgiTexts(ref nCgiTextsInfo);
                        //NOTEXECUTEは失敗扱いではない
                    }//end else


                    //リスト作成に失敗した場合はエラー
                    if (DefineCommon.AC_OK != nRetCode && DefineCommon.AC_WRN_NOT_EXECUTE != nRetCode)
                    {
                        //CGI作成失敗
                        camera.SetItemValue(CameraBase.DeviceProperty.STATE_CAMERA,
                                    CameraBase.eState.CREATE_CGI_END);

                        // Any list creation failure in the basic modes is reported as
                        // ERRNO_CREATE_CGI with the ERRNO_AMBIGUITY_CGI_FALSE detail, whatever
                        // code the creation step returned.
                        nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_CREATE_CGI, (int)CtrlErrDetailNoKinds.ERRNO_AMBIGUITY_CGI_FALSE);
                        throw new AdminConsoleException(nRetCode);
                    }
                }

                //CGIリストの送信処理
                if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SEND_LIST_CHANGE == camera.ExecuteInfo)
                {
                    //CGIリストの送信：レスポンス内容を保持する
                    string strResponseData = string.Empty;
                    // SEND_LIST_CHANGE sends camera.CGIList through the overload that returns the
                    // response text. Every other mode first reads the current language for later
                    // comparison and then sends camera.CgiSendTable.
                    nSetdataCGIRet = settingCtrl.ExecCGIs(camera.HttpMethodsType, HttpCtrl, camera.CGIList, ref strResponseData);

                    // The response text is kept on the camera object; it is written even when the
                    // send failed.
                    camera.ResponseData = strResponseData;

                }
                else
                {
                    //送信前の言語情報を比較用に取得しておく
                    GetLanguageInfo(ref strLanguageCompare);

                    //CGIリストの送信
                    nSetdataCGIRet = settingCtrl.ExecCGIs(camera.HttpMethodsType, HttpCtrl, camera.CgiSendTable);
                }
                //エラー格納CGI取得
                settingCtrl.GetSendErrorCGI(ref lstSendError);

                //対象取得格納
                camera.CgiSendError = lstSendError;

                //送信失敗時の保存
                if (!DeviceCtrl.IsSuccess(nSetdataCGIRet))
                {
                    //継続可能なエラー以外ならNGで戻す
                    if (DeviceCtrl.GetDllErrDetail(nSetdataCGIRet) != (int)CtrlErrDetailNoKinds.ERRNO_AMBIGUITY_CGI_FALSE &&
                        DeviceCtrl.GetDllErrDetail(nSetdataCGIRet) != (int)CtrlErrDetailNoKinds.ERRNO_CONFIRM_SETTING_USEROPTION)
                    {
                        // Only ERRNO_AMBIGUITY_CGI_FALSE and ERRNO_CONFIRM_SETTING_USEROPTION
                        // count as continuable; they are stored in nBasicRet so the after-setdata
                        // is still captured. Any other send failure aborts now with the NG kind
                        // and its detail.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                            (int)DeviceCtrl.GetDllErrDetail(nSetdataCGIRet)));
                    }
                    //戻り値格納
                    nBasicRet = nSetdataCGIRet;
                }

                //アップロード後の設定を取得する
                if ((int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC3 == camera.ExecuteInfo ||
                    (int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC2 == camera.ExecuteInfo ||
                    (int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC == camera.ExecuteInfo)
                {
                    byte[] byteSetDataAfter = null;
                    // If this read fails, a deferred send error takes precedence and is thrown as
                    // NG with its detail; otherwise the read's own code is returned.
                    nHttpResult = GetSetdata(ipAddr, ref byteSetDataAfter);
                    //情報が取得できていなければここで処理終了する
                    if (!DeviceCtrl.IsSuccess(nHttpResult))
                    {
                        if (nBasicRet != DefineCommon.AC_OK)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                                (int)DeviceCtrl.GetDllErrDetail(nBasicRet)));
                        }
                        return nHttpResult;
                    }

                    strSetDataAfter = Encoding.UTF8.GetString(byteSetDataAfter);
                    // The after entries are stored under the same key as the before entries
                    // written earlier.
                    DeviceCtrl.m_ItemSettingAfter.Add((int)objParamAddr, strSetDataAfter);
                    DeviceCtrl.m_IPAddrSettingAfter.Add((int)objParamAddr, ipAddr.ToString());
                    // The diff is built only for SET_BASIC and only when both setdata strings are
                    // non-empty.
                    if (camera.ExecuteInfo == (int)AcSettingCtrl.CameraBase.eExecuteInfo.SET_BASIC &&
                        string.Empty != strSetDataBefore && string.Empty != strSetDataAfter)
                    {
                        //アップロード前後の差分を作成
                        DiffControl diffControl = new DiffControl();
                        // The table from MakeSetdataCGIDiffData is then extended with the language
                        // entry and the alarm value below.
                        camera.SetDataDiffTbl = diffControl.MakeSetdataCGIDiffData(strSetDataBefore, strSetDataAfter);

                        //Setdata解析準備
                        camera.SetDataDiffLanguage = string.Empty;
                        // The language is read again after the send and compared with the value
                        // read before it. Only a difference, such as before "A" and after "B",
                        // adds it to SetDataDiffTbl under SETBASIC_LANGUAGE, while
                        // SetDataDiffLanguage receives the value whenever the read succeeds.
                        if (true == this.GetLanguageInfo(ref strLanguage))
                        {
                            //言語設定が比較取得と異なる場合は、言語情報をdiffTbl(SETBASIC_LANGUAGE)に格納しておく。
                            if (string.Compare(strLanguageCompare, strLanguage) != 0)
                            {
                                camera.SetDataDiffTbl.Add(SETBASIC_LANGUAGE, strLanguage);
                            }
                            //Setdata比較用にも言語情報を格納
                            camera.SetDataDiffLanguage = strLanguage;
                        }

                        //登録アラーム比較用 初期化
                        camera.SetDataDiffAlarm = string.Empty;

                        //アラーム設定レジスタのチェック
                        if (true == GetRegistAlarmInfo(ref strRegistAlarmCompare))
                        {
                            // The alarm value is stored only when GetRegistAlarmInfo returns true;
                            // otherwise it stays empty.
                            camera.SetDataDiffAlarm = strRegistAlarmCompare;
                        }
                    }
                }

                //送信時のエラーがあればNGで戻す
                if (nBasicRet != DefineCommon.AC_OK)
                {
                    // The deferred authentication or continuable send error is reported only here,
                    // after all before and after data has been recorded.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG,
                        (int)DeviceCtrl.GetDllErrDetail(nBasicRet)));
                }
                nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_SUCCESS, (int)CtrlErrDetailNoKinds.ERRNO_SUCCESS);
            }
            catch (AdminConsoleException ace)
            {
                Debug.WriteLine(ace.ToString());
                nRetCode = ace.ErrorCode;
            }
            catch (System.Exception e)
            {
                Debug.WriteLine(e.ToString());
                // Null arguments and other unexpected exceptions are all reported with the
                // ERRNO_ALLOCATION_MEMORY detail.
                nRetCode = DeviceCtrl.MakeDllRetCode((int)CtrlErrNoKinds.ERRNO_NG, (int)CtrlErrDetailNoKinds.ERRNO_ALLOCATION_MEMORY);
            }

            return nRetCode;
        }

        /// <summary>言語情報の値を取得する仮想メソッド</summary>
        /// <param name="language">言語情報</param>
        /// <returns>戻り値には、下記の L"戻り値一覧" の値が返ります。</returns>
        public virtual bool GetLanguageInfo(ref string language)
        {
            // Returns true whenever the set_basic GET has a success status, even if none of the
            // four keys is found and language is empty, so callers must still handle an empty
            // value.
            bool isGetResult = false;

            // Cleared first, so a failed request leaves language empty rather than keeping the
            // caller's value.
            language = string.Empty;

            // わりと汎用的な処理は用意しておく
            WebResult webResult;
            // Uses whatever HttpCtrl is current, so the caller must have created it first, as
            // UploadPropertySendCameraCGI does, and that object's retry and timeout settings
            // apply.
            webResult = this.HttpCtrl.HttpGet("/cgi-bin/set_basic",
                            ProtocolHttp.ResponseTypes.STRING);

            if (true == this.HttpCtrl.IsSuccess(webResult.StatusCode))
            {
                string strWork;
                strWork = SETBASIC_LANGUAGE;
                // Each lookup passes true as the third argument, and the keys are tried in the
                // same order as in the SET_BASIC2 branch; the first non-empty result is kept.
                language = GetKeywordString(strWork, webResult.ResponseString, true);
                //文字列チェックの次に格納
                if (string.IsNullOrEmpty(language) == true)
                {
                    strWork = SETBASIC_LANGUAGE_2;
                    language = GetKeywordString(strWork, webResult.ResponseString, true);
                }

                if (string.IsNullOrEmpty(language) == true)
                {
                    strWork = SETBASIC_LANGUAGE_S2;
                    language = GetKeywordString(strWork, webResult.ResponseString, true);
                }

                if (string.IsNullOrEmpty(language) == true)
                {
                    strWork = SETBASIC_LANGUAGE_S2_2;
                    language = GetKeywordString(strWork, webResult.ResponseString, true);
                }

                isGetResult = true;
            }

            return isGetResult;
        }
    }
}
//namespace
