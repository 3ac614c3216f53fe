/*
 * Controls one camera family over its HTTP CGI interface. It builds the property-to-device value
 * tables, checks and registers the admin user, reads the camera title, and runs initialization in
 * three steps: factory default, waiting for detection, and setting the IP address. The steps share
 * state: InitialDetectDevice fills m_detectedCameraHash through CallbackRealtimeDetectDevice while
 * m_bRealtimeDetectingDevice is set, and InitialIpSetDevice later reads the entry for the same MAC
 * from that table, so it only works after a successful detection. For upload,
 * CreateUploadCgiSequence groups the CreateCgiText builders, and ExecCGIs sends their CGIText
 * lists in order, judging each reply by the 'Return:' code that GetResultCGICameraBB extracts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;
using System.Web;	//■ System.Web.dll を参照追加
using System.Net;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// BB SW共通 ( BB-HCM/BB-GHS系 )
    /// </summary>
    public class CamCtrlHCMCommon : CamCtrl
    {
        /// <summary>カメラモデル番号</summary>
        /// <remarks>本クラスはBB SW共通用のため、定数値は-1とする。</remarks>
        public override int ModelNo
        {
            // Fixed at -1 for this shared class. DownloadProperty passes it to
            // SADeviceProperty.CreateInstance, and the initialization steps cast it to
            // SystemAdmin.ModelCamera for their trace lines.
            get { return -1; }
        }

        /// <summary>コンストラクタ</summary>
        public CamCtrlHCMCommon()
        {
            // A named mutex that starts unowned. Every instance that opens the name
            // "InitialDetectDevice" shares one kernel object, so InitialDetectDevice's
            // check-then-start of realtime detection runs one caller at a time. DisposeMutex
            // closes this handle.
            m_RealtimeDetectingMutex = new Mutex(false, "InitialDetectDevice");
        }

        /// <summary>リアルタイム機器検出動作中か否かを表す値(true/false)</summary>
        protected bool m_bRealtimeDetectingDevice;
        /// <summary>デバイス属性変換のためのHashテーブル生成メソッド</summary>
        #region CreateDeviceValTableXxxx ... protected override
        /// <summary>ネットワーク帯域の変換用Hashテーブルを生成します。</summary>
        protected override void CreateDeviceValTableNetworkBandwidth()
        {
            // Maps property indexes 0 to 7 to the device value strings and registers the table
            // under key 1 of m_DeviceValTable. An index outside 0 to 7 has no entry here.
            Dictionary<int, object> hashTable = new Dictionary<int, object>();
            hashTable.Add((int)0, (object)"13107");
            hashTable.Add((int)1, (object)"26214");
            hashTable.Add((int)2, (object)"39321");
            hashTable.Add((int)3, (object)"65536");
            hashTable.Add((int)4, (object)"131072");
            hashTable.Add((int)5, (object)"262144");
            hashTable.Add((int)6, (object)"393216");
            hashTable.Add((int)7, (object)"2147483647");
            m_DeviceValTable.Add((int)1, hashTable);
        }

        /// <summary>日時表示の変換用Hashテーブルを生成します。</summary>
        protected override void CreateDeviceValTableDateTimeDisplay()
        {
            // Three entries: 0 to "16", 1 to "32" and 2 to "0", registered under key 53. The
            // device strings do not follow the order of the property indexes.
            Dictionary<int, object> hashTable = new Dictionary<int, object>();
            hashTable.Add((int)0, (object)"16");
            hashTable.Add((int)1, (object)"32");
            hashTable.Add((int)2, (object)"0");
            //
            m_DeviceValTable.Add((int)53, hashTable);
        }

        /// <summary>JPEG画像・画像解像度のHashテーブルを生成します。</summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // Maps 0 to "2", 1 to "1", 2 to "0" and 4 to "3". There is no key 3, and insertion
            // order has no effect on lookup. Registered under key 12.
            Dictionary<int, object> hashTable = new Dictionary<int, object>();
            hashTable.Add((int)4, (object)"3");
            hashTable.Add((int)0, (object)"2");
            hashTable.Add((int)1, (object)"1");
            hashTable.Add((int)2, (object)"0");
            m_DeviceValTable.Add((int)12, hashTable);
        }

        /// <summary>
        /// NTPのタイムゾーン設定の変換用Hashテーブルを生成します。
        /// </summary>
        protected override void CreateDeviceValTableDateTimeZone()
        {
            // Holds 73 indexes, 0 to 73 with 49 missing, each mapped to a whole number rendered by
            // int.ToString. Positive values therefore carry no plus sign (+2 becomes "2"), and +0
            // becomes "0". Several indexes share one value; for example, 7 through 10 all give
            // "-12", so the table cannot be read backwards one-to-one. Registered under key 50.
            Dictionary<int, object> hashTable = new Dictionary<int, object>();
            hashTable.Add((int)0, (object)((-24).ToString()));
            hashTable.Add((int)1, (object)((-22).ToString()));
            hashTable.Add((int)2, (object)((-20).ToString()));
            hashTable.Add((int)3, (object)((-18).ToString()));
            hashTable.Add((int)4, (object)((-16).ToString()));
            hashTable.Add((int)5, (object)((-14).ToString()));
            hashTable.Add((int)6, (object)((-14).ToString()));
            hashTable.Add((int)7, (object)((-12).ToString()));
            hashTable.Add((int)8, (object)((-12).ToString()));
            hashTable.Add((int)9, (object)((-12).ToString()));
            hashTable.Add((int)10, (object)((-12).ToString()));
            hashTable.Add((int)11, (object)((-10).ToString()));
            hashTable.Add((int)12, (object)((-10).ToString()));
            hashTable.Add((int)13, (object)((-10).ToString()));
            hashTable.Add((int)14, (object)((-9).ToString()));
            hashTable.Add((int)15, (object)((-8).ToString()));
            hashTable.Add((int)16, (object)((-8).ToString()));
            hashTable.Add((int)17, (object)((-8).ToString()));
            hashTable.Add((int)18, (object)((-7).ToString()));
            hashTable.Add((int)19, (object)((-6).ToString()));
            hashTable.Add((int)20, (object)((-6).ToString()));
            hashTable.Add((int)21, (object)((-6).ToString()));
            hashTable.Add((int)22, (object)((-4).ToString()));
            hashTable.Add((int)23, (object)((-2).ToString()));
            hashTable.Add((int)24, (object)((-2).ToString()));
            hashTable.Add((int)25, (object)((+0).ToString()));
            hashTable.Add((int)26, (object)((+0).ToString()));
            hashTable.Add((int)27, (object)((+2).ToString()));
            hashTable.Add((int)28, (object)((+2).ToString()));
            hashTable.Add((int)29, (object)((+2).ToString()));
            hashTable.Add((int)30, (object)((+2).ToString()));
            hashTable.Add((int)31, (object)((+2).ToString()));
            hashTable.Add((int)32, (object)((+4).ToString()));
            hashTable.Add((int)33, (object)((+4).ToString()));
            hashTable.Add((int)34, (object)((+4).ToString()));
            hashTable.Add((int)35, (object)((+4).ToString()));
            hashTable.Add((int)36, (object)((+4).ToString()));
            hashTable.Add((int)37, (object)((+4).ToString()));
            hashTable.Add((int)38, (object)((+6).ToString()));
            hashTable.Add((int)39, (object)((+6).ToString()));
            hashTable.Add((int)40, (object)((+6).ToString()));
            hashTable.Add((int)41, (object)((+6).ToString()));
            hashTable.Add((int)42, (object)((+7).ToString()));
            hashTable.Add((int)43, (object)((+8).ToString()));
            hashTable.Add((int)44, (object)((+8).ToString()));
            hashTable.Add((int)45, (object)((+9).ToString()));
            hashTable.Add((int)46, (object)((+10).ToString()));
            hashTable.Add((int)47, (object)((+10).ToString()));
            hashTable.Add((int)48, (object)((+11).ToString()));
            hashTable.Add((int)50, (object)((+12).ToString()));
            hashTable.Add((int)51, (object)((+12).ToString()));
            hashTable.Add((int)52, (object)((+12).ToString()));
            hashTable.Add((int)53, (object)((+13).ToString()));
            hashTable.Add((int)54, (object)((+14).ToString()));
            hashTable.Add((int)55, (object)((+14).ToString()));
            hashTable.Add((int)56, (object)((+16).ToString()));
            hashTable.Add((int)57, (object)((+16).ToString()));
            hashTable.Add((int)58, (object)((+16).ToString()));
            hashTable.Add((int)59, (object)((+16).ToString()));
            hashTable.Add((int)60, (object)((+16).ToString()));
            hashTable.Add((int)61, (object)((+18).ToString()));
            hashTable.Add((int)62, (object)((+18).ToString()));
            hashTable.Add((int)63, (object)((+18).ToString()));
            hashTable.Add((int)64, (object)((+19).ToString()));
            hashTable.Add((int)65, (object)((+19).ToString()));
            hashTable.Add((int)66, (object)((+20).ToString()));
            hashTable.Add((int)67, (object)((+20).ToString()));
            hashTable.Add((int)68, (object)((+20).ToString()));
            hashTable.Add((int)69, (object)((+20).ToString()));
            hashTable.Add((int)70, (object)((+20).ToString()));
            hashTable.Add((int)71, (object)((+22).ToString()));
            hashTable.Add((int)72, (object)((+24).ToString()));
            hashTable.Add((int)73, (object)((+24).ToString()));
            //
            m_DeviceValTable.Add((int)50, hashTable);
        }

        /// <summary>動体検知時の通知タイミングの変換用Hashテーブルを生成します。</summary>
        protected override void CreateDeviceValTableVmdNoticeType()
        {
            // Keys 0, 2 and 1 map to "0", "64" and "128", registered under key 45.
            Dictionary<int, object> hashTable = new Dictionary<int, object>();
            hashTable.Add((int)0, (object)"0");
            hashTable.Add((int)2, (object)"64");
            hashTable.Add((int)1, (object)"128");
            //
            m_DeviceValTable.Add((int)45, hashTable);
        }
        #endregion

		#region public... メソッド
		/// <summary>指定カメラ機が報告した設定ソフトCGI形式結果をコード値に変換して返します。</summary>
		public int GetResultCGICameraBB(string httpResponseText)
        {
            // A null or empty reply yields 0, the same value as a successful 'Return:0', so this
            // result alone cannot tell a missing reply from success.
            if (string.IsNullOrEmpty(httpResponseText)) return (int)0;
            //
            string strCut;
            string strKeyword = "Return:";
            // Finds the first 'Return:' in the text, ignoring case under the current culture, and
            // ignores any text before it. When the keyword is absent, nRetCode stays 0.
            int idx = httpResponseText.IndexOf(strKeyword, StringComparison.CurrentCultureIgnoreCase);
            int nRetCode = 0;
            if (0 <= idx)
            {
                // Keeps everything after the keyword, trims it, removes CR and LF, then parses the
                // whole remainder as one integer. For 'Return: 3\r\n' this gives "3" and the
                // result 3. If more lines follow, they are joined onto the number, int.TryParse
                // fails, and the result is 0.
                strCut = httpResponseText.Substring((strKeyword.Length + idx));
                strCut = strCut.Trim();
                strCut = strCut.Replace("\r", string.Empty);
                strCut = strCut.Replace("\n", string.Empty);
                int.TryParse(strCut, out nRetCode);
            }
            //
            return nRetCode;
        }

        /// <summary>指定カメラ機が報告した設定ソフトCGI形式結果をチェックして、正常(0, Ok)か異常(0以外)かの判定結果を返します。</summary>
        public bool IsSuccessCGICameraBB(string httpResponseText)
        {
            if (string.IsNullOrEmpty(httpResponseText)) return true;
            //↑通信エラーの情報が報告された場合には、正常の判定結果となってしまうので、
            //必ず、WebResult.ResponseStringが空でないか、を確認してから本メソッドを使用すること。
            //
            bool success = false;
            // Only a parsed code of exactly 0 counts as success. Any other code, such as 3 from
            // 'Return:3' or a negative value, gives false.
            if (0 == GetResultCGICameraBB(httpResponseText)) success = true;
            //
            return success;
        }
        #region
        ///<summary>指定したカメラに対してadmin_userニューザが設定されているかを調査する。(ポートNo.指定可能)</summary>
        /// <param name="ipAddress">カメラに対するIPアドレス。</param>
        /// <param name="httpPort">カメラに対するHTTP通信のポートNo.</param>
        /// <param name="userName">認証時に使用する管理者ユーザー名。</param>
        /// <param name="password">認証時に使用する管理者ユーザーのパスワード。</param>
        /// <param name="needRegistAdminUser">BB-HCMシリーズGWカメラ機の管理者ユーザー(admin_user)を登録すべきか否かを表す値(true=必要 / false=不要 あるいは 比較対象の情報が無い)が返ります。</param>
        /// <returns>処理結果。値が0未満の場合はシステムエラーコード、0以上は正常の処理結果。詳しくは、<see cref="DeviceCtrl.MakeDllRetCode">DeviceCtrl.MakeDllRetCode</see> を参照してください。</returns>
        /// <remarks>BB-HCM381AをFW(FW0211e)にて対個体設定(任意のIPアドレスが振られたBBカメラ対して、管理者ユーザーの認証情報が一致しているかどうか)は、
        /// 認証未設定の場合は、CGI応答は正常だが、パラメータには ("-9") が設定されている為。
        /// 認証設定済みの場合は、CGI応答はエラー("401 認証エラー")となる。
        /// 今回の変更でFW対応を取止め、GW側で認証設定の対応を行う事にした為、このメソッドの追加とした。</remarks> 
        public int CheckNeedRegistAdminUser(IPAddress ipAddress, int httpPort, string userName, string password, ref bool needRegistAdminUser)
        {
            // Cleared first so that every exit path, including both catch blocks, leaves the flag
            // false unless the reply check below sets it.
            needRegistAdminUser = false;
            //
            WebResult webResult = null;
            int retCode;
            try
            {
                webResult = null;
                // Uses the caller's port and credentials. The probe is a /Set CameraName request
                // carrying Data=NetworkCamera, not a /Get.
                ProtocolHttp http = new ProtocolHttp(ipAddress, httpPort, userName, password);

                //Get管理者情報
                webResult = http.HttpGet("/Set?Func=CameraName&Kind=1&Data=NetworkCamera", StdProtocolCommon.ResponseTypes.HTTP_BODY);
                // A status that http.IsSuccess rejects, such as the authentication error the
                // remarks describe, becomes an ErrClsHttpRes code carrying that status, and the
                // flag stays false. When the request succeeds, an empty reply or one containing
                // "-9" anywhere sets needRegistAdminUser true; any other non-empty reply leaves it
                // false.
                if(!http.IsSuccess(webResult.StatusCode))
                    //HTTP通信エラー
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsHttpRes, webResult.StatusCode));

                //ユーザーが設定されているかどうか
                if(!string.IsNullOrEmpty(webResult.ResponseString) && !webResult.ResponseString.Contains("-9"))
                    //設定されているので、ユーザー登録の必要は無い。
                    needRegistAdminUser = false;
                else
                    //ユーザー登録が必要。
                    needRegistAdminUser = true;

                //正常終了
                retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
            }
            catch (AdminConsoleException e)
            {
                //内部で処理結果を作成しているので、そのコードを続ける。
                SharedInstance.AppLog.Write(e.ToString());
                // Keeps the code packed into the exception, such as the ErrClsHttpRes code with
                // the HTTP status thrown above.
                retCode = e.ErrorCode;
            }
            catch (Exception e)
            {
                SharedInstance.AppLog.Write(e.ToString());
                // Any other exception maps to ErrClsCgiCamInit with ErrCdTargetErr, and the flag
                // stays false.
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInit, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            //
            return retCode;
        }
        #endregion

        ///<summary>指定したBBカメラに対してadmin_userが設定されているかを調査する。</summary>
        /// <param name="iPv4Address">BBカメラに対するIPv4アドレス。</param>
        /// <param name="httpPort">カメラに対するHTTP通信のポートNo.</param>
        /// <param name="userName">認証時に使用する管理者ユーザー名。</param>
        /// <param name="password">認証時に使用する管理者ユーザーのパスワード。</param>
        /// <param name="needRegistAdminUser">BBカメラの管理者ユーザー(admin_user)を登録すべきか否かを表す値(true=必要 / false=不要 あるいは 比較対象の情報が無い)が返ります。</param>
        /// <returns>処理結果。値が0未満の場合はシステムエラーコード、0以上は正常の処理結果。詳しくは、<see cref="DeviceCtrl.MakeDllRetCode">DeviceCtrl.MakeDllRetCode</see> を参照してください。</returns>
        /// <remarks>BB-HCM381AをFW(FW0211e)にて対個体設定(任意のIPアドレスが振られたBBカメラ対して、管理者ユーザーの認証情報が一致しているかどうか)は、
        /// 認証未設定の場合は、CGI応答は正常だが、パラメータには ("-9") が設定されている為。
        /// 認証設定済みの場合は、CGI応答はエラー("401 認証エラー")となる。
        /// 今回の変更でFW対応を取止め、GW側で認証設定の対応を行う事にした為、このメソッドの追加とした。</remarks> 
        public int CheckNeedRegistAdminUser(int iPv4Address, int httpPort, string userName, string password, ref bool needRegistAdminUser)
        {
            // Every int-address overload in this class runs this same IntIPv4AddrToByteArry
            // conversion before delegating to its IPAddress overload. All of them therefore expect
            // the integer layout that helper reads.
            byte[] bcdAddr = AcProtocol.Network.IntIPv4AddrToByteArry(iPv4Address);
            IPAddress ipAddress = new IPAddress(bcdAddr);
            return CheckNeedRegistAdminUser(ipAddress, httpPort, userName, password, ref needRegistAdminUser);
        }

        ///<summary>指定したBBカメラに対してadmin_userニューザが設定されているかを調査する。(ポートNo.指定無しデフォルト)</summary>
        /// <param name="ipAddress">カメラに対するIPアドレス。</param>
        /// <param name="needRegistAdminUser">BB-HCMシリーズGWカメラ機の管理者ユーザー(admin_user)を登録すべきか否かを表す値(true=必要 / false=不要 あるいは 比較対象の情報が無い)が返ります。</param>
        /// <returns>処理結果。値が0未満の場合はシステムエラーコード、0以上は正常の処理結果。詳しくは、<see cref="DeviceCtrl.MakeDllRetCode">DeviceCtrl.MakeDllRetCode</see> を参照してください。</returns>
        /// <remarks>BB-HCM381AをFW(FW0211e)にて対個体設定(任意のIPアドレスが振られたBBカメラ対して、管理者ユーザーの認証情報が一致しているかどうか)は、
        /// 認証未設定の場合は、CGI応答は正常だが、パラメータには ("-9") が設定されている為。
        /// 認証設定済みの場合は、CGI応答はエラー("401 認証エラー")となる。
        /// 今回の変更でFW対応を取止め、GW側で認証設定の対応を行う事にした為、このメソッドの追加とした。</remarks> 
        public int CheckNeedRegistAdminUser(IPAddress ipAddress, ref bool needRegistAdminUser)
        {
            //
            WebResult webResult = null;
            int retCode;
            AdminConsoleException adminCnslException = null;
            ProtocolHttp http;
            Exception excep = null;
            needRegistAdminUser = false;
            try
            {
                // This overload uses ProtocolHttp's constructor without port or credentials and
                // requests an empty CGI path.
                http = new ProtocolHttp(ipAddress);
                webResult = http.HttpGet(string.Empty, StdProtocolCommon.ResponseTypes.HTTP_BODY);
                if (!http.IsSuccess(webResult.StatusCode))
                {
                    // Integer division keeps only the status class. For example, 401 / 100 = 4 and
                    // 503 / 100 = 5 are thrown as an Ok code, so the method returns success with
                    // needRegistAdminUser still false. A rejected 302 gives 3 and yields
                    // ErrClsCgiCamInit with the raw status 302.
                    int tempStatus = webResult.StatusCode / 100;
                    if ((tempStatus == 4) || (tempStatus == 5))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok));
                    }
                    else
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInit, webResult.StatusCode));
                    }
                }
                // Only a reply containing "CgiKantan" (ignoring case) marks the admin user as
                // needed. Any other reply, including an empty one, returns ErrClsCgiCamInit with
                // ErrCdNoSupport.
                if (!string.IsNullOrEmpty(webResult.ResponseString) && 0 <= webResult.ResponseString.IndexOf("CgiKantan", StringComparison.CurrentCultureIgnoreCase))
                {
                    needRegistAdminUser = true;
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
                }
                else
                {
                    //カメラ機との通信応答正常（未知のCGIのため）
                    retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInit, (int)DeviceCtrl.eErrCodes.ErrCdNoSupport);
                }
            }
            catch (AdminConsoleException e)
            {
                // The exception carries the code chosen above, including the Ok code used for 4xx
                // and 5xx statuses. That path therefore logs the exception yet still returns
                // success.
                adminCnslException = e;
                //内部で処理結果を作成しているので、そのコードを続ける。
                SharedInstance.AppLog.Write(adminCnslException.ToString());
                retCode = adminCnslException.ErrorCode;
            }
            catch (Exception e)
            {
                excep = e;
                SharedInstance.AppLog.Write(excep.ToString());
                // Other exceptions map to ErrClsCgiCamInit with ErrCdTargetErr, and the flag stays
                // false.
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInit, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            //
            return retCode;
        }
        ///<summary>指定したBBカメラに対してadmin_userが設定されているかを調査する。(ポートNo.指定無しデフォルト)</summary>
        /// <param name="iPv4Address">BBカメラに対するIPv4アドレス。</param>
        /// <param name="needRegistAdminUser">BBカメラの管理者ユーザー(admin_user)を登録すべきか否かを表す値が返ります。</param>
        public int CheckNeedRegistAdminUser(int iPv4Address, ref bool needRegistAdminUser)
        {
            // Uses the same integer-to-IPAddress conversion, then runs the check without port or
            // credentials.
            byte[] bcdAddr = AcProtocol.Network.IntIPv4AddrToByteArry(iPv4Address);
            IPAddress ipAddress = new IPAddress(bcdAddr);
            return CheckNeedRegistAdminUser(ipAddress, ref needRegistAdminUser);
        }
        ///<summary>指定したカメラに対してaddmin_userを登録する。(ポートNo.指定可能)</summary>
        /// <remarks>戻り値が成功の場合はでも、ユーザー登録が失敗したり、ユーザー登録が不要な場合もある。
        /// ユーザー登録が必要かどうかは、CheckMonitorDeviceConsistencyメソッドで確認すること。。</remarks>
        public int RegistAdminUserPass(IPAddress ipAddress, int httpPort, string userName, string password)
        {
            int retCode;

            WebResult webResult;
            string strRes;
            // There is no try/catch in this method, so an exception raised while building or
            // sending the request reaches the caller instead of becoming a return code, unlike the
            // CheckNeedRegistAdminUser overloads.
            ProtocolHttp http = new ProtocolHttp(ipAddress, httpPort, userName, password);

            //Get管理者情報
            string strCgi;
            // The name and password are URL-encoded (CP/932) before they go into the query.
            strCgi = string.Format("/Set?Func=Admin&Kind=1&Mode=3&ID={0}&Pass={1}",
                HttpUtility.UrlEncode(userName, Encoding.GetEncoding(932)),
                HttpUtility.UrlEncode(password, Encoding.GetEncoding(932)));
            // Mode=3 with ID and Pass goes out as one GET. The same userName and password are also
            // given to the ProtocolHttp constructor above.
            webResult = http.HttpGet(strCgi, StdProtocolCommon.ResponseTypes.HTTP_BODY);
            // An HTTP failure maps to ErrClsCgiCamInitSet with ErrCdTargetErr; the status itself
            // is not kept in the code.
            if (!http.IsSuccess(webResult.StatusCode))
                //HTTP通信エラー
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            else
            {
                strRes = webResult.ResponseString;
                // An empty reply counts as success here. A non-empty reply fails only when its
                // 'Return:' part parses to a non-zero value, such as 'Return:1'.
                if (!string.IsNullOrEmpty(strRes) && 0 != GetResultCGICameraBB(strRes))
                    //処理結果NG
                    retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                else
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
            }

            return retCode;
        }
        ///<summary>指定したカメラに対してaddmin_userを登録する。(ポートNo.指定可能)</summary>
        /// <remarks>戻り値が成功の場合はでも、ユーザー登録が失敗したり、ユーザー登録が不要な場合もある。
        /// ユーザー登録が必要かどうかは、CheckMonitorDeviceConsistencyメソッドで確認すること。。</remarks>
        public int RegistAdminUserPass(int iPv4Address, int httpPort, string userName, string password)
        {
            byte[] bcdAddr = AcProtocol.Network.IntIPv4AddrToByteArry(iPv4Address);
            IPAddress ipAddress = new IPAddress(bcdAddr);
            return RegistAdminUserPass(ipAddress, httpPort, userName, password);
        }
        ///<summary>指定したカメラに対してaddmin_userを登録する。(ポートNo.指定不可能)</summary>
        /// <remarks>戻り値が成功の場合はでも、ユーザー登録が失敗したり、ユーザー登録が不要な場合もある。
        /// ユーザー登録が必要かどうかは、CheckMonitorDeviceConsistencyメソッドで確認すること。。</remarks>
        public int RegistAdminUserPass(IPAddress ipAddress, int httpPort)
        {
            // Sends the shared default admin name and password both as the request credentials and
            // as the values to register.
            return this.RegistAdminUserPass(ipAddress, httpPort,
                                            SharedInstance.DefaultAdminUserNameCamBB,
                                            SharedInstance.DefaultAdminPasswordCamBB);
        }
        ///<summary>指定したカメラに対してaddmin_userを登録する。(ポートNo.指定不可能)</summary>
        /// <remarks>戻り値が成功の場合はでも、ユーザー登録が失敗したり、ユーザー登録が不要な場合もある。
        /// ユーザー登録が必要かどうかは、CheckMonitorDeviceConsistencyメソッドで確認すること。。</remarks>
        public int RegistAdminUserPass(int iPv4Address, int httpPort)
        {
            // Converts the integer address the same way, then uses the default credentials through
            // the overload above.
            byte[] bcdAddr = AcProtocol.Network.IntIPv4AddrToByteArry(iPv4Address);
            IPAddress ipAddress = new IPAddress(bcdAddr);
            return this.RegistAdminUserPass(ipAddress, httpPort);
        }
        ///<summary>指定したBBカメラのネットワーク設定をファクトリモードで登録する。(ポートNo.指定可能)</summary>
        public int RegistNetworkMode(IPAddress ipAddress, int httpPort,
												IPAddress subnetIpAddr, IPAddress gatewayIpAddr,
												string userName, string password)
        {
            int retCode;

            WebResult webResult;
            string strRes;
            ProtocolHttp http;
            string strCgi, strIpAddress, strSubnetIpAddr,
									strGatewayIpAddr = "192.168.0.1";
            // The IP written into the query is the target address itself, taken from ipAddress.
            http = new ProtocolHttp(ipAddress, httpPort, userName, password);

            //NW情報
            strIpAddress = ConvertIp.ToString(ipAddress.GetAddressBytes());
            // Only the mask is converted here. The gateway in the query is the fixed value set
            // above, whatever gatewayIpAddr holds.
            strSubnetIpAddr = ConvertIp.ToString(subnetIpAddr.GetAddressBytes());
            //Networkシーケンスは送信しているが、PC-HDDカメラ間通信切断問題のあらがい、あえて Gateway=192.168.0.1 に固定する。
            strCgi = string.Format("/Set?Func=Network&Kind=1&Mode=2&IP={0}&Netmask={1}&Gateway={2}", strIpAddress, strSubnetIpAddr, strGatewayIpAddr);
            webResult = http.HttpGet(strCgi, StdProtocolCommon.ResponseTypes.HTTP_BODY);
            // The result rules match RegistAdminUserPass: an HTTP failure or a non-zero 'Return:'
            // code gives ErrClsCgiCamInitSet with ErrCdTargetErr, and an empty reply counts as
            // success. Exceptions are not caught.
            if (!http.IsSuccess(webResult.StatusCode))
                //HTTP通信エラー
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            else
            {
                strRes = webResult.ResponseString;
                if (!string.IsNullOrEmpty(strRes) && 0 != GetResultCGICameraBB(strRes))
                    //処理結果NG
                    retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                else
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
            }

            return retCode;
        }

        ///<summary>指定したBBカメラのネットワーク設定をファクトリモードで登録する。(ポートNo.指定可能)</summary>
        public int RegistNetworkMode(int iPv4Address, int httpPort, 
											int subnetIpAddr, int gatewayIpAddr)
        {
            // All three integers go through the same byte conversion, and the request uses the
            // shared default admin credentials.
            byte[] bcdAddr = AcProtocol.Network.IntIPv4AddrToByteArry(iPv4Address);
            IPAddress ipAddress = new IPAddress(bcdAddr);
            byte[] bcdSubnetAddr = AcProtocol.Network.IntIPv4AddrToByteArry(subnetIpAddr);
            IPAddress subnetIpAddr0 = new IPAddress(bcdSubnetAddr);
            byte[] bcdGatewayAddr = AcProtocol.Network.IntIPv4AddrToByteArry(gatewayIpAddr);
            IPAddress gatewayIpAddr0 = new IPAddress(bcdGatewayAddr);
            //
            return this.RegistNetworkMode(ipAddress, httpPort, subnetIpAddr0, gatewayIpAddr0, SharedInstance.DefaultAdminUserNameCamBB, SharedInstance.DefaultAdminPasswordCamBB);
        }
        #endregion

		#region protected... メソッド
        /// <summary>
        /// カメラ機の機器属性情報を取得します。
        /// </summary>
        /// <param name="iPAddr">取得要求を行う対象機器のIPアドレス。IPv4とIPv6IPAddressクラス。</param>
        /// <param name="httpPort">真理カメラに対するHTTP通信のポートNo.</param>
        /// <param name="userName">認証時に使用する管理者ユーザー名。</param>
        /// <param name="password">認証時に使用する管理者ユーザーのパスワード。</param>
        /// <param name="deviceProperty">カメラ機から取得した属性情報を格納する変数。</param>
        /// <returns>処理結果。値が0未満の場合はシステムエラーコード、0以上は呼び出し元DLLで規定する正常の処理結果。
        /// 詳しくは、<see cref="DeviceCtrl.MakeDllRetCode">DeviceCtrl.MakeDllRetCode</see> を参照してください。</returns>
        public override int DownloadProperty(IPAddress iPAddr, int httpPort, string userName, string password, ref SADeviceProperty deviceProperty)
        {
            int retCode = 0;
            WebResult webResult;
            SADeviceProperty Camera = null;
            // The null check sits outside the try, so ArgumentNullException reaches the caller
            // instead of becoming a return code. The finally block's log line also reads iPAddr.
            if (null == iPAddr)
            {
                throw new ArgumentNullException("iPAddr");
            }//publicでargumentExceptionが適応になる場合はパラメータ内容を記載する。
            string strExecTime = "NG";
            ProtocolHttp http;
            string strData;
            DateTime beforeTime = DateTime.Now;
            try
            {
                Camera = null;
                // Creates an empty camera property object for this ModelNo and Version. A failing
                // code is thrown, and the catch then replaces it, like every failure in this
                // method, with ErrClsHttpRes and ErrCdTargetErr, so the original code appears only
                // in the log.
                retCode = SADeviceProperty.CreateInstance((int)SystemAdmin.eSaDeviceKinds.Camera, this.ModelNo,
                                                        (int)SADeviceProperty.FindVersion.ModelProp, Version, ref Camera);
                if (!SADeviceProperty.IsSuccess(retCode))
                    throw new AdminConsoleException(retCode);

                webResult = null;
                http = new ProtocolHttp(iPAddr, httpPort, userName, password);
                //カメラタイトル取得
                webResult = http.HttpGet("/Get?Func=CameraName&Kind=1", StdProtocolCommon.ResponseTypes.HTTP_BODY);
                if (!http.IsSuccess(webResult.StatusCode))
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsHttpRes, webResult.StatusCode));
                //
                strData = GetPropertyDataByHttpRes(webResult.ResponseString);
                // Only the camera title is read: GetPropertyDataByHttpRes takes the value after
                // 'Data:' and it is stored as CameraTitle. deviceProperty is replaced only after
                // this step, so on any failure the caller's reference is left as it was.
                Camera.SetValue((int)SADeviceProperty.eCamera.CameraTitle, strData);
                //コピー
                deviceProperty = Camera;
                //
                retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsHttpRes, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsHttpRes, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            finally
            {
				// Runs on every exit, so the elapsed seconds and the OK or NG result reach the
				// debug output whether the download worked or not.
				if(DeviceCtrl.IsSuccess(retCode))
                    strExecTime = "OK";
                TimeSpan execTime = DateTime.Now - beforeTime;
                Debug.WriteLine(string.Format("【所要時間】カメラ設定情報取得(CamTitle etc.): {0}秒 IPv4Address:{1} 結果:{2}",
														execTime.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), strExecTime));
            }

            return retCode;
        }
        ///<summary>
        ///指定カメラ機をアップロード前の初期状態にする。
        ///</summary>
        public override int InitialDeviceProperty(byte[] macAddress)
        {
            int retCode = 0;
            AdminConsoleException adminCnslException = null;
            string strCgi;
            object[] parameters;
            WebResult webResult;
            ProtocolHttp http;
            Exception excep = null;

            // The instance IP address must be set beforehand. Without it, the method returns an
            // ErrClsParam code at once, before any timing or logging.
            if (null == m_IPAddress)
                return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsParam, (int)DeviceCtrl.eErrCodes.DevErrCdNoSetIPAddr);

            DateTime beforeTime = DateTime.Now;
            try
            {
                #region 初期化中表示
                Trace.WriteLine(string.Format("【初期化中】BBカメラ初期化(CGI): IP:{0} Model:{1}",
                    ConvertIp.ToString(this.m_IPAddress.GetAddressBytes()), ((SystemAdmin.ModelCamera)ModelNo).ToString()));
                #endregion

                // Uses the instance's IPv4Addr, HTTP port and admin credentials rather than
                // arguments.
                http = new ProtocolHttp(IPv4Addr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);

                //HTTP通信を行う
                webResult = null;
                strCgi = string.Format("/Set?Func=FactoryDef&Kind=1&Data=OK");
                webResult = http.HttpGet(strCgi, StdProtocolCommon.ResponseTypes.HTTP_BODY);
                // FactoryDef is sent once, without the retries ExecCGIs offers, so one NG reply is
                // final. IsSuccessCGICameraBB counts an empty reply as success.
                if (!http.IsSuccess(webResult.StatusCode))
                    /*↓HTTP通信エラー*/
                    retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                else if (!IsSuccessCGICameraBB(webResult.ResponseString))
                    /*↓処理結果NG*/
                    retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiCamInitSet, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                else
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);

                // The abort flag is checked after the request. An abort therefore replaces
                // whatever result was computed, even an error, with an Ok-class ManualTransition
                // code, and the return still runs the finally block.
                if (CamCtrl.m_IsAbort)//初期化途中の処理中断
                {
                    Debug.WriteLine("設定初期化中断(BBカメラのCGI中)");
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                    return retCode;
                }
            }
            catch (AdminConsoleException e)
            {
                adminCnslException = e;
                SharedInstance.AppLog.Write(adminCnslException.ToString());
                retCode = adminCnslException.ErrorCode;
            }
            catch (Exception e)
            {
                excep = e;
                SharedInstance.AppLog.Write(excep.ToString());
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsInitDeviceDetect, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            finally
            {
                // Built in finally so the result, elapsed seconds, IP and model name are logged on
                // every path, including the abort return.
                parameters = new object[]{
					(DeviceCtrl.IsSuccess(retCode))?"OK":"NG",
					(DateTime.Now - beforeTime).TotalSeconds,
					ConvertIp.ToString(this.m_IPAddress.GetAddressBytes()),
					((SystemAdmin.ModelCamera)ModelNo).ToString()
				};
                Debug.WriteLine(string.Format("【所要時間】カメラ初期化(CGI): 結果:{0} {1}秒 IP:{2} Model:{3}", parameters));
            }
            //
            return retCode;
        }

        ///<summary>
        ///指定カメラ機をアップロード前の初期状態にする。
        ///</summary>
        public override int InitialDetectDevice(byte[] macAddress)
        {
            int retCode = 0;
            string strMacId = null;
            ProtocolBootP.DelegateCallbackRealtimeDetectDevice callbackRealtimeDetectDevice = null;
			object[] parameters;
			AdminConsoleException adminCnslException = null;
            DetectedDeviceInfoCamera detectCamera = null;
            Exception excep = null;
            // Same precondition as InitialDeviceProperty: no instance IP address returns an
            // ErrClsParam code at once.
            if (null == m_IPAddress)
                return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsParam, (int)DeviceCtrl.eErrCodes.DevErrCdNoSetIPAddr);

            DateTime beforeTime = DateTime.Now;
            callbackRealtimeDetectDevice = null;
            try
            {
                #region 初期化中表示
                Trace.WriteLine(string.Format("【初期化中】BBカメラ初期化(初期化検出): IP:{0} Model:{1}",
                    ConvertIp.ToString(this.m_IPAddress.GetAddressBytes()), ((SystemAdmin.ModelCamera)ModelNo).ToString()));
                #endregion
                //ブート復帰直後には検出フィルタが無効にされている事があるので、有効になるまで待つ。
                for (int i = 0; i < 120; i++)
                {
                    // A fixed wait of 120 one-second steps, about two minutes, runs before
                    // detection starts. The abort flag is tested every second, so an abort returns
                    // ManualTransition within about a second.
                    if (CamCtrl.m_IsAbort)//初期化途中の処理中断
                    {
                        Debug.WriteLine("設定初期化中断(BBカメラ検出中)0");
                        retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                        return retCode;
                    }
                    Thread.Sleep(1000);
                }
                //リアルタイム検出結果受け取り用Hashテーブルを作成する。
                m_detectedCameraHash = new Dictionary<string, DetectedDeviceInfoCamera>();

                // The fresh table just created and this flag are shared with
                // CallbackRealtimeDetectDevice, which stores entries only while the flag is true.
                // The same table is what InitialIpSetDevice reads later.
                m_bRealtimeDetectingDevice = true;

                // The named mutex makes the IsRealtimeDeviceDetecting check and the start or
                // subscription below one step, so two callers cannot both see detection idle and
                // both start it. It is released on both branches, including before the throw when
                // the start fails.
                m_RealtimeDetectingMutex.WaitOne();

                callbackRealtimeDetectDevice = new ProtocolBootP.DelegateCallbackRealtimeDetectDevice(this.CallbackRealtimeDetectDevice);
                // If no realtime detection is running, starts one with this callback; otherwise it
                // only adds the callback to the running detection.
                if (false == DeviceCtrl.IsRealtimeDeviceDetecting)
                {
                    retCode = DeviceCtrl.StartDetectDevices(
                        SharedInstance.UseNicNo,
                        DeviceCtrl.DetectDeviceType.Camera, callbackRealtimeDetectDevice);
                    if (!DeviceCtrl.IsSuccess(retCode))
                    {
                        string strTest = ConvertIp.ToString(this.m_IPAddress.GetAddressBytes());
                        string strMacId1 = ConvertMAC.ToString(this.m_MACAddress);
                        Debug.WriteLine(string.Format("BBカメラの設定初期化完了待ちを行うためのリアルタイム機器検出の開始に失敗 MAC:{0} IP:{1}",
                            strMacId1, strTest));
                        m_RealtimeDetectingMutex.ReleaseMutex();
                        throw new AdminConsoleException(retCode);
                    }
                }
                else
                {
                    DeviceCtrl.AddCallbackRealtimeDetectDevice(callbackRealtimeDetectDevice);
                }

                m_RealtimeDetectingMutex.ReleaseMutex();

                //MACアドレス文字列値を生成する。
                strMacId = ConvertMAC.ToString(macAddress);
                //初期化が完了したら「工場出荷完了」を検出してくる。
                //工場出荷完了を探し続けるのはTimeout処理か

                if (CamCtrl.m_IsAbort)//初期化途中の処理中断
                {
                    Debug.WriteLine("設定初期化中断(BBカメラ検出中)1");
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                    return retCode;
                }
                //
                System.DateTime dtFromDate = DateTime.Now;
                // Polls the shared table for up to 180 seconds from here, testing abort first in
                // each round and locking with Monitor.Enter on the same object the callback locks.
                // With no entry for the MAC, it unlocks and sleeps 1 s. With a Condition below
                // 0x8000, it unlocks, sleeps 10 s and continues, which still evaluates the timeout
                // test. With Condition NoValue, it sleeps 60 s and then takes the entry. With any
                // other Condition, it takes the entry and stops.
                do
                {
                    if (CamCtrl.m_IsAbort)//初期化途中の処理中断
                    {
                        Debug.WriteLine("設定初期化中断4");
                        retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                        return retCode;
                    }

                    //リアルタイム検出結果受け取り用Hashテーブルの内容が更新（リアルタイム機器検出受信コールバックからの更新）される可能性がかるので、
                    //ロック オブジェクト(リアルタイム受信検出の受け取り部分と同じコードを使ってオブジェクト指定)して、処理を中断させる。
                    Monitor.Enter(m_detectedCameraHash);
                    // The key is the MAC string made from the macAddress argument by
                    // ConvertMAC.ToString, the same conversion the callback applies to the
                    // reported MacAddr.
                    if (m_detectedCameraHash.ContainsKey(strMacId))
                    {
                        //
                        Debug.WriteLine(string.Format("工場出荷初期化後の起動待ち: Model:{0} 機器状態:0x{1}", m_detectedCameraHash[strMacId].ModelName, m_detectedCameraHash[strMacId].Condition.GetHashCode()));
                        // NoValue is tested before the range check. The method sleeps 60 s while
                        // still holding the lock, then falls through and accepts the entry like a
                        // finished one.
                        if ((DetectedDeviceInfoCamera.eCondition.NoValue == m_detectedCameraHash[strMacId].Condition))
                        {
                            Thread.Sleep(60000);  //60sec待機。工場出荷初期化後の、
                        }
                        else if ((ushort)m_detectedCameraHash[strMacId].Condition < 0x8000)
                        {
                            // For example, a Condition of 0x0010 is below 0x8000, so the lock is
                            // released and the loop polls again after 10 s, while 0x8001 would be
                            // accepted.
                            Monitor.Exit(m_detectedCameraHash);
                            Thread.Sleep(10000);  //10sec待機。工場出荷初期化の完了が報告されるまで。

                            continue;
                        }
                        Debug.WriteLine(string.Format("工場出荷初期化後の起動検出: Model:{0} 機器状態:0x{1}", m_detectedCameraHash[strMacId].ModelName, m_detectedCameraHash[strMacId].Condition.GetHashCode()));
                        // The accepted entry is kept so the step after the loop can tell detection
                        // from timeout.
                        detectCamera = m_detectedCameraHash[strMacId];
                        Monitor.Exit(m_detectedCameraHash);
                        break;
                    }
                    //ロック中を解除して処理を中断させる。
                    Monitor.Exit(m_detectedCameraHash);
                    //
                    //リアルタイム機器検出コールバックで見つからない場合は1000msのスリープを挟んで検索する。
                    Thread.Sleep(1000);
                    //Timeoutかどうか
                } while ((DateTime.Now - dtFromDate).TotalMilliseconds <= 180 * 1000);

                // Stops the callback from storing more entries and unsubscribes it if detection is
                // still running. Entries already in the table stay there for InitialIpSetDevice.
                m_bRealtimeDetectingDevice = false;
                if (DeviceCtrl.IsRealtimeDeviceDetecting && null != callbackRealtimeDetectDevice)
                {
                    DeviceCtrl.RemoveCallbackRealtimeDetectDevice(callbackRealtimeDetectDevice);
                    callbackRealtimeDetectDevice = null;
                }

                // If no entry was accepted in the window, the catch turns this into
                // ErrClsInitDeviceDetect with ErrCdTimeup. In the worst case this point is reached
                // after about 120 s of fixed wait plus 180 s of polling, plus one last 10 s or 60
                // s sleep that began before the deadline.
                if (null == detectCamera)
                {
                    byte[] tmpByte = this.m_IPAddress.GetAddressBytes();
                    byte[] tmpByte2 = this.m_MACAddress;
                    Debug.WriteLine(string.Format(
                        "BBカメラの設定初期化完了待ち(Timeout) MAC:{0} IP:{1}",
                        ConvertMAC.ToString(tmpByte2), ConvertIp.ToString(tmpByte)));
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsInitDeviceDetect, (int)DeviceCtrl.eErrCodes.ErrCdTimeup));
                }
                else
                {
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
                    //工場初期化が終わるまでに掛かった時間
                    TimeSpan execTime = DateTime.Now - beforeTime;
                    byte[] tmpByte = this.m_IPAddress.GetAddressBytes();
                    byte[] tmpByte2 = this.m_MACAddress;
                    Debug.WriteLine(string.Format(
                        "【所要時間】BBカメラの設定初期化 工場出荷完了 {0}秒 MAC:{1} IP:{2}", execTime.TotalSeconds,
                        ConvertMAC.ToString(tmpByte2), ConvertIp.ToString(tmpByte).ToString()));
                    // Even after a successful detection, an abort still turns the result into
                    // ManualTransition.
                    if (CamCtrl.m_IsAbort)//初期化途中の処理中断
                    {
                        Debug.WriteLine("設定初期化中断(BBカメラ検出中)4");
                        retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                        return retCode;
                    }
                }
            }
            catch (AdminConsoleException e)
            {
                adminCnslException = e;
                SharedInstance.AppLog.Write(adminCnslException.ToString());
                retCode = adminCnslException.ErrorCode;
            }
            catch (Exception e)
            {
                excep = e;
                SharedInstance.AppLog.Write(excep.ToString());
                // Other exceptions map to ErrClsInitDeviceDetect with ErrCdTargetErr, the same
                // class used for the timeout.
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsInitDeviceDetect, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            finally
            {

				// Same finally-block timing log as InitialDeviceProperty, labelled for the
				// detection step.
				parameters = new object[]{
					(DeviceCtrl.IsSuccess(retCode))?"OK":"NG",
					(DateTime.Now - beforeTime).TotalSeconds,
					ConvertIp.ToString(this.m_IPAddress.GetAddressBytes()),
					((SystemAdmin.ModelCamera)ModelNo).ToString()
				};
                Debug.WriteLine(string.Format("【所要時間】カメラ初期化(初期化検出): 結果:{0} {1}秒 IP:{2} Model:{3}", parameters));
            }
            return retCode;
        }
        /// <summary>
        /// 指定BBカメラにIPアドレスを設定する
        /// </summary>
        public override int InitialIpSetDevice(byte[] macAddress)
        {
            int retCode = 0;
            DetectedDeviceInfoCamera detectedCamerainfo = null;
            byte[] baMacId;
            string strMacId;
			string strAdminPassword;
			string strAdminUserName;
			int nHttpPort;
            //
            if (null == m_IPAddress)
                return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsParam, (int)DeviceCtrl.eErrCodes.DevErrCdNoSetIPAddr);

			object[] parameters;
			AdminConsoleException adminCnslException = null;
            Exception excep = null;
            //
            DateTime beforeTime = DateTime.Now;
            try
            {
                #region 初期化中表示
                Trace.WriteLine(string.Format("【初期化中】BBカメラ初期化(IPアドレス変更): IP:{0} Model:{1}",
                    ConvertIp.ToString(this.m_IPAddress.GetAddressBytes()), ((SystemAdmin.ModelCamera)ModelNo).ToString()));
                #endregion
                //対体IP設定処理
                baMacId = new byte[macAddress.Length];
                baMacId = macAddress;
                // This string must match the key InitialDetectDevice and the callback used in
                // m_detectedCameraHash.
                strMacId = ConvertMAC.ToString(baMacId);
                //
                detectedCamerainfo = null;
                // Reads the entry for this MAC under the lock the callback uses. If detection
                // never stored this MAC, the indexer throws KeyNotFoundException; if the table was
                // never created, lock throws ArgumentNullException. Both end in the general catch
                // as ErrClsInitDeviceDetect with ErrCdTargetErr.
                lock (m_detectedCameraHash)
                {
                    detectedCamerainfo = m_detectedCameraHash[strMacId];
                }

                // Edits the stored detection record in place, setting the target address to the
                // instance IPv4Addr with DHCP off, then passes it to UploadIPAddress2 on the
                // configured NIC. A failing code from that call is returned as it is.
                detectedCamerainfo.IpAddr = IPv4Addr;
                detectedCamerainfo.EnableDhcp = false;
                retCode = UploadIPAddress2(SharedInstance.UseNicNo, 0, detectedCamerainfo);

                if (!DeviceCtrl.IsSuccess(retCode))
                    return retCode;

                // Abort is checked only after the address upload has been sent.
                if (CamCtrl.m_IsAbort)//初期化途中の処理中断
                {
                    Debug.WriteLine("設定初期化中断(BBカメラIP設定)1");
                    retCode = DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                    return retCode;
                }


                // Admin credentials are registered only when the instance name or password differs
                // from the shared defaults. When both equal the defaults, this step is skipped and
                // the upload result is returned.
                if (SharedInstance.DefaultAdminUserNameCamBB != m_strAdminUserName ||
                   SharedInstance.DefaultAdminPasswordCamBB != m_strAdminPassword)
                {
                    #region カメラ単体設定時の管理者情報の初期設定
					#region 現在設定を取得しておく
					strAdminPassword = m_strAdminPassword;
					strAdminUserName = m_strAdminUserName;
					nHttpPort = m_nHttpPortNo;
					#endregion ○現在設定を取得しておく
					// Registers at the new IPv4Addr on the instance port, sending the instance
					// name and password both as credentials and as the new values. A failing code
					// is thrown, so the catch logs it and returns it unchanged.
					retCode = RegistAdminUserPass(this.IPv4Addr,nHttpPort,strAdminUserName, strAdminPassword);
                    if (false == DeviceCtrl.IsSuccess(retCode))
                    {
                        throw new AdminConsoleException(retCode);
                    }
                    #endregion
                }
            }
            catch (AdminConsoleException e)
            {
                adminCnslException = e;
                SharedInstance.AppLog.Write(adminCnslException.ToString());
                retCode = adminCnslException.ErrorCode;
            }
            catch (Exception e)
            {
                excep = e;
                SharedInstance.AppLog.Write(excep.ToString());
                retCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsInitDeviceDetect, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
            }
            finally
            {
                parameters = new object[]{
					(DeviceCtrl.IsSuccess(retCode))?"OK":"NG",
					(DateTime.Now - beforeTime).TotalSeconds,
					ConvertIp.ToString(this.m_IPAddress.GetAddressBytes()),
					((SystemAdmin.ModelCamera)ModelNo).ToString()
				};
                Debug.WriteLine(string.Format("【所要時間】カメラ初期化(IPアドレス変更): 結果:{0} {1}秒 IP:{2} Model:{3}", parameters));
            }
            return retCode;
        }
        #region CgiUpload処理ステップのメソッド
        protected override void CreateUploadCgiSequence()
        {
            // The base sequence is built first, then m_CgiCamGroupKindTable is replaced with five
            // groups in this order: title, date and time, JPEG, alarm, and line speed.
            base.CreateUploadCgiSequence();
            //CGIシーケンスをグループ毎に分けて
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();
            CgiCamInfo[] cgiCamInfos;
            //設定項目の存在しないカメラ機の場合は1個ずつ増やす。
            //カメラタイトル
            cgiCamInfos = new CgiCamInfo[1];
            cgiCamInfos[0] = new CgiCamInfo(eCGIKinds.CamCgiTitle, false, DeviceCtrl.eErrClasses.ErrClsCgiTitle, new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextCameraTitle));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.Title, cgiCamInfos));
            //日時、日時表示形式、NTPサーバー、NTPサーバー同期
            cgiCamInfos = new CgiCamInfo[2];
            // Within the date and time group, the NTP entry comes before the date entry.
            cgiCamInfos[0] = new CgiCamInfo(eCGIKinds.CamCgiNTP, false, DeviceCtrl.eErrClasses.ErrClsCgiNTP, new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextDateNTP));
            cgiCamInfos[1] = new CgiCamInfo(eCGIKinds.CamCgiDate, false, DeviceCtrl.eErrClasses.ErrClsCgiDate, new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextDateTime));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.DateTime, cgiCamInfos));
            //JPEG映像設定
            cgiCamInfos = new CgiCamInfo[1];
            cgiCamInfos[0] = new CgiCamInfo(eCGIKinds.CamCgiJpeg, false, DeviceCtrl.eErrClasses.ErrClsCgiJpeg, new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextJpeg));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.Jpeg, cgiCamInfos));
            //動体自動検知設定
            cgiCamInfos = new CgiCamInfo[1];
            // The alarm and line-speed entries pass true as the second CgiCamInfo argument; the
            // title, NTP, date and JPEG entries pass false.
            cgiCamInfos[0] = new CgiCamInfo(eCGIKinds.CamCgiVmdAlarm, true, DeviceCtrl.eErrClasses.ErrClsCgiVmdAlarm, new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextVmdAlarm));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.Alarm, cgiCamInfos));
            //回線速度
            cgiCamInfos = new CgiCamInfo[1];
            cgiCamInfos[0] = new CgiCamInfo(eCGIKinds.CamCgiLineSpeed, true, DeviceCtrl.eErrClasses.ErrClsCgiLineSpeed, new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextLineSpeed));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.LineSpeed, cgiCamInfos));
        }
        /// <summary>カメラ機の機器属性情報を取得します。</summary>
        /// <param name="httpResponseText">ProtocolHttpを使って取得したCGI結果文字列</param>
        protected string GetPropertyDataByHttpRes(string httpResponseText)
        {
            // Passes 'Data:' and true to GetKeywordString to pull the value from a /Get reply;
            // DownloadProperty uses this for the camera title.
            string strKeyword = ("Data:");
            return GetKeywordString(strKeyword, httpResponseText, true);
        }

        /// <summary>CGIテキストの一覧を順番にカメラ機へ送信します。</summary>
        /// <param name="httpMethod">HTTPメソッド。</param>
        /// <param name="http">カメラ機との通信用として生成したProtocolHttpクラスのインスタンス。</param>
        /// <param name="cgiTexts">送信するCGIテキストの一覧。</param>
        protected override int ExecCGIs(DeviceCtrl.HttpMethods httpMethod, ProtocolHttp http, List<CGIText> cgiTexts)
        {
            string responseText = null;
            int cgiCount = cgiTexts.Count;
            // Sends each CGIText in list order and stops at the first failure, so texts after a
            // failed one are not sent. A returned ErrClsCgiExec code carries either the HTTP
            // status or ErrCdTargetErr for an NG result.
            for (int i = 0; i < cgiCount; i++)
            {
                CGIText cgiText = cgiTexts[i];
                if (cgiText.CGIhttpMethod == (int)DeviceCtrl.HttpMethods.GET)
                {
                    // GET texts go out as a slash, CGIName, a question mark and CGIParm; for
                    // example, CGIName "Set" becomes a request to /Set? followed by the parameter
                    // text.
                    string strCgi = string.Format("/{0}?{1}", cgiText.CGIName, cgiText.CGIParm);
                    WebResult webResult = http.HttpGet(strCgi, StdProtocolCommon.ResponseTypes.HTTP_BODY);
                    if (!http.IsSuccess(webResult.StatusCode))
                    {
                        //HTTP通信エラー
                        WriteCgiErrorLog(http, cgiText, webResult.StatusCode, webResult.ResponseString);
                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, webResult.StatusCode);
                    }
                    responseText = webResult.ResponseString;
                    // IsSuccessCGICameraBB counts an empty reply as success, so an accepted status
                    // with an empty reply moves on to the next text.
                    if (IsSuccessCGICameraBB(responseText))
                        continue;
                    //処理結果NG
                    if (0 == cgiText.CGIRetryCnt || 0 == cgiText.CGIRetryInterval)
                    {
                        // When either the retry count or the interval is 0, the first NG reply
                        // ends the whole run.
                        WriteCgiErrorLog(http, cgiText, null, responseText);
                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                    }
                    bool retrySucceeded = false;
                    // Resends up to CGIRetryCnt times and sleeps CGIRetryInterval milliseconds
                    // after each NG reply; an HTTP failure during a retry returns at once. For
                    // example, a count of 2 with an interval of 500 gives at most three sends in
                    // total and up to 1000 ms of sleep.
                    for (int retry = 0; retry < cgiText.CGIRetryCnt; retry++)
                    {
                        webResult = http.HttpGet(strCgi, StdProtocolCommon.ResponseTypes.HTTP_BODY);
                        if (!http.IsSuccess(webResult.StatusCode))
                        {
                            WriteCgiErrorLog(http, cgiText, webResult.StatusCode, webResult.ResponseString);
                            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, webResult.StatusCode);
                        }
                        responseText = webResult.ResponseString;
                        if (IsSuccessCGICameraBB(responseText))
                        {
                            retrySucceeded = true;
                            break;
                        }
                        Thread.Sleep(cgiText.CGIRetryInterval);
                    }
                    if (!retrySucceeded)
                    {
                        WriteCgiErrorLog(http, cgiText, null, responseText);
                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                    }
                }
                else
                {
                    // POST texts pass CGIName, an empty string and CGIParm to HttpPost. Its return
                    // value, not httpStatus, decides whether the HTTP exchange succeeded.
                    int httpStatus = -1;
                    responseText = string.Empty;
                    int result = http.HttpPost(cgiText.CGIName, string.Empty, cgiText.CGIParm, ref httpStatus, ref responseText);
                    if (!http.IsSuccess(result))
                    {
                        //HTTP通信エラー
                        WriteCgiErrorLog(http, cgiText, httpStatus, responseText);
                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, result);
                    }
                    // Unlike the GET branch, this tests for an empty reply explicitly: an empty
                    // reply or 'Return:0' passes, and only a non-zero code starts retries.
                    if (!string.IsNullOrEmpty(responseText) && 0 != GetResultCGICameraBB(responseText))
                    {
                        //処理結果NG
                        if (0 == cgiText.CGIRetryCnt || 0 == cgiText.CGIRetryInterval)
                        {
                            WriteCgiErrorLog(http, cgiText, null, responseText);
                            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                        }
                        bool retrySucceeded = false;
                        // The loop bound is <=, so after the first NG reply a POST is resent up to
                        // CGIRetryCnt + 1 times, with a CGIRetryInterval sleep after each NG
                        // reply.
                        for (int retry = 0; retry <= cgiText.CGIRetryCnt; retry++)
                        {
                            result = http.HttpPost(cgiText.CGIName, string.Empty, cgiText.CGIParm, ref httpStatus, ref responseText);
                            if (!http.IsSuccess(result))
                            {
                                WriteCgiErrorLog(http, cgiText, httpStatus, responseText);
                                return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, result);
                            }
                            if (IsSuccessCGICameraBB(responseText))
                            {
                                retrySucceeded = true;
                                break;
                            }
                            Thread.Sleep(cgiText.CGIRetryInterval);
                        }
                        if (!retrySucceeded)
                        {
                            WriteCgiErrorLog(http, cgiText, null, responseText);
                            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiExec, (int)DeviceCtrl.eErrCodes.ErrCdTargetErr);
                        }
                    }
                }
            }
            return DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)RetCode.Ok);
        }

        /// <summary>CGIの送信エラーをアプリケーションログに書き込みます。</summary>
        /// <param name="httpState">HTTPステータス。nullの場合は通信正常(200 OK)で処理結果NGを表す。</param>
        private void WriteCgiErrorLog(ProtocolHttp http, CGIText cgiText, int? httpState, string responseText)
        {
            // A null httpState means the exchange succeeded but the 'Return:' code was NG, so the
            // fixed text "200 OK" is logged instead of a number. Both forms include the URI, CGI
            // name, parameters, reply and http.LastOsError.
            if (httpState.HasValue)
                SharedInstance.AppLog.Write(string.Format(null,
                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                    http.UriText, cgiText.CGIName, cgiText.CGIParm, httpState.Value, responseText, http.LastOsError));
            else
                SharedInstance.AppLog.Write(string.Format(null,
                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:200 OK httpRes:{3:s} .NetErrText{4:s}",
                    http.UriText, cgiText.CGIName, cgiText.CGIParm, responseText, http.LastOsError));
        }

        /// <summary>カメラ機の再起動完了を待ちます。</summary>
        protected override int WaitForReboot()
        {
            // Adds a fixed wait of 60 one-second steps, about a minute, with an abort check each
            // second, before the base class's own wait runs. An abort returns ManualTransition
            // without calling the base.
            for (int i = 0; i < 60; i++)
            {
                if (CamCtrl.m_IsAbort)//再起動待ちの処理中断
                {
                    Debug.WriteLine("再起動待ち中断(BBカメラ)");
                    return DeviceCtrl.MakeDllRetCode((int)RetCode.Ok, (int)DeviceCtrl.eErrCodes.ManualTransition);
                }
                Thread.Sleep(1000);
            }
            return base.WaitForReboot();
        }

		#region CGI作成メソッド
		protected override int CreateCgiTextLineSpeed(
				SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			const bool ON = true;

			string strParm = string.Empty;
			PropCamera Camera = (PropCamera)deviceProperty;
			List<string> lstStr = new List<string>();

			//本カメラ機のネットワークに関した設定値は、旧CNでは回線速度という一項目だけであったが、
			//IP変更して設定せず、CN側からの通信遮断を避けるためや、比較表示する新たな値が出てきたことから、
			//本カメラ機では回線速度を3項目（IP変更設定項目の内容を含む）に拡張した。
			//IP変更設定項目経由の設定処理を行った際には、回線速度をカメラ機が見ている機器内部値どおりの値で
			//再設定する必要がある。
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.ConnectType]
					&& ON == Camera.IsSupportProperty(Camera.ModelNo, (int)PropCamera.eCamera.ConnectType)
				|| ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.NetworkBandwidth]
					&& ON == Camera.IsSupportProperty(Camera.ModelNo, (int)PropCamera.eCamera.NetworkBandwidth))
			{
				// Runs only when ConnectType or NetworkBandwidth is both marked for upload and
				// supported by the model; each && pair binds tighter than the ||. The camera's
				// current network settings are read first. A rejected status is thrown with the
				// raw HTTP status as its code, and this method does not catch it.
				WebResult bbCameraHttpRes = null;
				bbCameraHttpRes = eq.HttpGet("/Get?Func=Network&Kind=1",
												StdProtocolCommon.ResponseTypes.HTTP_BODY);
				if(!eq.IsSuccess(bbCameraHttpRes.StatusCode))
					throw new AdminConsoleException(bbCameraHttpRes.StatusCode);
				string strResTemp = bbCameraHttpRes.ResponseString;
				//DHCPは扱わない

				//回線速度値の-
				//BBHGW_CGI ドキュメント2-29-h ●CGIコマンド{Get}CGI 2 情報取得//Func=Network&Kind=1 参照
				string strModeTemp = GetKeywordString("Mode:", strResTemp, true);
				//後でファクトリモード書込用に格納する。
				string strIpAddrTemp = string.Empty;//カメラの現在IP
				string strMaskAddrTemp = string.Empty;
				// The gateway is always this fixed address, as in RegistNetworkMode, whatever the
				// camera reports.
				string strGatewayAddrTemp = "192.168.0.1";
				// In Mode "2", the camera's reported IP and Netmask are reused. Any other mode is
				// rewritten to "2", with the IP taken from the property's IpAddr (left empty when
				// that value is null) and the fixed mask below.
				if(strModeTemp == "2")//固定IPで表示するには、MODE == 2 を使用
				{
					strIpAddrTemp = GetKeywordString("IP:", bbCameraHttpRes.ResponseString);
					strMaskAddrTemp = GetKeywordString("Netmask:", bbCameraHttpRes.ResponseString);
				}
				else
				{
					strModeTemp = "2";
					InfoIpAddr ipAddrInf = (InfoIpAddr)deviceProperty.GetValue((int)Property.eProperty.IpAddr);
					if(null != ipAddrInf)
						strIpAddrTemp = ConvertIp.ToString(ipAddrInf.IpAddr);
					strMaskAddrTemp = "255.255.255.0";//カメラメディアコンバーターから通信するためのIPアドレス。固定。
				}
				// This one entry already holds four parameters joined with '&'. After the inserts
				// below, the order is Func, Kind, Mode, IP, Netmask and Gateway, then Bandwidth
				// and ConnectType when they apply.
				lstStr.Add(string.Format("Mode={0}&IP={1}&Netmask={2}&Gateway={3}",
					strModeTemp, strIpAddrTemp, strMaskAddrTemp, strGatewayAddrTemp));

				//情報更新（ネットワーク）
				//BBHGW_CGI ドキュメント1-58-g ●CGIコマンド{Set}CGI 2 設定//Func=Network&Kind=1 参照
				if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.NetworkBandwidth]
						&& ON == Camera.IsSupportProperty(Camera.ModelNo, (int)PropCamera.eCamera.NetworkBandwidth))
					lstStr.Add(string.Format("Bandwidth={0}",
							ConvertDevicePropertyToDeviceValue(
										(int)DeviceValueConverterTableID.NetworkBandwidth,
										(int)(int)Camera.GetValue((int)PropCamera.eCamera.NetworkBandwidth))));
				// ConnectType is converted through the ClientAccessMode table, and Bandwidth above
				// through the NetworkBandwidth table.
				if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.ConnectType]
						&& ON == Camera.IsSupportProperty(Camera.ModelNo, (int)PropCamera.eCamera.ConnectType))
					lstStr.Add(string.Format("ConnectType={0}",
							ConvertDevicePropertyToDeviceValue(
									(int)DeviceValueConverterTableID.ClientAccessMode,
									(int)(int)Camera.GetValue((int)PropCamera.eCamera.ConnectType))));


				// Func and Kind are inserted at the front after the optional items are added, so
				// they always lead the parameters.
				lstStr.Insert(0, "Func=Network");
				lstStr.Insert(1, "Kind=1");
				CGIText cgiText = new CGIText();
				cgiText.CGIName = "Set";
				cgiText.CGIParm = this.CombainCGIParms(lstStr);
				cgiText.CGIhttpMethod = (int)DeviceCtrl.HttpMethods.GET;
				strCGITexts.Add(cgiText);
			}
			// Always returns 0; failures surface as exceptions from the /Get request, not as a
			// code.
			return 0;
		}

		protected override int CreateCgiTextCameraTitle(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			const bool ON = true;
			string strParm = string.Empty;
			PropCamera Camera = (PropCamera)deviceProperty;
			List<string> lstStr = new List<string>();
			//カメラタイトルは指定された文字列をURLエンコードして設定する。
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.CameraTitle])
			{
				// Only the upload flag is checked here, not IsSupportProperty. The parameter order
				// is Func, Data, Kind, and the title is URL-encoded with code page 932.
				lstStr.Add(string.Format("Func=CameraName"));
				lstStr.Add(string.Format("Data={0}",
					//URLエンコードはCP/932のShift-JIS
					HttpUtility.UrlEncode((string)Camera.GetValue((int)PropCamera.eCamera.CameraTitle), Encoding.GetEncoding(932))));
				lstStr.Add(string.Format("Kind=1"));
				CGIText cgiText = new CGIText();
				cgiText.CGIName = "Set";
				cgiText.CGIParm = this.CombainCGIParms(lstStr);
				cgiText.CGIhttpMethod = (int)DeviceCtrl.HttpMethods.GET;
				strCGITexts.Add(cgiText);
			}
			return 0;
		}

		protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera Camera = (PropCamera)deviceProperty;
			List<string> lstStr = new List<string>();
			// Adds no CGI text, so the JPEG group produces no request.
			return 0;
		}

		protected override int CreateCgiTextVmdAlarm(
										SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			const bool ON = true;
			List<string> lstStr = new List<string>();
			PropCamera Camera = (PropCamera)deviceProperty;

			//
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.AutomaticVmdNotice]
					&& ON == Camera.IsSupportProperty(Camera.ModelNo,
													(int)PropCamera.eCamera.AutomaticVmdNotice)
					&& 0 < Camera.GetMaximumPropertyItemCount(
											(int)PropCamera.eCamera.AutomaticVmdNotice))
			{
				// Requires the AutomaticVmdNotice flag, model support and a maximum item count
				// above 0. TaskEnable is the Switch-table value for 1 when notices are on and for
				// 0 when they are off.
				lstStr.Clear();
				CGIText cgiText;
				bool DoHttpNotice = (bool)Camera.GetValue(
													(int)PropCamera.eCamera.AutomaticVmdNotice);
				//BBHGW_CGI ドキュメント2-65-c ●CGIコマンド{Set}CGI 1 告知//Func=ImageTransfer 参照
				lstStr.Add(string.Format("TaskEnable={0}", ConvertDevicePropertyToDeviceValue(
															(int)DeviceValueConverterTableID.Switch,
															(DoHttpNotice) ? 1 : 0)));
				{ 
					//BBHGW_CGI ドキュメント2-65-d ●CGIコマンド{Set}CGI 1 告知パラメータ仕様//Func=ImageTransfer 参照
					//カメラチームの基本機能上、必ず指定してもらいたいパラメータなので、ユーザー動作仕様から切り離して
					//常に指定している。
					lstStr.Add("TCondition=4");
					// These fixed parameters are sent on every call whatever the property values
					// are; only TaskEnable, MMode and MHttpUrl vary.
					lstStr.Add("Week=127");
					lstStr.Add("TimeMode=1");
					//
					lstStr.Add("PResolution=2");
					lstStr.Add("PQuality=12");
					//----
					lstStr.Add("PreEnable=0");
					lstStr.Add("PreNum=0");
					//
					lstStr.Add("PostEnable=1");
					lstStr.Add("PostIntervalPer=60000");
					lstStr.Add("PostIntervalNum=30");
					lstStr.Add("PostNum=2");
					//
					lstStr.Add("TMode=16");
					//
					//座標指定のEnable1～Enable8 bit7～bit0のみ。OFFはしない。固定値。
					//カメラ中心部を8領域に分けたBitチェックで、Bitの立っている場所が代表点。
					//BBHGW_CGI ドキュメント2-65-d ●CGIコマンド{Set}CGI 1 告知パラメータ仕様//Func=ImageTransfer 参照
					lstStr.Add("Position=255");
					//
					if (ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.MachineMode]
							&& ON == Camera.IsSupportProperty(Camera.ModelNo,
														(int)PropCamera.eCamera.MachineMode))
						lstStr.Add(string.Format("MMode={0}",
									ConvertDevicePropertyToDeviceValue(
													(int)DeviceValueConverterTableID.NoticeType,
													(int)Camera.GetValue(
														(int)PropCamera.eCamera.MachineMode))));
					//
					if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.HttpFolder]
							&& ON == Camera.IsSupportProperty(Camera.ModelNo,
													(int)PropCamera.eCamera.HttpFolder))
						lstStr.Add(string.Format("MHttpUrl=http://{0}/{1}",
										(string)Camera.GetValue((int)PropCamera.eCamera.HttpAddress),
										HttpUtility.UrlEncode((string)Camera.GetValue(
													(int)PropCamera.eCamera.HttpFolder), Encoding.UTF8)));
				}
				//
				lstStr.Insert(0, "Func=ImageTransfer");
				// Func and Kind=1 are inserted at the front after all parameters are collected, so
				// they lead the query.
				lstStr.Insert(1, string.Format("Kind={0}", 1));

				// MHttpUrl above joins HttpAddress unencoded with the HttpFolder value URL-encoded
				// as UTF-8, unlike the title's code page 932. It and MMode, which goes through the
				// NoticeType table, are added only when their own flag and support checks pass.
				cgiText = new CGIText();
				cgiText.CGIName = "Set";
				//
				cgiText.CGIParm = this.CombainCGIParms(lstStr);
				//
				cgiText.CGIhttpMethod = (int)DeviceCtrl.HttpMethods.GET;
				strCGITexts.Add(cgiText);
			}
			return 0;
		}

		protected override int CreateCgiTextDateNTP(
										SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			const bool ON = true;
			PropCamera Camera = (PropCamera)deviceProperty;
			List<string> lstStr = new List<string>();
			// Each of NtpServer, TimeZone and NtpEnable is added only when marked and supported.
			// NtpServer is sent as the raw string; the other two go through the DateTimeZone and
			// NtpServerUpdateEnable tables.
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.NtpServerAddress]
				&& ON == Camera.IsSupportProperty(Camera.ModelNo,
												(int)PropCamera.eCamera.NtpServerAddress))
				lstStr.Add(string.Format("NtpServer={0}",
									(string)Camera.GetValue((int)PropCamera.eCamera.NtpServerAddress)));
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.TimeZone]
					&& ON == Camera.IsSupportProperty(Camera.ModelNo,
														(int)PropCamera.eCamera.TimeZone))
				lstStr.Add(string.Format("TimeZone={0}",
									ConvertDevicePropertyToDeviceValue(
													(int)DeviceValueConverterTableID.DateTimeZone,
													(int)Camera.GetValue(
														(int)PropCamera.eCamera.TimeZone))));
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.NtpServerSync]
					&& ON == Camera.IsSupportProperty(Camera.ModelNo,
												(int)PropCamera.eCamera.NtpServerSync))
				lstStr.Add(string.Format("NtpEnable={0}",
									ConvertDevicePropertyToDeviceValue(
												(int)DeviceValueConverterTableID.NtpServerUpdateEnable,
													(int)Camera.GetValue(
														(int)PropCamera.eCamera.NtpServerSync))));
			//
			if(0 < lstStr.Count)
			{
				// Reached only when at least one item was added; otherwise this method adds no CGI
				// text.
				lstStr.Insert(0, "Func=Ntp");
				lstStr.Insert(1, "Kind=1");//1 = Ntp設定 Set
				CGIText cgiText = new CGIText();
				cgiText.CGIName = "Set";
				cgiText.CGIParm = this.CombainCGIParms(lstStr);
				cgiText.CGIhttpMethod = (int)DeviceCtrl.HttpMethods.GET;
				// A retry count of 0 makes ExecCGIs fail on the first NG reply, so the one-minute
				// interval set next has no effect there.
				cgiText.CGIRetryCnt = 0;
				cgiText.CGIRetryInterval = 1 * 60000;
				strCGITexts.Add(cgiText);
			}
			return 0;
		}

		protected override int CreateCgiTextDateTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			const bool ON = true;
			string strParm = string.Empty;
			PropCamera Camera = (PropCamera)deviceProperty;
			List<string> lstStr = new List<string>();
			//日時表示
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.DateTimeDisplay]
					&& ON == Camera.IsSupportProperty((int)PropCamera.eCamera.DateTimeDisplay))
			{
				// Uses the one-argument IsSupportProperty overload, unlike the other builders. The
				// display format is sent as its own Func=TimeStamp text, converted through the
				// DateTimeDisplay table, and both texts in this method carry
				// CgiTypeDateUpdownRequest.
				lstStr.Clear();
				lstStr.Add(string.Format("Func=TimeStamp"));
				lstStr.Add(string.Format("Kind=1"));//1 = 設定
				lstStr.Add(string.Format("Data={0}",
								ConvertDevicePropertyToDeviceValue(
										(int)DeviceValueConverterTableID.DateTimeDisplay,
										(int)Camera.GetValue(
											(int)PropCamera.eCamera.DateTimeDisplay))));
				CGIText cgiText = new CGIText();
				cgiText.CGIType = (int)DeviceCtrl.CgiType.CgiTypeDateUpdownRequest;
				cgiText.CGIName = "Set";
				cgiText.CGIParm = this.CombainCGIParms(lstStr);
				cgiText.CGIhttpMethod = (int)DeviceCtrl.HttpMethods.GET;
				strCGITexts.Add(cgiText);
			}
			//日時
			if(ON == Camera.UploadTargetFlag[(int)PropCamera.eCamera.DateTime]
					&& ON == Camera.IsSupportProperty((int)PropCamera.eCamera.DateTime))
			{
				// SetTimeWait receives the value by reference, and the result is written back to
				// the property before formatting, so the stored DateTime matches what is sent.
				DateTime dtValue = (DateTime)deviceProperty.GetValue((int)PropCamera.eCamera.DateTime);
				DeviceCtrl.SetTimeWait(ref dtValue);
				deviceProperty.SetValue((int)PropCamera.eCamera.DateTime, dtValue);
				//
				lstStr.Clear();
				lstStr.Add(string.Format("Func=Date"));
				lstStr.Add(string.Format("Kind=1"));//1 = 設定
				// The yyyyMMddHHmm format gives 12 digits: four for the year, then two each for
				// month, day, hour and minute, with no seconds.
				lstStr.Add(string.Format("Data={0}",
							dtValue.ToString("yyyyMMddHHmm")));//グレゴリオ暦順で設定値は表示させる。
				CGIText cgiText = new CGIText();
				cgiText.CGIType = (int)DeviceCtrl.CgiType.CgiTypeDateUpdownRequest;
				cgiText.CGIName = "Set";
				cgiText.CGIParm = this.CombainCGIParms(lstStr);
				cgiText.CGIhttpMethod = (int)DeviceCtrl.HttpMethods.GET;
				strCGITexts.Add(cgiText);
			}
			return 0;
		}
		#endregion

        #endregion

		#region HCM用の機器リアルタイム検出受け取りメソッドのオーバーライド
        private void CallbackRealtimeDetectDevice(SystemAdmin.eSaDeviceKinds deviceType, object detectedDeviceInfo)
        {
            // Ignores everything unless InitialDetectDevice has set the flag and the device kind
            // is Camera; this test runs before the lock is taken.
            if (!m_bRealtimeDetectingDevice || SystemAdmin.eSaDeviceKinds.Camera != deviceType)
                // リアルタイム機器検出処理を行うように指示されていない
                //   ・またはデバイスの種別がカメラでない

                return;
            try
            {
                //リアルタイム機器検出受け取り用Hashテーブルをロックする。
                Monitor.Enter(m_detectedCameraHash);
                // The cast expects camera detections as DetectedDeviceInfoCamera; an
                // InvalidCastException would be logged by the catch below.
                DetectedDeviceInfoCamera detectedDeviceInfoCamera =
                                            (DetectedDeviceInfoCamera)detectedDeviceInfo;
                // Only factory-result notifications are stored. The early return still passes
                // through finally, which releases the lock.
                if ((int)DetectedDeviceInfoCamera.eOperationCode.NotifyMonopolyFactoryResult !=
                                            detectedDeviceInfoCamera.OperationCode)
                    //工場出荷初期化結果情報ではない。
                    return;
                string strMacId = ConvertMAC.ToString(detectedDeviceInfoCamera.MacAddr);
                // Keyed by the MAC string. A later notification for the same camera replaces the
                // earlier one, so the polling loop sees the latest Condition.
                if (!m_detectedCameraHash.ContainsKey(strMacId))
                    m_detectedCameraHash.Add(strMacId, detectedDeviceInfoCamera);
                else
                    m_detectedCameraHash[strMacId] = detectedDeviceInfoCamera;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
            }
            finally
            {
                Monitor.Exit(m_detectedCameraHash);
            }
        }
		#endregion

		#region IDisposable メンバ
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIgnored)
        {
            // With true, the mutex is disposed and base.Dispose(true) runs through the finally
            // even if that throws; the return then skips base.Dispose(false). With false, only
            // base.Dispose(false) runs and the mutex is left alone.
            if (bIgnored)
                try
                {
                    DisposeMutex(); return;
                }
                finally { base.Dispose(true); }
            base.Dispose(false);
        }

        private void DisposeMutex()
        {
            // Copies the field to a local before the null test and disposes it through
            // IDisposable; a null field is skipped.
            IDisposable temp = m_RealtimeDetectingMutex;
            if (null != temp)
                temp.Dispose();
        }
		#endregion
		/// <summary>本カメラ機が戻り値として返す意味合いを持つCGIパラメータを扱う列挙体。</summary>
		protected enum RetBBCameraCGI
		{ 
			/// <summary>
			/// 0 is the same value that GetResultCGICameraBB and IsSuccessCGICameraBB treat as
			/// success.
			/// </summary>
			Ok                    =       0,  //正常終了
		}
        /// <summary>
        /// Created in the constructor, held around the detection start in InitialDetectDevice and
        /// disposed by DisposeMutex.
        /// </summary>
        private Mutex m_RealtimeDetectingMutex;
        /// <summary>リアルタイム機器検出結果を受け取りためのHashテーブル</summary>
        protected Dictionary<string, DetectedDeviceInfoCamera> m_detectedCameraHash;
		#endregion
    }
}
