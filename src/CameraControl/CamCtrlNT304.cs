/*
 * Camera controller that customises the shared CamCtrl base for model number 16. It marks a set of
 * CGI kinds as integrated, waits fixed delays after reboot and firmware update, and reports a
 * firmware update as successful without checking the version. It also overrides how camera title,
 * JPEG, MPEG and motion-alarm settings become CGI text. Each CreateCgiText override reads a device
 * property object, appends CGIText entries to the caller's list, and returns 0 or the first
 * nonzero helper code. Each entry is a CGI name plus an ampersand-joined parameter string. The
 * table overrides call the base version first, then add or replace entries.
 */
using System;
using System.Threading;
using System.Net;
using System.Collections.Generic;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// NT304ユークラスです。
    /// </summary>
    public class CamCtrlNT304 : CamCtrl
    {
        #region 定数
        /// <summary>
        /// 待機時間・タイムアウト値です。
        /// </summary>
        protected enum eMaxSize : int
        {
            Dummy = 0,
            /// <summary>
            /// GetCgiUploadTimeout returns this value for the receive phase. Tripled, it also
            /// becomes the Telnet debug-log command timeout of 30000.
            /// </summary>
            TimeoutRecvResUploadCGI = 10000,
            /// <summary>
            /// Passed to Thread.Sleep, so it is in milliseconds: 150000 is 2.5 minutes, waited
            /// before the base reboot handling runs.
            /// </summary>
            WaitTimeRebootDevice = 150000,
            /// <summary>
            /// 300000 ms is 5 minutes, waited before the base firmware-update handling runs.
            /// </summary>
            WaitTimeRebootAndUpdateFirmware = 300000,
        }
        #endregion

        #region フィールド
        /// <summary>
        /// 統合タイプのCGIテーブルです。
        /// </summary>
        protected Dictionary<eCGIKinds, int> m_cmnCGIText;
        #endregion

        #region イニシャライズ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CamCtrlNT304()
        {
            // isSuccess stays false until every step in the try block has run. Any exception from
            // the table setup therefore reaches the finally with it still false, and the
            // half-built object is disposed before the exception propagates.
            bool isSuccess = false;
            try
            {
                // CGI名称個別設定
                m_UploadCgiParmNameTable[eCamParamKinds.CamParmCamTitle] = "cam_title{0:s}={1:s}";

                // 統合タイプのCGIを登録
                // ※ ここにを登録されていないCGIは、個別CGIになる
                m_cmnCGIText = new Dictionary<eCGIKinds, int>();
                // Only the keys matter: IsIntegrateCGI tests membership with ContainsKey, and the
                // 0 values are not read in this class. Dictionary.Add throws ArgumentException on
                // a repeated key, which would trigger the disposal in the finally block.
                m_cmnCGIText.Add(eCGIKinds.CamCgiLineSpeed, 0);     // 同軸切替
                m_cmnCGIText.Add(eCGIKinds.CamCgiAlm, 0);           // アラームメール2つのCGIの統合
                m_cmnCGIText.Add(eCGIKinds.CamCgiAlmNotice, 0);     // アラームメールレポート2つのCGIの統合
                m_cmnCGIText.Add(eCGIKinds.CamCgiJpeg, 0);          // JPEG
                m_cmnCGIText.Add(eCGIKinds.CamCgiMpegRtsp, 0);      // MPEG定義(RTSPプロトコルの場合)
                m_cmnCGIText.Add(eCGIKinds.CamCgiMpeg, 0);          // MPEG定義
                m_cmnCGIText.Add(eCGIKinds.CamCgiAudio, 0);         // 音声入力
                m_cmnCGIText.Add(eCGIKinds.CamCgiVmdAlarm, 0);      // 動体検知アラーム
                m_cmnCGIText.Add(eCGIKinds.CamCgiVmdArea, 0);       // カメラの設置状態の設定
                m_cmnCGIText.Add(eCGIKinds.CamCgiSD, 0);            // SDメモリカード設定
                m_cmnCGIText.Add(eCGIKinds.CamCgiNTP, 0);           // 時刻設定(NTPサーバ有効)
                m_cmnCGIText.Add(eCGIKinds.CamCgiDate, 0);          // 時刻設定(日時)
                m_cmnCGIText.Add(eCGIKinds.CamCgiUser, 0);          // ユーザ登録

                // Set last, so it is true only when all thirteen registrations above succeeded.
                isSuccess = true;
            }
            finally
            {
                if (false == isSuccess)
                {
                    // Releases what the partly constructed instance holds; the exception still
                    // propagates to the caller after this runs.
                    Dispose(true);
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// モデル番号プロパティです。
        /// </summary>
        public override int ModelNo { get { return 16; } }

        /// <summary>
        /// FTPタイプログ排他フラグです。
        /// </summary>
        protected override bool IsExistFtpLog { get { return false; } }
        #endregion

        #region 派生クラスメソッド
        /// <summary>
        /// 統合CGIを持っているかどうかを取得します。
        /// </summary>
        /// <param name="kind">CGI情報</param>
        /// <returns>統合CGIを持つ:true, 統合CGIを持たない:false</returns>
        protected override bool IsIntegrateCGI(eCGIKinds kind)
        {
            // True for the thirteen kinds registered in the constructor. Every other kind,
            // including CamCgiCamTitle and CamCgiTelnetLogin, counts as an individual CGI.
            return m_cmnCGIText.ContainsKey(kind);
        }

        /// <summary>
        /// デバイスのファームウェア更新後の内部処理です。
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <returns>0:成功, 0以外：エラー</returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // ディレイタイム文だけ待機(ハードの事情により)
            Thread.Sleep((int)eMaxSize.WaitTimeRebootAndUpdateFirmware);

            // 基底クラスの処理呼出
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// 再起動後の内部処理です。
        /// </summary>
        /// <returns>0:成功, 0以外：エラー</returns>
        protected override int WaitForReboot()
        {
            // ディレイタイム文だけ待機(ハードの事情により)
            Thread.Sleep((int)eMaxSize.WaitTimeRebootDevice);
            
            // 基底クラスの処理呼出
            return base.WaitForReboot();
        }

        /// <summary>
        /// カメラへCGIアップロード時のHTTPヘッダー受信のタイムアウト値を取得します。
        /// </summary>
        /// <param name="commType">通信方式</param>
        /// <returns>タイムアウト値</returns>
        protected override int GetTimeoutUploadCgi(eCommTyps commType)
        {
            // The receive phase waits 10000; any other communication type gets 60000.
            return (eCommTyps.Recv == commType) ? (int)eMaxSize.TimeoutRecvResUploadCGI : 60000;
        }

        /// <summary>
        /// ファームウェア更新成功の判定。
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strCurFirmVer">現在ファームウェアBバージョン</param>
        /// <returns>0:成功、0以外:エラーコード</returns>
        protected override int CheckChangedFirmwareVersion(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strCurFirmVer)
        {
            // ファームウェア更新成功判定は成功とみなす
            // （ハードの事情により ※規定DLLの40秒以上必要）
            return DeviceCtrl.MakeDllRetCode((int)eErrClasses.ErrClsAPI, (int)DeviceCtrl.eErrDetail.NoError);
        }

        /// <summary>
        /// CGI-URL名称テーブルを作成します。
        /// </summary>
        protected override void CreateCgiNameTable()
        {
            // 基底クラスの処理呼出し
            base.CreateCgiNameTable();

            // CGI名称を拡張
            m_CgiNameTable[(int)eCGIKinds.CamCgiTelnetLogin] = "/cgi-bin/nt304_telnetlogin?MODE={0}";
        }

        /// <summary>
        /// カメラログ情報リストを作成します。
        /// </summary>
        protected override void CreateLogInformation()
        {
            // 基底クラスの処理呼出し
            base.CreateLogInformation();

            // Syslog取得
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/admin/setup_syslog.html", StdProtocolCommon.ResponseTypes.Normal, "setup_syslog.html", eErrClasses.ErrClsDownloadLogGetSyslog));

            // ログフォルダ全体
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, ".", "/log"));

            // SDのフォルダ全体(SDカードの有無に関わらず、取得を試みてPath不正を返す可能性がある)
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, ".", "/sd/private/meigroup/pss/ipcam/log", "SD"));

            // DEBUG(CGIが起動していない環境向け)
            TelnetUnixCommandInformation[] commands = new TelnetUnixCommandInformation[1];
            // The timeout is 3 × 10000 = 30000. The trailing CR LF submits the command line to the
            // remote shell.
            commands[0] = new TelnetUnixCommandInformation("cat /var/log/debug\r\n", (int)eMaxSize.TimeoutRecvResUploadCGI * 3);
            m_LogInfoList.Add(new LogInfoTelnet(ProtocolTelnet.OptionCharset.ASCII, commands, "LogDebug.txt"));

			// コンフィグ
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, ".", "/config", "config"));
        }
        #endregion

        #region CGIテキスト作成用メソッド
        /// <summary>
        /// CGIテキスト生成 カメラタイトル。
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextCameraTitle(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // b is true, so comparing against it is a plain truth test. The cast throws
            // InvalidCastException if the property object is not SaPropCameraNT304Latest.
            bool b = true;
            SaPropCameraNT304Latest prop = (SaPropCameraNT304Latest)deviceProperty;
            // Index 1 selects both this upload flag and the value read by GetValue(1) below. When
            // the flag is off, nothing is added and 0 is returned.
            if (b == prop.UploadTargetFlag[1])
            {
                // CGI名
                string strCgiParm = string.Empty;
                // A nonzero code from the name lookup is returned as is, and no entry is added.
                int retValue = GetCGIParamName(eCamParamKinds.CamParmCamTitle, 0, ref strCgiParm);
                if (0 != retValue)
                {
                    return retValue;
                }

                // チャンネル番号
                string strSubCH = string.Empty;
                // Channel 1 gets no suffix. If the name is the cam_title{0:s}={1:s} pattern set in
                // the constructor, channel 1 with title X gives cam_title=X, and channel 3 gives
                // cam_title3=X.
                if (1 != prop.ChNo)
                {
                    strSubCH = prop.ChNo.ToString();
                }

                // CGIパラメタ作成
                string strCGIParm = string.Format(null, strCgiParm, strSubCH, (string)prop.GetValue(1));

                // ListにCGI情報を追加
                CGIText st = new CGIText();
                // The name comes from the CGI name table by kind; the parameter string is the
                // single formatted pair.
                st.CGIName = GetCgiName((int)eCGIKinds.CamCgiCamTitle);
                st.CGIParm = strCGIParm;
                strCGITexts.Add(st);
            }

            return 0;
        }

        /// <summary>
        /// CGIテキスト生成 JPEG。
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The base version builds the JPEG entries first; this override only appends a channel
            // term to the first of them.
            PropCamera prop = (PropCamera)deviceProperty;

            int retValue = base.CreateCgiTextJpeg(prop, ref strCGITexts);
            if (0 != retValue)
            {
                return retValue;
            }

            // An empty list means the base produced nothing to extend, which is treated as
            // success.
            if (0 >= strCGITexts.Count)
            {
                return 0;
            }

            string strCGIParm = strCGITexts[0].CGIParm;
            // The NT304 model itself always sends channel 1.
            if ((int)ModelKindNo.Model_NT304 == prop.ModelNo)
            {
                //ch_jpegの座標定義値は1スタート
                strCGIParm = strCGIParm + string.Format(null, "&ch_jpeg={0:d}", 1);
            }
            else
            {
                // Other models derive the channel from the model number: a model number of 13
                // gives ch_jpeg=2, and 12 gives 1.
                strCGIParm = strCGIParm + string.Format(null, "&ch_jpeg={0:d}", prop.ModelNo - 11);
            }

            // CGIText is a class, so this replaces the parameter string of the entry already held
            // in the caller's list.
            strCGITexts[0].CGIParm = strCGIParm;

            return 0;
        }

        /// <summary>
        /// CGIテキスト生成 MPEG。
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The cast throws InvalidCastException for property objects that are not
            // SaPropCameraNT304Latest.
            bool b = true;
            SaPropCameraNT304Latest prop = (SaPropCameraNT304Latest)deviceProperty;

            // PESAPINT-1695/PESAPINT-1864 目的がtxtファイルからのインポートbyているのですが、MPEGの各設定のみをインポートした場合は、送信CGIを実行しないでください
            if (false == prop.UploadTargetFlag[MPEG_TRANSMIT])
            {
                // Without the transmit upload flag no MPEG CGI is produced at all, even when other
                // MPEG settings are marked for upload.
                return 0;
            }

            // パラメタ作成 JPEG/MPEG同時配信設定
            string strCGIParm = null;
            // The transmit value goes first in the parameter list and decides the rest. A value of
            // 0 sends it alone; anything else continues to the detailed settings.
            int retValue = CreateCGIParm(eCamParamKinds.CamParmMpegTransmit, (int)prop.GetValue(MPEG_TRANSMIT), ref strCGIParm);
            if (0 != retValue)
            {
                return retValue;
            }

            List<string> strCGIParms = new List<string>();
            strCGIParms.Add(strCGIParm);

            int iChNo = prop.ChNo;
            // Transmit 0 yields one MPEG entry holding only this parameter, with no ch_mpeg term,
            // and the delivery settings below are skipped.
            if (0 == (int)prop.GetValue(MPEG_TRANSMIT))
            {
                CGIText st = new CGIText();
                st.CGIName = GetCgiName((int)eCGIKinds.CamCgiMpeg);
                st.CGIParm = CombainCGIParms(strCGIParms);
                strCGITexts.Add(st);

                return 0;
            }

            // パラメタ作成 MPEG送信帯域制限値
            if (true == prop.UploadTargetFlag[MPEG_BANDWIDTH] && true == prop.IsSupportProperty(MPEG_BANDWIDTH))
            {
                // Each optional parameter needs both its upload flag and model support. strCGIParm
                // is reset before each CreateCGIParm call that fills it by ref, and the first
                // nonzero code ends the method.
                strCGIParm = null;
                retValue = CreateCGIParm(eCamParamKinds.CamParmMpegBandwidth, (int)prop.GetValue(MPEG_BANDWIDTH), ref strCGIParm);
                if (0 != retValue)
                {
                    return retValue;
                }
                strCGIParms.Add(strCGIParm);
            }

            // パラメタ作成 MPEG画像サイズ
            if (true == prop.UploadTargetFlag[MPEG_RESOLUTION] && true == prop.IsSupportProperty(MPEG_RESOLUTION))
            {
                strCGIParm = null;
                retValue = CreateCGIParm(eCamParamKinds.CamParmMpegResolution, (int)prop.GetValue(MPEG_RESOLUTION), ref strCGIParm);
                if (0 != retValue)
                {
                    return retValue;
                }
                strCGIParms.Add(strCGIParm);
            }

            // パラメタ作成 MPEG送信優先設定
            if (true == prop.UploadTargetFlag[MPEG_TRANSMISSION_PRIORITY])
            {
                // Priority has its own support check, but the nested frame-rate test runs whenever
                // the priority upload flag is set.
                if (true == prop.IsSupportProperty(MPEG_TRANSMISSION_PRIORITY))
                {
                    strCGIParm = null;
                    retValue = CreateCGIParm(eCamParamKinds.CamParmMpegTransmissionPriority, (int)prop.GetValue(MPEG_TRANSMISSION_PRIORITY), ref strCGIParm);
                    if (0 != retValue)
                    {
                        return retValue;
                    }
                    strCGIParms.Add(strCGIParm);
                }

                // パラメタ作成 MPEG送信フレームレート
                if (true == prop.UploadTargetFlag[MPEG_FRAME_RATE] && true == prop.IsSupportProperty(MPEG_FRAME_RATE))
                {
                    // Frame rate is sent only when the stored priority value is UpperSpeed. That
                    // value is read even when the priority parameter itself was not supported and
                    // so not sent.
                    int iTransPriority = (int)prop.GetValue(MPEG_TRANSMISSION_PRIORITY);
                    if (ePropValuesMpegTransmissionPriority.eMPEGTransmissionPriority_UpperSpeed == (ePropValuesMpegTransmissionPriority)iTransPriority)
                    {
                        strCGIParm = null;
                        retValue = CreateCGIParm(eCamParamKinds.CamParmMpegFrameRate, (int)prop.GetValue(MPEG_FRAME_RATE), ref strCGIParm);
                        if (0 != retValue)
                        {
                            return retValue;
                        }
                        strCGIParms.Add(strCGIParm);
                    }
                }
            }

            // パラメタ作成 MPEG用JPEG画質
            if (true == prop.UploadTargetFlag[MPEG_QUALITY] && true == prop.IsSupportProperty(MPEG_QUALITY))
            {
                strCGIParm = null;
                retValue = CreateCGIParm(eCamParamKinds.CamParmMpegQuality, (int)prop.GetValue(MPEG_QUALITY), ref strCGIParm);
                if (0 != retValue)
                {
                    return retValue;
                }
                strCGIParms.Add(strCGIParm);
            }

            // パラメタ作成 MPEG IOPパターン
            if (true == prop.UploadTargetFlag[MPEG_IVOP] && true == prop.IsSupportProperty(MPEG_IVOP))
            {
                strCGIParm = null;
                retValue = CreateCGIParm(eCamParamKinds.CamParmMpegIvop, (int)prop.GetValue(MPEG_IVOP), ref strCGIParm);
                if (0 != retValue)
                {
                    return retValue;
                }
                strCGIParms.Add(strCGIParm);
            }

            // strCGIParms already holds the transmit entry, so this block runs whenever execution
            // reaches it.
            if (0 < strCGIParms.Count)
            {
                string strSubParm = string.Empty;
                if ((int)ModelKindNo.Model_NT304 == prop.ModelNo)
                {
                    //ch_mpegの座標定義値は1スタート
                    strSubParm = CombainCGIParms(strCGIParms) + string.Format(null, "&ch_mpeg={0:d}", 1);
                }
                else
                {
                    // Other models send the property's own channel number; for example, ChNo 2
                    // appends &ch_mpeg=2.
                    strSubParm = CombainCGIParms(strCGIParms) + string.Format(null, "&ch_mpeg={0:d}", iChNo);
                }

                CGIText st = new CGIText();
                st.CGIName = GetCgiName((int)eCGIKinds.CamCgiMpeg);
                st.CGIParm = strSubParm;
                strCGITexts.Add(st);
            }

            // パラメタ作成 MPEG配信方式
            if (true == prop.UploadTargetFlag[MPEG_DELIVERY_TYPE] && true == prop.IsSupportProperty(MPEG_DELIVERY_TYPE))
            {
                // The list is reused for a second, separate entry named set_jpegmpeg. Clearing it
                // keeps the earlier MPEG parameters out of that entry.
                strCGIParms.Clear();
                // Values 0, 1 and 2 select the branches below. Any other value sends only the
                // delivery type and set_kind.
                int iDlvType = (int)prop.GetValue(MPEG_DELIVERY_TYPE);

                strCGIParm = null;
                retValue = CreateCGIParm(eCamParamKinds.CamParmMpegDeliveryType, iDlvType, ref strCGIParm);
                if (0 != retValue)
                {
                    return retValue;
                }
                strCGIParms.Add(strCGIParm);

                // マルチ・ユニキャストの設定値をリストにセット
                // パラメタ作成 MPEGクライアント最大接続数
                if (0 == iDlvType)
                {
                    // マルチキャスト
                    // パラメタ作成 MPEGクライアント最大接続数
                    if (true == prop.IsSupportProperty(MPEG_MAXCLIENT))
                    {
                        // Built directly rather than through CreateCGIParm, and added whenever the
                        // model supports it, without an upload-flag check.
                        strCGIParm = "mpeg_maxclient=" + string.Format("{0}", (int)prop.GetValue(MPEG_MAXCLIENT));
                        strCGIParms.Add(strCGIParm);
                    }
                }
                else if (1 == iDlvType)
                {
                    // ユニキャスト
                    // パラメタ作成 MPEGクライアント最大接続数
                    if (true == prop.IsSupportProperty(MPEG_MAXCLIENT))
                    {
                        strCGIParm = "mpeg_maxclient=" + string.Format("{0}", (int)prop.GetValue(MPEG_MAXCLIENT));
                        strCGIParms.Add(strCGIParm);
                    }

                    // パラメタ作成 ビデオ送信ポート番号
                    if (true == prop.UploadTargetFlag[MPEG_UNICAST_PORT] && true == prop.IsSupportProperty(MPEG_UNICAST_PORT))
                    {
                        // The video port key carries the channel number, so ChNo 2 gives
                        // unicast_port2=…. The audio port below always uses the fixed key
                        // unicast_audio_port1.
                        strCGIParm = string.Format("unicast_port{0}={1}", iChNo, (int)prop.GetValue(MPEG_UNICAST_PORT));
                        strCGIParms.Add(strCGIParm);
                    }

                    // パラメタ作成 オーディオ送信ポート番号[チャンネル1]
                    if (true == prop.UploadTargetFlag[MPEG_UNICAST_AUDIO_PORT] && true == prop.IsSupportProperty(MPEG_UNICAST_AUDIO_PORT))
                    {
                        strCGIParm = string.Format(null, "unicast_audio_port1={0}", (int)prop.GetValue(MPEG_UNICAST_AUDIO_PORT));
                        strCGIParms.Add(strCGIParm);
                    }
                }
                else if (2 == iDlvType)
                {
                    // RTSPユニキャスト
                    // パラメタ作成 マルチキャストビデオIPアドレス[チャンネル1]
                    if (true == prop.UploadTargetFlag[MPEG_MULTICAST_IP] && true == prop.IsSupportProperty(MPEG_MULTICAST_IP))
                    {
                        // The address is turned into a string and split on dots. For a four-part
                        // address a.b.c.d on channel 2, the code below yields
                        // multicast_ch2_addr1=a&multicast_ch2_addr2=b&multicast_ch2_addr3=c&multicast_ch2_addr4=d
                        // as one list item.
                        string[] strAddrArray = ConvertIp.ToString(((IPAddress)prop.GetValue(MPEG_MULTICAST_IP)).GetAddressBytes()).Split('.');

                        int addrIndex = strAddrArray.Length;
                        StringBuilder mcast_addr = new StringBuilder();
                        // The first part is written without a leading ampersand, and the loop adds
                        // one before each later part. The joined text then combines with the other
                        // items like any single parameter.
                        if (1 < addrIndex)
                        {
                            mcast_addr.Append(string.Format(null, "multicast_ch{0}_addr1={1}", iChNo, strAddrArray[0]));
                        }

                        // loopcnt is the 0-based index of the next part, and the key number is
                        // loopcnt + 1.
                        int loopcnt = 1;
                        if (1 < addrIndex)
                        {
                            while (loopcnt < addrIndex)
                            {
                                mcast_addr.Append("&");
                                mcast_addr.Append(string.Format(null, "multicast_ch{0}_addr{1}={2}", iChNo, (loopcnt + 1), strAddrArray[loopcnt]));
                                loopcnt++;
                            }
                        }
                        strCGIParms.Add(mcast_addr.ToString());
                    }

                    // パラメタ作成 マルチキャストビデオ送信ポート番号[チャンネル1]
                    if (true == prop.UploadTargetFlag[MPEG_MULTICAST_PORT] && true == prop.IsSupportProperty(MPEG_MULTICAST_PORT))
                    {
                        // The port key carries the channel number, like the address keys above.
                        strCGIParm = string.Format("multicast_ch{0}_port={1}", iChNo, (int)prop.GetValue(MPEG_MULTICAST_PORT));
                        strCGIParms.Add(strCGIParm);
                    }

                    // パラメタ作成 マルチキャストTTL/HOPL値
                    if (true == prop.UploadTargetFlag[MPEG_MULTICAST_TTL] && true == prop.IsSupportProperty(MPEG_MULTICAST_TTL))
                    {
                        // The TTL key is fixed to channel 1 whatever ChNo is.
                        strCGIParm = string.Format("multicast_ch1_ttl={0}", (int)prop.GetValue(MPEG_MULTICAST_TTL));
                        strCGIParms.Add(strCGIParm);
                    }
                }

                if (0 < strCGIParms.Count)
                {
                    // set_kind=3 is always the last parameter of the set_jpegmpeg entry.
                    strCGIParms.Add("set_kind=3");

                    CGIText st = new CGIText();
                    // The name is a literal here, not a lookup in the CGI name table.
                    st.CGIName = "set_jpegmpeg";
                    st.CGIParm = CombainCGIParms(strCGIParms);
                    strCGITexts.Add(st);
                }

                return 0;
            }

            return 0;
        }

        /// <summary>
        /// CGIテキスト生成 動体検知アラーム
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // No upload flag is checked; the alarm entry is produced whenever the model supports
            // VMD_SITE.
            bool b = true;
            SaPropCameraNT304Latest prop = (SaPropCameraNT304Latest)deviceProperty;
            List<string> strCGIParms = new List<string>();
            if (b == prop.IsSupportProperty(prop.ModelNo, VMD_SITE))
            {
                // パラメタ名
                string strCgiParm = string.Empty;
                // The parameter name pattern is formatted with the channel number first and the
                // converted device value second, where the bool setting becomes 1 or 0 before
                // conversion.
                int retValue = GetCGIParamName(eCamParamKinds.CamParmVmdCamSiteAlarm, 0, ref strCgiParm);
                if (0 != retValue)
                {
                    return retValue;
                }

                // モード
                string strCGIParm = string.Format(null, strCgiParm, prop.ChNo, ConvertDevicePropertyToDeviceValue((int)eCamParamKinds.CamParmVmdCamSiteAlarm, ((bool)prop.GetValue(VMD_SITE) ? 1 : 0)));
                strCGIParms.Add(strCGIParm);

                // ListにCGI情報を追加
                CGIText st = new CGIText();
                // A single entry under the VMD alarm CGI name, holding the one formatted
                // parameter.
                st.CGIName = GetCgiName((int)eCGIKinds.CamCgiVmdAlarm);
                st.CGIParm = CombainCGIParms(strCGIParms);
                strCGITexts.Add(st);
            }


            // Unsupported models leave the list unchanged and still return 0.
            return 0;
        }
        #endregion
    }
}
