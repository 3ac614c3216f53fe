/*
 * Talks to a camera's built-in web server over HTTP. It reads registration alarm text, writes
 * camera EEPROM settings, runs queued encoder CGIs in parallel, and pushes firmware or extension
 * files to the device. Methods return DLL-style codes built by DeviceCtrl.MakeDllRetCode, and
 * several upload variants only return a not-supported code. A firmware update decides which files
 * to send and in what order, posts each one, waits for the device to finish and reboot, confirms
 * that the version changed, and on some models triggers HTML initialization and waits for a second
 * reboot. The update methods replace the shared HttpCtrl field, so later calls use the new
 * connection and its timeout and retry settings; the ExecutiveParallel lock is dropped during long
 * waits and released in finally blocks when still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class CamCtrl : SACamControl
    {
        #region アラーム通知関連
        /// <summary>CGIを利用して、登録警告表示する</summary>
        /// <param name="alarm">登録警告文字列</param>
        /// <returns>true:成功 false:失敗</returns>
        public virtual bool GetRegistAlarmInfo(ref string alarm)
        {
            string cgiPage;
            string httpRes;
            WebResult httpState;
            String getAlarm;
            bool ret = false;

            // Cleared first so the caller gets an empty string whenever the page fetch fails or
            // neither keyword is found in the response.
            alarm = String.Empty;

            // おしらせ画面表示
            httpState = HttpCtrl.HttpGet("admin/setup_notice.html", StdProtocolCommon.ResponseTypes.Body);
            // Only a successful page fetch returns true, so a true result with an empty alarm
            // means the page loaded but carried no alarm text under either key.
            if (HttpCtrl.IsSuccess(httpState.StatusCode) == true)
            {
                // 警告取得
                cgiPage = REGADDR_ALARM;
                httpRes = httpState.ResponseString;
                getAlarm = GetKeywordString(cgiPage, httpRes, true);
                alarm = getAlarm;
                // When the first key yields null or empty, the same response is searched with the
                // second key, and that result replaces alarm even if it is empty too.
                if (String.IsNullOrEmpty(getAlarm) == true)
                {
                    cgiPage = REGADDR_ALARM_2;
                    httpRes = httpState.ResponseString;
                    alarm = GetKeywordString(cgiPage, httpRes, true);
                }

                ret = true;
            }

            return ret;
        }

        #endregion // アラーム通知関連

        #region 登録更新関連
        /// <summary>機器へ登録処理(NA01はデバイス情報は通常webアップロードの1回のみのため、このメソッドは機能未実装)</summary>
        /// <param name="ipAddr">設定対象機器のIPアドレス</param>
        /// <param name="strSetData">設定対象文字列(データ更新用)</param>
        /// <returns>実行結果)</returns>
        public virtual int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Not supported for this camera: the caller gets the camera-group not-supported code
            // without any network access.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iNotSuuport);
        }

        /// <summary>機器へ登録処理(EEPROMのアップロード)</summary>
        /// <param name="ipAddr">設定対象機器のIPアドレス</param>
        /// <param name="idataNum">設定対象文字列の数</param>
        /// <param name="strEEPROM">アドレス</param>
        /// <param name="strByte">データサイズ</param>
        /// <param name="strCamEvr">データ</param>
        /// <returns>実行結果)</returns>        
        public virtual int UploadCamEvr(IPAddress ipAddr, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr)
        {
            int ret = 0;
            DateTime sta_time = DateTime.Now;
            try
            {
                string password = this.m_strAdminPassword;
                string userName = this.m_strAdminUserName;
                int portNo = this.m_nHttpPortNo;
                // A separate ProtocolHttp is built from the stored admin credentials and port, so
                // this method leaves the shared HttpCtrl field untouched.
                ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, portNo, userName, password);

                // Sends one POST per entry, in index order. All three arrays need at least
                // idataNum elements, or the index error falls into the general catch and yields
                // the error code. With idataNum 0 nothing is sent and the OK code is returned.
                for (int i = 0; i < idataNum; i++)
                {
                    int outHttpState = -1;
                    string outHttpRes = String.Empty;

                    // The address, size and data strings go into the form body exactly as given,
                    // with no encoding here, so they must already be in the form the CGI accepts.
                    ret = httpCtrl.HttpPost("/cgi-bin/cam_evr", String.Empty, String.Format("mode=we&add={0}&size={1}&data={2}", strEEPROM[i], strByte[i], strCamEvr[i]), ref outHttpState, ref outHttpRes);
                    if (httpCtrl.IsSuccess(ret) == false)
                    {
                        // CGIアクセスに失敗したらカメラ部設定アップロード失敗
                        SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", httpCtrl.UriText, "/cgi-bin/set_server", "ftpserver=1", outHttpState, outHttpRes, httpCtrl.LastOsError));
                        // Stops at the first failed write, and entries already written stay on the
                        // camera. The code pairs the camera group with the protocol result from
                        // HttpPost.
                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, ret);
                    }

                }
                // The iOK/iOK pair is the success code that DeviceCtrl.IsSuccess accepts in the
                // finally block below.
                ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.Err.iOK, (int)DeviceCtrl.Err.iOK);
            }
            catch (AdminConsoleException ex1)
            {
                WriteAppLog(ex1);
                ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iError);
            }
            catch (System.Exception ex2)
            {
                WriteAppLog(ex2);
                ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iError);
            }
            finally
            {
                // Runs on every exit, including the early return above; it only writes elapsed
                // time and OK/NG to debug output and does not change ret.
                string stat;

                if (DeviceCtrl.IsSuccess(ret) == true)
                {
                    stat = "OK";
                }
                else
                {
                    stat = "NG";
                }

                TimeSpan ts_time = DateTime.Now - sta_time;
                Debug.WriteLine(string.Format("【所要時間】カメラ部設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts_time.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), stat));
            }
            return ret;
        }

        /// <summary>機器へ登録処理(ネットワーク情報だけをアップロードする)</summary>
        /// <param name="ipAddr">設定対象機器のIPアドレス</param>
        /// <param name="getsyscfgData">取得済みのデバイス情報(加工前)</param>
        /// <param name="strFileDataAll">事前に加工した値を積んである変数</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>実行結果)</returns>
        public virtual int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Not supported here: returns the camera-group not-supported code and ignores every
            // argument.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iNotSuuport);
        }

        /// <summary>機器へ登録処理(データ更新用。Doc第6.5.2準拠)</summary>
        /// <param name="ipAddr">設定対象機器のIPアドレス</param>
        /// <param name="strSetData">設定対象文字列(データ更新用)</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>実行結果)</returns>
        public virtual int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Same not-supported code as the other unimplemented upload variants; nothing is sent.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iNotSuuport);
        }

        public virtual int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Not supported; mergeFlg and the other arguments are ignored.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM, (int)DeviceCtrl.Err.iNotSuuport);
        }

        /// <summary>登録済みのエンコーダ共通CGIをスレッドで並列に実行する</summary>
        /// <param name="callback">結果通知用コールバック</param>
        public override void UploadPropertiesCommon(CallbackResultCgiEncoderCommon callback)
        {
            int max;
            List<Thread> threads = null;
            Thread thread = null;
            List<object> @params = null;
            CGIEncoderCommon cCgiEncDev = null;

            IDictionaryEnumerator enumerator = null;

            try
            {
                // With an empty queue, the method clears it and returns without starting threads
                // or calling the callback.
                int cnts = m_EncoderCommonCGIs.Count;
                if (0 >= cnts) // スレッドに出していない(入出力パラメータがまだ無い)
                {
                    m_EncoderCommonCGIs.Clear();
                    return;
                }

                thread = null;
                threads = new List<Thread>();
                @params = null;
                cCgiEncDev = null;

                enumerator = m_EncoderCommonCGIs.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    cCgiEncDev = (CGIEncoderCommon)enumerator.Value;

                    // Creates one thread per queued entry and starts each before any is joined, so
                    // the CGIs run concurrently.
                    thread = new Thread(new ParameterizedThreadStart(this.ThreadCGIEncoderCommon));
                    threads.Add(thread);

                    // Each thread gets a new list holding the callback at index 0 and its
                    // CGIEncoderCommon entry at index 1, which is what ThreadCGIEncoderCommon
                    // receives as its parameter.
                    @params = new List<object>();
                    @params.Add(callback);
                    @params.Add(cCgiEncDev);

                    thread.Start(@params);
                }

                max = threads.Count;
                // Joins every thread, so the method returns only after all CGI threads have ended,
                // and only then is the queue emptied for the next batch.
                for (int i = 0; i < max; i++)
                {
                    threads[i].Join();
                }

                m_EncoderCommonCGIs.Clear();
            }
            catch (System.Exception ex)
            {
                // The exception is only logged. If it was thrown before the Clear call, the queued
                // entries remain for a later call.
                SharedInstance.AppLog.Write(ex.ToString());
            }
        }

        /// <summary>UpdateFirmware</summary>
        /// <param name="iPAddr">設定対象機器のIPアドレス</param>
        /// <param name="nHttpPortNo">ポート番号</param>
        /// <param name="strUserName">ユーザー名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strCurFirmVer">現在のファームウェアバージョン</param>
        /// <param name="strFirmDataFile">ファームウェアファイル</param>
        /// <param name="strBinDataFile">binファイル</param>
        /// <returns>DLLエラーコード(共通)</returns>
        public virtual int UpdateFirmware(IPAddress iPAddr, int nHttpPortNo,
                                        string strUserName, string strPassword, string strCurFirmVer,
                                        string strFirmDataFile, string strBinDataFile)
        {
            int httpState = (int)ProtocolCommon.ErrCode.enNG;
            string ipAddr = ConvertIp.ToString(iPAddr.GetAddressBytes());

            int retryCount = 0;
            // The default order is the firmware file and then the second file, but only index 0 is
            // sent unless sendCnt becomes 2.
            string[] fileNames = { strFirmDataFile, strBinDataFile };
            string tempPath;

            // strBinIndicatedType holds the extension of strFirmDataFile and strExtIndicatedType
            // holds that of strBinDataFile; the comparisons below use them in that sense.
            string strBinIndicatedType = Path.GetExtension(strFirmDataFile);
            string strExtIndicatedType = Path.GetExtension(strBinDataFile);
            int sendCnt = 1;

            // 条件を満たす場合はfileNamesの順序を入れ替え、2ファイル送信する
            if (!String.IsNullOrEmpty(strBinDataFile) && File.Exists(strBinDataFile))
            {
                ResultCheckFirmwareFileName frmResult = null;
                VersionUpFile checkClass = new VersionUpFile(strBinDataFile);
                // frmResult receives the second file's version details, which are read only in the
                // .img/.img branch below.
                checkClass.CheckValidFormatVersionUpFile(VersionUpFile.VersionUpFileType.FIRMWARE_IMG, ref frmResult);

                if (0 == String.Compare(strBinIndicatedType, ".img", true, System.Globalization.CultureInfo.CurrentCulture) &&
                    0 == String.Compare(strExtIndicatedType, ".img", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    // The required version is the first four characters of the second file's
                    // version, for example "1.35". Every version test here uses string CompareTo,
                    // a textual comparison rather than a numeric one.
                    string strRequiredVersion = frmResult.Version.Substring(0, 4);
                    // Matches models from NA202S01 through NA104S01 with the current version below
                    // "1.30", or NA203S01/NA222S01 with it below "1.04". For example, a range
                    // model at "1.20" with required "1.35" is below both values, so the second
                    // file is sent first, then the firmware file.
                    if (((int)SystemAdmin.ModelCamera.NA202S01 <= ModelNo && ModelNo <= (int)SystemAdmin.ModelCamera.NA104S01 &&
                         0 > strCurFirmVer.CompareTo("1.30")) ||
                        ((int)SystemAdmin.ModelCamera.NA203S01 == ModelNo || (int)SystemAdmin.ModelCamera.NA222S01 == ModelNo) &&
                         0 > strCurFirmVer.CompareTo("1.04"))
                    {
                        if (0 > strCurFirmVer.CompareTo(strRequiredVersion))
                        {
                            fileNames[0] = strBinDataFile;
                            fileNames[1] = strFirmDataFile;
                            sendCnt = 2;
                        }
                    }
                }
                else if (0 == String.Compare(strBinIndicatedType, ".img", true, System.Globalization.CultureInfo.CurrentCulture) &&
                         0 == String.Compare(strExtIndicatedType, ".bin", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    sendCnt = 2;
                }
            }

            try
            {
                DateTime staLap = DateTime.Now;
                this.HttpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);


                int outHttpState = -1;
                string outHttpRes = string.Empty;

                for (int n = 0; n < sendCnt; n++)
                {
                    // The send timeout is computed for each file from that file, and the receive
                    // timeout is set to the same value.
                    int iTimeout = CalculateVersionUpSendTimeout(fileNames[n]);
                    this.HttpCtrl.TimeoutSend = iTimeout;
                    this.HttpCtrl.TimeoutRecv = this.HttpCtrl.TimeoutSend;

                    List<HttpContent> httpPosts = new List<HttpContent>();

                    Debug.WriteLine(string.Format("IP:{0} Now Sending... new firmware data! Send timeout:{1}", ipAddr, iTimeout));
                    // The form carries the file under "pics" and "initial" set to 0.
                    httpPosts.Add(new HttpContent(ProtocolHttp.ContentType.File, "pics", fileNames[n], ProtocolHttp.EncryptType.None));
                    httpPosts.Add(new HttpContent(ProtocolHttp.ContentType.String, "initial", 0, ProtocolHttp.EncryptType.None));

                    tempPath = Path.GetExtension(fileNames[n]);
                    if (0 == String.Compare(tempPath, ".bin", true, System.Globalization.CultureInfo.CurrentCulture))
                    {
                        // Only .bin uploads carry the extra Randomnum field, with this fixed
                        // value.
                        httpPosts.Add(new HttpContent(ProtocolHttp.ContentType.String, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.None));

                        // ビジー間隔を60秒とする。最大5回アップロードします。
                        while (retryCount < 5)
                        {
                            httpState = this.HttpCtrl.HttpPost("/cgi-bin/upload", new ReadOnlyCollection<HttpContent>(httpPosts), ref outHttpState, ref outHttpRes);
                            retryCount++;
                            if (this.HttpCtrl.IsSuccess(httpState) == true)
                            {
                                break;
                            }

                            // ビジー以外はリトライしても無駄なので、ファームアップロード失敗とする。
                            if (outHttpState != (int)HttpStatusCode.InternalServerError || retryCount >= 5)
                            {
                                // CGIアクセスに失敗したらファームアップロードに失敗
                                SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", this.HttpCtrl.UriText, "upload", outHttpState, outHttpRes, this.HttpCtrl.LastOsError));
                                // The thrown code pairs 5005 with the HTTP status rather than the
                                // protocol result; the AdminConsoleException catch returns it as
                                // is.
                                throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, outHttpState));
                            }

                            // ビジー間隔を設けるために、60秒休み。
                            Thread.Sleep(1000 * 60);
                        }
                    }
                    else
                    {
                        // Non-.bin files get a single attempt with no retry.
                        httpState = this.HttpCtrl.HttpPost("/cgi-bin/upload", new ReadOnlyCollection<HttpContent>(httpPosts), ref outHttpState, ref outHttpRes);
                        if (this.HttpCtrl.IsSuccess(httpState) == false)
                        {
                            // CGIアクセスに失敗したらファームアップロードに失敗
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", this.HttpCtrl.UriText, "upload", outHttpState, outHttpRes, this.HttpCtrl.LastOsError));
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, outHttpState));
                        }
                    }

                    TimeSpan fromSendToReboot = DateTime.Now - staLap;
                    Debug.WriteLine(string.Format("{0} IP:{1} ファームウェアファイル送信所要時間:{2}   Now waiting for reboot...", DateTime.Now.ToString(), ipAddr, fromSendToReboot.ToString()));

                    // カメラとの通信が途切れないようにするためModalダイアログボックスをキャンセルすることを許可する
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);

                    staLap = DateTime.Now;

                    int isUniphierS = 0;
                    isUniphierS = DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)this.ModelNo);
                    // The extra 60 s sleep happens only when the model check returns 0; other
                    // models go straight to polling.
                    if (isUniphierS == 0)
                    {
                        Thread.Sleep(60000);
                    }

                    // Wait for the end of updating firmware.
                    httpState = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword);
                    if (!DeviceCtrl.IsSuccess(httpState))
                    {
                        return httpState;
                    }

                    // In the .img/.bin case, a 180 s pause follows the .img upload and none
                    // follows the .bin upload. In the .img/.img case, both files are .img, so a 30
                    // s pause follows each, including the last.
                    if (sendCnt == 2)
                    {
                        if (0 == String.Compare(tempPath, ".img", true, System.Globalization.CultureInfo.CurrentCulture) &&
                            0 == String.Compare(strExtIndicatedType, ".bin", true, System.Globalization.CultureInfo.CurrentCulture))
                        {
                            System.Threading.Thread.Sleep(1000 * 180);
                        }
                        else if (0 == String.Compare(tempPath, ".img", true, System.Globalization.CultureInfo.CurrentCulture) &&
                                 0 == String.Compare(strExtIndicatedType, ".img", true, System.Globalization.CultureInfo.CurrentCulture))
                        {
                            System.Threading.Thread.Sleep(1000 * 30);
                        }
                    }
                }

                TimeSpan fromRebootToReboot = DateTime.Now - staLap;
                DateTime stlLapLap = DateTime.Now;
                Debug.WriteLine(string.Format("{0} IP:{1} ファーム更新に伴う、カメラの自発的再起動待ち所要時間:{2}",
                                                                DateTime.Now.ToString(),
                                                                ipAddr,
                                                                fromRebootToReboot.ToString()));

                // ファーム更新に伴いカメラが再起動するまでは短時間Lockする
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, true);

                staLap = stlLapLap;

                // ファーム更新に伴いボードが再起動し、カメラがリブート中かどうかを判定する。
                // リブートを検知した場合は、リブート中を上位層に返す。
                int result = CheckChangedFirmwareVersion(iPAddr, nHttpPortNo,
                                                            strUserName, strPassword,
                                                            strCurFirmVer);
                if (DeviceCtrl.IsSuccess(result) == false &&
                    DeviceCtrl.GetDllErrDetail(result) != (int)DeviceCtrl.Err.iRebooting)
                {
                    throw new AdminConsoleException(result);
                }

                TimeSpan fromCheckChangedVerToFirstReboot = DateTime.Now - staLap;
                stlLapLap = DateTime.Now;
                Debug.WriteLine(string.Format("{0} IP:{1} カメラバージョン変更確認所要時間:{2}",
                    DateTime.Now.ToString(),
                    ipAddr,
                    fromCheckChangedVerToFirstReboot.ToString()));

                // These retry settings apply to every later call on HttpCtrl, and they stay on the
                // field after this method returns.
                HttpCtrl.RetryCnt = 3;
                HttpCtrl.RetryInterval = 5 * 1000;

                staLap = stlLapLap;

                int isUniphierS2 = 0;
                isUniphierS2 = DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)this.ModelNo);
                // HTML initialization and the second reboot wait happen only when the model check
                // returns 0; other models skip to choosing the result.
                if (isUniphierS2 == 0)
                {
                    // 新しいファームウェアのカメラの HTML データを初期化させつつ、
                    // カメラを2回目の再起動待ちに入らせるトリガーとする。
                    this.HttpCtrl.TimeoutSend = 60 * 1000;
                    this.HttpCtrl.TimeoutRecv = this.HttpCtrl.TimeoutSend;
                    // Uses a 60 s timeout. A failure is thrown as 7039 paired with the protocol
                    // result httpState, not the HTTP status.
                    httpState = HttpCtrl.HttpGet("/cgi-bin/initial?cmd=html", ref outHttpState, ref outHttpRes);
                    if (HttpCtrl.IsSuccess(httpState) == false)
                    {
                        SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", HttpCtrl.UriText, "initial?cmd=html", outHttpState, outHttpRes, HttpCtrl.LastOsError));
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7039, httpState));
                    }

                    TimeSpan fromCheckChangedVerToHtmlInit = DateTime.Now - staLap;
                    stlLapLap = DateTime.Now;
                    Debug.WriteLine(string.Format("{0} IP:{1} カメラHTML初期化所要時間:{2}",
                                                                    DateTime.Now.ToString(),
                                                                    ipAddr,
                                                                    fromCheckChangedVerToHtmlInit.ToString()));

                    // カメラとの通信が途切れないようにするためModalダイアログボックスをキャンセルすることを許可する
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);

                    staLap = stlLapLap;

                    // カメラ部の Web サーバが正常に応答を返すまで 20 分間待つ。
                    // その間、30 秒おきにチェック。
                    httpState = WaitForReboot(iPAddr, nHttpPortNo, strUserName, strPassword, 1000 * 60 * 20, 1000 * 30);
                    // If the reboot wait fails, its code is returned as is, and the finally block
                    // releases the lock if still held.
                    if (!DeviceCtrl.IsSuccess(httpState))
                    {
                        return httpState;
                    }

                    TimeSpan fromHtmlInitToFinalReboot = DateTime.Now - staLap;
                    stlLapLap = DateTime.Now;
                    Debug.WriteLine(string.Format("{0} IP:{1} カメラHTML初期化後の再起動所要時間:{2}",
                                                                 DateTime.Now.ToString(),
                                                                 ipAddr,
                                                                 fromHtmlInitToFinalReboot.ToString()));
                }

                // A rebooting result from the version check takes precedence over OK, even after
                // the HTML initialization path succeeded.
                if (DeviceCtrl.GetDllErrDetail(result) == (int)DeviceCtrl.Err.iRebooting)
                {
                    httpState = result;
                }
                else
                {
                    httpState = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.Err.iOK,
                                                          (int)DeviceCtrl.Err.iOK);
                }
            }
            catch (AdminConsoleException adEx)
            {
                // ファームウェア送信、再起動タイマー待ち失敗。
                httpState = adEx.ErrorCode;
                // The returned code is whatever the exception carries, for example a 5005 upload
                // code, a 7039 initialization code or the version check result.
                Debug.WriteLine(string.Format("IP:{0} UpdateFirmError:{1}",
                    ipAddr,
                    adEx.ToString()));
                SharedInstance.AppLog.Write(adEx.ToString());
            }
            catch (System.Exception ex)
            {
                // 送信
                httpState = DeviceCtrl.MakeDllRetCode(5005, (int)DeviceCtrl.Err.iError);
                // Any other exception is mapped to 5005 paired with iError.
                Debug.WriteLine(string.Format("IP:{0} UpdateFirmError:{1}",
                    ipAddr,
                    ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
                // Releases the lock if it is still held, for example when an exception is thrown
                // while the version check holds it.
                if (m_LockExecutiveParallel)
                {
                    // うっかり↑でLock渡し忘れた場合に備えて（上位層やダイアログにロックを残さないため。）
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);
                }
            }

            return httpState;
        }

        /// <summary>機器バージョンアップ拡張子ファイル用書き込み処理関数.</summary>
        /// <param name="iPAddr">設定対象機器のIPアドレス.</param>
        /// <param name="nHttpPortNo">ポート番号.</param>
        /// <param name="strUserName">ユーザー名.</param>
        /// <param name="strPassword">パスワード.</param>
        /// <param name="strExtentionFile">拡張子ファイル名.</param>
        /// <returns>DLLエラーコード(共通)</returns>
        public virtual int UpdateKmsApplication(IPAddress iPAddr, int nHttpPortNo,
                                        string strUserName, string strPassword,
                                        string strExtentionFile)
        {
            int httpState = (int)ProtocolCommon.ErrCode.enNG;
            AdminConsoleException adEx = null;
            Exception ex = null;
            string ipAddr = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                // The lock is held from the start through the upload; it is released after a
                // successful upload, or in finally on failure.
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, true);

                DateTime staLap = DateTime.Now;

                this.HttpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);

                int outHttpState = -1;
                string outHttpRes = string.Empty;

                // The timeout is derived from the extension file, and the receive timeout matches
                // the send timeout.
                int iTimeout = CalculateVersionUpSendTimeout(strExtentionFile);
                this.HttpCtrl.TimeoutSend = iTimeout;
                this.HttpCtrl.TimeoutRecv = this.HttpCtrl.TimeoutSend;

                List<HttpContent> httpPosts = new List<HttpContent>();

                Debug.WriteLine(string.Format("IP:{0} Now Sending... new firmware data! Send timeout:{1}", ipAddr, iTimeout));
                httpPosts.Add(new HttpContent(ProtocolHttp.ContentType.File, "pics", strExtentionFile, ProtocolHttp.EncryptType.None));
                httpPosts.Add(new HttpContent(ProtocolHttp.ContentType.String, "initial", 0, ProtocolHttp.EncryptType.None));

                string tempMsg = Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes());
                Lorvolin.Bus.AdminConsole.AcCommon.SharedInstance.AppLog.Write(
                    string.Format("IP:{0} before /cgi-bin/upload.", tempMsg));

                // A single attempt with no retry and no Randomnum field, unlike the .bin path in
                // UpdateFirmware.
                httpState = this.HttpCtrl.HttpPost("/cgi-bin/upload", new ReadOnlyCollection<HttpContent>(httpPosts), ref outHttpState, ref outHttpRes);
                if (this.HttpCtrl.IsSuccess(httpState) == false)
                {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", this.HttpCtrl.UriText, "upload", outHttpState, outHttpRes, this.HttpCtrl.LastOsError));
                    // The failure code uses the CAM28 group with the HTTP status.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM28, outHttpState));
                }

                Lorvolin.Bus.AdminConsole.AcCommon.SharedInstance.AppLog.Write(
                    string.Format("IP:{0} after /cgi-bin/upload.", tempMsg));

                TimeSpan fromSendToReboot = DateTime.Now - staLap;
                DateTime staLapLap = DateTime.Now;
                Debug.WriteLine(string.Format("{0} IP:{1} ファームウェアファイル送信所要時間:{2}   Now waiting for reboot...",
                                                                        DateTime.Now.ToString(),
                                                                        tempMsg,
                                                                        fromSendToReboot.ToString()));

                // カメラとの通信が途切れないようにするためModalダイアログボックスをキャンセルすることを許可する
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);

                staLap = staLapLap;

                // A fixed 60 s wait for every model, with no model check as in UpdateFirmware.
                Thread.Sleep(1000 * 60);

                // Wait for the end of updating firmware.
                httpState = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword);
                // Any failure is replaced by iWaitForEofFm, so the caller does not see the
                // underlying wait result.
                if (DeviceCtrl.IsSuccess(httpState) == false)
                {
                    httpState = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM28,
                                                          (int)DeviceCtrl.Err28.iWaitForEofFm);
                    return httpState;
                }

                TimeSpan fromRebootToReboot = DateTime.Now - staLap;
                Debug.WriteLine(string.Format("{0} IP:{1} ファーム更新に伴う、カメラの自発的再起動待ち所要時間:{2}",
                                                                DateTime.Now.ToString(),
                                                                tempMsg,
                                                                fromRebootToReboot.ToString()));

                // Success uses the Err28 OK pair; there is no version check, HTML initialization
                // or second reboot wait.
                httpState = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.Err28.iOK, (int)DeviceCtrl.Err28.iOK);
            }
            catch (AdminConsoleException adEx1)
            {
                // ファームウェア送信、再起動タイマー待ち失敗。
                adEx = adEx1;
                httpState = adEx.ErrorCode;
                Debug.WriteLine(string.Format("IP:{0} UpdateKmsApplicationError:{1}",
                                               ipAddr,
                                               (adEx).ToString()));
                SharedInstance.AppLog.Write((adEx).ToString());
            }
            catch (System.Exception ex1)
            {
                // 送信
                ex = ex1;
                // Exceptions other than AdminConsoleException become iHttpUpdateFail in the CAM28
                // group.
                httpState = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.CAPIGROUP_CAM28, (int)DeviceCtrl.Err28.iHttpUpdateFail);
                Debug.WriteLine(string.Format("IP:{0} UpdateKmsApplicationError:{1}",
                                               ipAddr,
                                               (ex).ToString()));
                SharedInstance.AppLog.Write((ex).ToString());
            }
            finally
            {
                if (m_LockExecutiveParallel)
                {
                    // うっかり↑でLock渡し忘れた場合に備えて（上位層やダイアログにロックを残さないため。）
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);
                }
            }

            return httpState;
        }
        #endregion
    }
}
