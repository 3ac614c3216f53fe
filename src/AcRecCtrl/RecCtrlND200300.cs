/*
 * Uploads recorder settings through SARecControl and, if requested, sets the recorder clock
 * through a CGI login sequence. UploadProperty serializes uploads on a static mutex and calls
 * UploadPropertyExe. That method pings the device, downloads its current properties, copies the
 * caller's user-setup fields onto them, uploads the result, then sets the clock. Downloads and
 * uploads complete through callbacks that write m_nRetCode, m_nPropRecorder and m_nEndFlag. The
 * calling thread polls m_nEndFlag every 200 ms, so the flag must be reset to STA before each start
 * call. The class also parses firmware versions, builds version-up form fields and judges the
 * version-up response text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{ 
	public class RecCtrlND200300 : RecCtrl
	{
		//排他所有用のMutexの所有権を要求するオブジェクトを生成する
		private static Mutex m_mutex = new Mutex();

		// 処理完了フラグ
		private enum eEndFlag
		{
			/// <summary>
			/// STA is 0, the default enum value, so a newly constructed object starts in the
			/// in-progress state.
			/// </summary>
			END = 1      // 完了
			, STA = 0    // 処理中
		}
		/// <summary>
		/// The callbacks write this flag and the polling loops in DownloadDeviceProperties and
		/// UploadPropertyExe read it.
		/// </summary>
		private eEndFlag m_nEndFlag;

        private int m_nRetCode;						//戻ってきたresult
		/// <summary>
		/// This field is set only by a successful callback and then serves as the object that is
		/// uploaded.
		/// </summary>
		private PropRecorder m_nPropRecorder;
		
		public RecCtrlND200300()
		{
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected override bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
		{
			// 結果がなければ失敗とする
			if ( null == strHttpRes )
			{ // レスポンスにステータスコードが含まれていないとき
				return false;
			}
			else
			{
				// Both checks use case-sensitive IndexOf. Any "error" means failure; otherwise the
				// response succeeds only if "Retry" is absent, e.g. "OK" gives true and "Retry
				// later" gives false.
				if ( -1 != strHttpRes.IndexOf("error") )
				{ // error が含まれていれば失敗
					return false;
				}
				if ( -1 == strHttpRes.IndexOf("Retry") )
				{ // Retry が含まれていなければ成功
					return true;
				}
			}

			return false;
		}

		public override int UploadProperty(SADeviceProperty deviceProperty, string strAdminUser, string strAdminPass)
		{
			int nRet;
			Exception ex = null; // ExceptionがあったらErrorMessageによる通知する対応
            // ErrCode 5006=該当接続機器がサポートする接続インタフェースが未定義のプロトコル
            // ErrCode 5002=該当接続機器との通信時にエラーが発生
            nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
			try
			{
				// WaitOne runs inside try so that the finally block releases the mutex.
				m_mutex.WaitOne();
				nRet = UploadPropertyExe(deviceProperty, strAdminUser, strAdminPass);
			}
			catch ( Exception exp )
			{
				ex = exp;
				// error message
				SharedInstance.AppLog.Write( ex.ToString() );
                // ErrCode 5006=該当接続機器がサポートする接続インタフェースが未定義のプロトコル
                // ErrCode 5002=該当接続機器との通信時にエラーが発生
                nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
			finally
			{
				m_mutex.ReleaseMutex();
			}

			return nRet;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	    protected override bool GetCurrentFirmwareSystemVersion( string httpCgiResponse,	ref string firmwareVersion )
	    {
		    // Example: "SYSTEM:Ver1.23&x" yields "1.23", and "SYSTEM:V2.0<br>" yields "2.0". Null
		    // or empty input, or a missing "SYSTEM:", returns false and leaves firmwareVersion
		    // unchanged.
		    if ( string.IsNullOrEmpty( httpCgiResponse ) )
            {
				return false;
		    }

		    int work1PosChar;
		    int work2PosChar;
		    int work3PosChar;
			int workLen;
		    string work2;
            string searchedKeyword = "SYSTEM:";

            work1PosChar = httpCgiResponse.IndexOf(searchedKeyword);
            if (work1PosChar < 0)
            {	// Not Find String.
                return false;
            }
            work1PosChar += searchedKeyword.Length;

            // SYSTEM: の後ろから & か < の手前までの文字列が、最新ファームウエアVersion
			work2PosChar = httpCgiResponse.IndexOf("&", work1PosChar);
            work3PosChar = httpCgiResponse.IndexOf("<", work1PosChar);
		    if ((work2PosChar < 0) && (work3PosChar < 0))
            {	// Not Find String.
                return false;
            }

			// early string get
			if ((work2PosChar < 0) || ((work3PosChar >= 0) && (work2PosChar > work3PosChar)))
			{	// work3 <work2
				workLen = work3PosChar;
			}
			else
			{	// work2 <work3
				workLen = work2PosChar;
			}
			// If a terminator immediately follows the colon, the result is an empty string and the
			// method still returns true.
			work2 = httpCgiResponse.Substring(work1PosChar, (workLen - work1PosChar));

            firmwareVersion = work2;
            string FVWork;

            // VER後の数字列をpropetyに格納
            FVWork = work2.Replace("Ver", "");//Verを除去
            firmwareVersion = FVWork;

            FVWork = FVWork.Replace("V", "");//残ったVを除去
            firmwareVersion = FVWork;

            return true;
	    }

		/// <summary>
		/// 最新ソフトウエアのアップロード時引数を作成
		/// </summary>
		/// <param name="strFirmDataFile"></param>
		/// <param name="verUpCgiName"></param>
		/// <param name="httpContents"></param>
		protected override int CreateVersionUpInformationForSystem(	string strUserName,
													string strPassword,
													string strFirmDataFile,
													ref string verUpCgiName,
													ref List<HttpContent> httpContents)
		{
            // A new list replaces whatever the caller passed in. USER and PASS are sent as plain
            // values and SYS_FILE as a file part, and the method always returns the success code.
            verUpCgiName = "/cgi-bin/update.cgi";
			httpContents = new List<HttpContent>();
			httpContents.Add(
				new HttpContent(ProtocolHttp.ContentType.Value, "USER", strUserName, ProtocolHttp.EncryptType.NONE)
				);
			httpContents.Add(
				new HttpContent(ProtocolHttp.ContentType.Value, "PASS", strPassword, ProtocolHttp.EncryptType.NONE)
				);
            httpContents.Add(
				new HttpContent(ProtocolHttp.ContentType.File, "SYS_FILE", strFirmDataFile, ProtocolHttp.EncryptType.NONE)
				);

            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
       }

		/// <summary>
		/// ファイルのアップロード
		/// </summary>
		/// <param name="deviceProperty"></param>
		/// <param name="strAdminUser"></param>
		/// <param name="strAdminPass"></param>
		private int UploadPropertyExe(SADeviceProperty	deviceProperty,
									string				strAdminUser,
									string				strAdminPass)
		{
			int nRet;
			int nSetClockRet = 0;
			bool bIsChangedConnect;
			InfoIpAddr ipAddress = null;
            PropRecorder propRecorder;
			PropRecorder newCamera = null; // アップロード対象の機器
            ProtocolIcmp protoPing = null;
			InfoIpAddr[] arDevIpAddr = null;
			int nPingRetCode;
			nRet = DeviceCtrl.MakeDllRetCode( 5006, 5002 );
			SARecControl pRecCtrl = null;
			propRecorder = null;

            Exception ex = null; // ExceptionがあったらErrorMessageによる通知する対応
            DateTime dtStart = System.DateTime.Now;

			try
			{
				if ( null == deviceProperty )
				{
					throw new ArgumentNullException( "deviceProperty" );
				}
				// A property object that is not a PropRecorder throws InvalidCastException, which
				// the catch below turns into 5006/5002.
				newCamera = (PropRecorder)deviceProperty;

                // IPv4アドレス、NWインターフェースタイプを取得
				arDevIpAddr = (InfoIpAddr[])deviceProperty.GetValue(PropUnit.CommonPropertyKeys.iipIpV4Address);
                // 本当は必要なし！
                int devMediaType = (int)deviceProperty.GetValue(PropUnit.CommonPropertyKeys.nMediaType); 
   				
				// 1st ping
				protoPing = new ProtocolIcmp();
				// Address index 1 is tried first and index 0 second, so the array needs at least
				// two entries. The catch replaces the 5033 ping error with 5006/5002, so the
				// caller sees 5006/5002 and the 5033 detail appears only in the log.
				nPingRetCode = protoPing.Ping( arDevIpAddr[ 1 ].IpAddr );
				if ( !protoPing.IsSuccess( nPingRetCode ) )
				{
					// 2nd ping
					nPingRetCode = protoPing.Ping( arDevIpAddr[ 0 ].IpAddr );
					if ( !protoPing.IsSuccess( nPingRetCode ) )
					{
                        // ErrCode 5033=該当接続機器への通信のPingがタイムアウト
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( 5033, nPingRetCode ) );
					}
					ipAddress = arDevIpAddr[ 0 ];
				}
				else
				{
					ipAddress = arDevIpAddr[ 1 ];
				}

                Debug.WriteLine("Start download properties for ND200/300.");

                // クラスにレコーダのアドレス・プロパティを記憶させる
                bIsChangedConnect = DownloadDeviceProperties(newCamera, true, ipAddress, strAdminUser, strAdminPass);
                if ( !bIsChangedConnect )
                {
                    throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( 5006, 5002 ) );
                }

                propRecorder = null;
                propRecorder = m_nPropRecorder;

                // 時刻設定関連の値を記録器プロパティにコピーする;
                CopyUserSetupProperty(propRecorder, newCamera);

				// レコーダクラスの生成
				pRecCtrl = new SARecControl();

				// レコーダに登録
                // ユーザー権限情報よりユーザー名とパスワードを取得する（取得失敗はしない）
                nRet = pRecCtrl.UploadRecorderProperty(propRecorder.ModelNo, ipAddress, propRecorder.LoginAdminUserName, propRecorder.LoginAdminPassword, propRecorder);
 
                if ( !DeviceCtrl.IsSuccess( nRet ) )
				{
					throw new AdminConsoleException( nRet );
				}

				// The reset must come before the start call, otherwise the END left by the
				// download callback would end the wait at once.
				m_nEndFlag = eEndFlag.STA;

                nRet = pRecCtrl.StartUploadRecorderProperty( new CallBackRec( this.UploadPropertiesCallbackRec ), 0, 0 );
				if ( !DeviceCtrl.IsSuccess( nRet ) )
				{
					throw new AdminConsoleException( nRet );
				}
				// There is no timeout; the loop ends only when UploadPropertiesCallbackRec sets
				// END.
				while ( eEndFlag.END != m_nEndFlag )
				{
					Thread.Sleep( 200 );
				}

				// The upload result is not checked here. The clock step still runs after a failed
				// upload, and a successful clock step leaves this upload code as the return value.
				nRet = m_nRetCode;

				// 時刻設定依頼情報チェック
				if ( null != newCamera.SetClock)
				{
					SaRecStdAfx3.ssFileWrite( @"★時刻合わせ依頼あり");

					if(!UploadSetClock( ipAddress, strAdminUser, strAdminPass, ref nSetClockRet, newCamera.SetClock) )
					{
						throw new AdminConsoleException( nSetClockRet );
					}
				}
				else
				{
					SaRecStdAfx3.ssFileWrite( @"★時刻合わせ依頼なし");
				
				}
			}
            
            catch ( Exception exp )
            {
	            ex = exp;
	            // error message
                SharedInstance.AppLog.Write(ex.ToString());
                // ErrCode 5006=該当接続機器がサポートする接続インタフェースが未定義のプロトコル
                // ErrCode 5002=該当接続機器との通信時にエラーが発生
                nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
 			finally
			{
			    // The finally block always writes elapsed seconds, the address and OK/NG to debug
			    // output. The address stays empty if both pings failed before one was chosen.
			    string strIPv4Address = string.Empty;
                if (null != ipAddress)
                {
                    strIPv4Address = ConvertIp.ToString(ipAddress.IpAddr);
                }

                string strResultLog;
                if (DeviceCtrl.IsSuccess(nRet))
                {
                    strResultLog = "OK";
                }
                else
                {
                    strResultLog = "NG";
                }
                TimeSpan ts = System.DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】レコーダーへの設定のアップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, strIPv4Address, strResultLog));
            }

			return nRet;

		}

		/// <summary>
		/// 指定されたレコーダのプロパティをレコーダからダウンロードする。
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool DownloadDeviceProperties(	PropRecorder		recorderProperty,
																			  bool						bAfterUpload,
																			  InfoIpAddr			ipAddress,
																			  string					strAdminUser,
																			  string					strAdminPass)
		{
			// Returns true only when both start calls succeed and the callback reports success. A
			// null recorderProperty returns false before anything is sent.
			int			nRet;
			SARecControl	controlRecorder = new SARecControl();

			if(null == recorderProperty)
			{
				return false;
			}

			// レコーダからダウンロード
			nRet = controlRecorder.DownloadRecorderProperty(recorderProperty.ModelNo, ipAddress, strAdminUser, strAdminPass);

            if (!DeviceCtrl.IsSuccess(nRet))
			{
				return false;
			}

			// The flag is reset before starting so the loop below waits for this download's
			// callback.
			m_nEndFlag = eEndFlag.STA;
		
			if(bAfterUpload)
			{
				nRet = controlRecorder.StartDownloadRecorderProperty( new CallBackRec( this.DownloadPropertiesCallbackRec ), 0 );
			}
			else
			{
				nRet = controlRecorder.StartDownloadRecorderProperty( new CallBackRec( this.DownloadPropertiesCallbackRec ) );
			}

            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return false;
            }

			// The loop polls every 200 ms with no timeout until the callback sets END.
			if ( eEndFlag.STA == m_nEndFlag )
			{
				do
				{
					Thread.Sleep( 200 );
				} while ( eEndFlag.STA == m_nEndFlag );
			}

            return DeviceCtrl.IsSuccess(m_nRetCode) ? true : false;
		}

		/// <summary>
		/// ユーザーセットアッププロパティをコピーする
		/// </summary>
		private void CopyUserSetupProperty(	PropRecorder propRec, PropRecorder recorderProperty)
		{
			propRec.LineSpeed = recorderProperty.LineSpeed;
			propRec.NtpSvrIpAddr = recorderProperty.NtpSvrIpAddr;
			propRec.NtpPollingTime = recorderProperty.NtpPollingTime;
			propRec.FmtViewDate = recorderProperty.FmtViewDate;
			propRec.FmtViewTime = recorderProperty.FmtViewTime;
			propRec.TimeZone = recorderProperty.TimeZone;
			propRec.SummerTimeSwitch = recorderProperty.SummerTimeSwitch;
			// Every loop is bounded by the source array length, so each target array must be at
			// least as long, or IndexOutOfRangeException is thrown and UploadPropertyExe maps it
			// to 5006/5002.
			for(int i = 0; i < recorderProperty.SummerTime.Length; i++ )
			{
				propRec.SummerTime[i] = recorderProperty.SummerTime[i];
			}
			// The fields are copied one by one, so propRec.AdminUserAcct must already exist.
			propRec.AdminUserAcct.UserName = recorderProperty.AdminUserAcct.UserName;
			propRec.AdminUserAcct.Password = recorderProperty.AdminUserAcct.Password;
			for( int i = 0; i < recorderProperty.UserAcc.Length; i++ )
			{
				propRec.UserAcc[i] = recorderProperty.UserAcc[i];
			}
			propRec.FtpPortNo = recorderProperty.FtpPortNo;
			for( int i = 0; i < recorderProperty.RegistCamera.Length; i++ )
			{
				propRec.RegistCamera[i] = recorderProperty.RegistCamera[i];
			}
			propRec.EventBuzzer = recorderProperty.EventBuzzer;
			for( int i = 0; i < recorderProperty.SchRecDay.Length; i++ )
			{
				propRec.SchRecDay[i] = recorderProperty.SchRecDay[i];
			}
			for( int i = 0; i < recorderProperty.SchRecProgram.Length; i++ )
			{
				propRec.SchRecProgram[i] = recorderProperty.SchRecProgram[i];
			}
			propRec.EmergencyRecTime = recorderProperty.EmergencyRecTime;
			for ( int i = 0; i < recorderProperty.EmergencyRecRate.Length; i++ )
			{
				propRec.EmergencyRecRate[i] = recorderProperty.EmergencyRecRate[i];
			}
			for( int i = 0; i < recorderProperty.ConnectASM100IpHosts.Length; i++ )
			{
				propRec.ConnectASM100IpHosts[i] = recorderProperty.ConnectASM100IpHosts[i];
			}
			propRec.EnableNtp						= recorderProperty.EnableNtp;
			propRec.EnableUserAuth				= recorderProperty.EnableUserAuth;
			propRec.RecordType						= recorderProperty.RecordType;
			propRec.EnableRecording				= recorderProperty.EnableRecording;
			propRec.DestinationAlarmPortNum	= recorderProperty.DestinationAlarmPortNum;
			propRec.DestinationAlarmRetryCnt	= recorderProperty.DestinationAlarmRetryCnt;
			propRec.EnableSiteAlarm				= recorderProperty.EnableSiteAlarm;
			propRec.SiteAlarmPortNum			= recorderProperty.SiteAlarmPortNum;
		}

		/// <summary>
		/// Tag Downloadコールバック
		/// </summary>
		private void DownloadPropertiesCallbackRec(	int			nRet,
													int			nModelNo,
													InfoIpAddr	infoIpAddr,
													PropRecorder	propRecorder	)
		{
			// If this check throws, END is never set, because the flag is assigned only after it
			// passes.
			if( null == infoIpAddr)
			{
				throw new ArgumentNullException( "IpAddr" );
			}
            if (DeviceCtrl.IsSuccess(nRet))
			{//成功している場合はnPropRecorderに受信したレコーダのプロパティを記憶させる
				// On failure the previous m_nPropRecorder stays in place, but m_nRetCode records
				// the error, so DownloadDeviceProperties returns false.
				m_nPropRecorder = propRecorder;
			}	
			m_nRetCode = nRet;
			m_nEndFlag = eEndFlag.END;
		}

		/// <summary>
		/// Tag Uploadコールバック
		/// </summary>
		private void UploadPropertiesCallbackRec(	int			nRet,
													int			nModelNo,
													InfoIpAddr	infoIpAddr,
													PropRecorder	propRecorder	)
		{
            if (null == infoIpAddr)
            {
                throw new ArgumentNullException("IpAddr");
            }
            // On success the object passed back replaces m_nPropRecorder, the same as in the
            // download callback.
            if (DeviceCtrl.IsSuccess(nRet))
            {//成功している場合はnPropRecorderに受信したレコーダのプロパティを記憶させる
                m_nPropRecorder = propRecorder;
            }
			m_nRetCode = nRet;
			m_nEndFlag = eEndFlag.END;
		}

		//時刻合わせ(/cgi-bin/ulogin.cgi?)を行うのに必要な処理
		//成功の場合TRUEを返す。
		//nRetが成功なら 5000 失敗なら (subsystem, code) がセットされる。
		//subsystem 通信fail 6001 start, 6002 ulogin, 6003 daytimesetup, 6004 logout
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool UploadSetClock(InfoIpAddr ipAddress, string strAdminUser, string strAdminPass, ref int nRet, System.ValueType datetime)
		{

			int nStatus = 0;
			string strHttpCgiReq;
			string UID = null;
			string strHttpCgiRes = null;

			// Initialize
			nRet = DeviceCtrl.MakeDllRetCode( 5000, 5000 );

			strHttpCgiReq = "/cgi-bin/start.cgi";

			if( false == GetHttpResponse( ipAddress, strAdminUser, strAdminPass, strHttpCgiReq, ref strHttpCgiRes, ref nStatus ) )
			{
				nRet = DeviceCtrl.MakeDllRetCode( 6001, nStatus );
                return false;
			}
			
			// start.cgiから暗号化キーを取得する
			string strKey =  SaRecStdAfx3.get_Item_ss( strHttpCgiRes, "var strKey" );

			// 暗号化キーがあれば暗号化する
			if( strKey != null)
			{
				// /cgi-bin/ulogin.cgi?USER=%s&PASS=%s&KEY=%s&TEMP=%d
				strHttpCgiReq = "/cgi-bin/ulogin.cgi";
                strHttpCgiReq += "?" + "USER=" + SaRecStdAfx3.LoginEncryption(strKey, strAdminUser);
                strHttpCgiReq += "&" + "PASS=" + SaRecStdAfx3.LoginEncryption(strKey, strAdminPass);
                strHttpCgiReq += "&" + "KEY=" + strKey;
                strHttpCgiReq += "&" + "TEMP=" + SaRecStdAfx3.GetTempParam();

                if (false == GetHttpResponse(ipAddress, strAdminUser, strAdminPass, strHttpCgiReq, ref strHttpCgiRes, ref nStatus))
				{
					nRet = DeviceCtrl.MakeDllRetCode( 6002, nStatus );
					return false;
				}
                
				// cgi応答からUIDを取得する
				UID = SaRecStdAfx3.getUID( strHttpCgiRes );

				if ( null == UID )
				{
					// 5009 takes the place of an HTTP status when the response holds no UID.
					nRet = DeviceCtrl.MakeDllRetCode( 6002, 5009 );
					return false;
				}
			}
			else
			{ // 暗号化キーがない

				// cgi応答からUIDを取得する
				UID = SaRecStdAfx3.getUID( strHttpCgiRes );

				if ( null == UID )
				{
					nRet = DeviceCtrl.MakeDllRetCode( 6001, 5009 );
					return false;
				}
			}

			//------------日付設定
			DateTime dt = new DateTime();
			// dt is filled through ref by DeviceCtrl.SetTimeWait, and its fields build the query
			// below.
			DeviceCtrl.SetTimeWait( ref dt );

			// /cgi-bin/daytimesetup.cgi?UID=%s&YEAR=01&MONTH=02&DAY=07&HOUR=05&MINUTE=55
			strHttpCgiReq = "/cgi-bin/daytimesetup.cgi";
			strHttpCgiReq += "?" + "UID=" + UID;
			// YEAR is the year minus 2000, e.g. 2024 gives 24; each value passes through __z_box2
			// before it is appended.
			strHttpCgiReq += "&" + "YEAR=" + SaRecStdAfx3.__z_box2(dt.Year - 2000);
			strHttpCgiReq += "&" + "MONTH=" + SaRecStdAfx3.__z_box2(dt.Month);
			strHttpCgiReq += "&" + "DAY=" + SaRecStdAfx3.__z_box2(dt.Day);
			strHttpCgiReq += "&" + "HOUR=" + SaRecStdAfx3.__z_box2(dt.Hour);
			strHttpCgiReq += "&" + "MINUTE=" + SaRecStdAfx3.__z_box2(dt.Minute);

			// The full request URL, including the UID, is written to the log file.
			SaRecStdAfx3.ssFileWrite( "★時刻合わせ："+ "http://" + SaCamStdafx2.convertADDRtoString((uint)ipAddress.IpAddr) + strHttpCgiReq);

			if( false == GetHttpResponse( ipAddress, strAdminUser, strAdminPass, strHttpCgiReq, ref strHttpCgiRes, ref nStatus ) )
			{
				nRet = DeviceCtrl.MakeDllRetCode( 6003, nStatus );
				return false;
			}

			// logout
			if ( null != strKey )
			{
				strHttpCgiReq = "/cgi-bin/logout.cgi";
				strHttpCgiReq += "?" + "UID=" + UID;

				if( false == GetHttpResponse( ipAddress, strAdminUser, strAdminPass, strHttpCgiReq, ref strHttpCgiRes, ref nStatus ) )
				{
					nRet = DeviceCtrl.MakeDllRetCode( 6004, nStatus );
					return false;
				}
			}
			return true;
		}

	    // 完了通知時にアプリ側から呼ばれる。アカンようやったらクラスに入れて中からイベント発生しても良いし。
        // 同一スレッド内で応答が来るのでコールバック渡ししなくてもロジック的には判定可能だが、
        // ダウンロードと共通化させるために、コールバック渡しておく
		private void CallbackResultUploadRecorder(	int			nRet,
													int			nModelNo,
													InfoIpAddr		infoIpAddr,
													PropRecorder	propRecorder	)
		{
        }
	}
}
