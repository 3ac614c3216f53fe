/*
 * Specialises camera-control classes for setup-data transfer and for the upload CGI sequence. In
 * the first two classes, a setup download fetches the camera's setup data over HTTP GET and saves
 * it as a .pcs file. It then reads SETDATA through the inherited GetSetdata and hands the UTF-8
 * text to DiffControl, which stores it in a ViewingData subfolder for difference comparison. A
 * setup upload posts a .pcs file as multipart content, sleeps a fixed time while the camera
 * restarts, and then polls through the base firmware-wait routine. Failures come back as codes
 * built by DeviceCtrl.MakeDllRetCode, except a wrong upload extension, which is thrown. The last
 * class extends the base upload table with an IP easy valid time group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Threading;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	//***************************************************************************
	// SC390現行4.2クラス v15.00 17.01.23
	//***************************************************************************
	/// <summary>SC390現行4.2クラスです。</summary>
	public class CamCtrlSC384v42 : CamCtrlSC384v18
	{
		/// <summary>Model固有の値を返す。</summary>
		public override int ModelNo {
			get {
				// Constant value, so every instance of this class reports the same ModelNo
				// whatever camera it is connected to.
				return 0x37;
			}
		}

		/// <summary>コンストラクタ</summary>
		public CamCtrlSC384v42()
		{
		}

		/// <summary>さあファイルダウンロード</summary>
		public override int DownloadSetupFile( System.Net.IPAddress ipAddr, string strWinSavePath )
		{
			// Runs three steps in order: download the .pcs file, read SETDATA, then save the diff
			// copy. Each step stops the method on failure and returns that step's code, so a
			// GetSetdata failure still leaves the downloaded .pcs file on disk.
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			byte[] bSetParam = null;
			// Port and admin credentials are read from instance fields, so they must be set on
			// this object before the call.
			int httpPortNo = this.m_nHttpPortNo;                           //< HTTPﾎﾟｰﾄ
			string userName = this.m_strAdminUserName;          //< ユーザ名
			string password = this.m_strAdminPassword;          //< パスワード
			//
			nRet = DownloadFile_S2( ipAddr, httpPortNo, userName, password,
				strWinSavePath, CurSetupFileName, 0 );
			// A failed download returns before GetSetdata, so the camera is not queried a second
			// time.
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合には、リターン。
				return nRet;
			}

			// ファイルダウンロードが成功したら、続けて、SETDATAを取得する。
			nRet = GetSetdata( ipAddr, ref bSetParam );
			// At this point bSetParam is expected to hold the SETDATA bytes that are decoded
			// below.
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合、リターン
				return nRet;
			}

			// ファイルの保存フォルダを分ける
			// これは、差分比較という操作にて使用される。
			// ファイルは、任意名で作るということで、、、、
			String directry = Path.Combine( strWinSavePath, "ViewingData" );
			// The parent save path already exists, because DownloadFile_S2 rejects a missing
			// folder, so only the ViewingData level can be new here.
			if( false == Directory.Exists( directry ) ) {
				Directory.CreateDirectory( directry );
			}
			string strParam;
			// This method has no try block, so an exception from decoding or from DiffControl
			// reaches the caller instead of becoming a return code.
			strParam = Encoding.UTF8.GetString( bSetParam );
			DiffControl diffCtrl = new DiffControl();
			// The diff copy is keyed by the camera's IP text and reuses CurSetupFileName, the same
			// base name given to the .pcs file.
			diffCtrl.SaveCGIFile( ipAddr.ToString(), strParam, directry, CurSetupFileName );
			// On this path nRet still holds GetSetdata's success code.
			return nRet;
		}

		/// <summary>さあファイルダウンロード</summary>
		public override int DownloadSetupFile( System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName )
		{
			// Same sequence as the two-argument overload, except that the caller's file name is
			// used for both the .pcs file and the ViewingData copy.
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			byte[] bSetParam = null;
			int httpPortNo = this.m_nHttpPortNo;                           //< HTTPﾎﾟｰﾄ
			string userName = this.m_strAdminUserName;          //< ユーザ名
			string password = this.m_strAdminPassword;          //< パスワード
			//
			nRet = DownloadFile_S2( ipAddr, httpPortNo, userName, password,
				strWinSavePath, strWinSaveFileName, 0 );
			// Stops before GetSetdata when the .pcs download failed.
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合には、リターン。
				return nRet;
			}

			// ファイルダウンロードが成功したら、続けて、SETDATAを取得する。
			nRet = GetSetdata( ipAddr, ref bSetParam );
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合、リターン
				return nRet;
			}

			// ファイルの保存フォルダを分ける
			// これは、差分比較という操作にて使用される。
			// ファイルは、任意名で作るということで、、、、
			String directry = Path.Combine( strWinSavePath, "ViewingData" );
			// The ViewingData subfolder is created under the caller's path on first use.
			if( false == Directory.Exists( directry ) ) {
				Directory.CreateDirectory( directry );
			}
			string strParam;
			strParam = Encoding.UTF8.GetString( bSetParam );
			DiffControl diffCtrl = new DiffControl();
			// The diff file takes strWinSaveFileName, so it pairs with the .pcs file written by
			// DownloadFile_S2 under the same name.
			diffCtrl.SaveCGIFile( ipAddr.ToString(), strParam, directry, strWinSaveFileName );
			return nRet;
		}

		/// <summary>ファームウェア更新待ち中の特別動作</summary>
		/// <param name="iPAddress">通信先ｱﾄﾞﾚｽ</param>
		/// <param name="httpPortNo">HTTPﾎﾟｰﾄ番(標準値:80)</param>
		/// <param name="userName">ユーザ名</param>
		/// <param name="password">ﾊﾟｽﾜｰﾄﾞ</param>
		protected override int WaitForEndofUpdateFirmware( System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password )
		{
			//
			System.Threading.Thread.Sleep( 60000 );
			// Blocks the calling thread for 60 seconds before the base wait starts, so the total
			// wait is at least one minute plus whatever the base routine spends.
			return base.WaitForEndofUpdateFirmware( iPAddress, httpPortNo, userName, password );
		}

		/// <summary>リブート開始待ち中の特別動作</summary>
		protected override int WaitForReboot()
		{
			//
			System.Threading.Thread.Sleep( 60000 );
			// Does not contact the camera: after the fixed 60-second sleep it always reports
			// success.
			return DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiSuccess, DeviceCtrl.ERR_NO_ERROR );
		}

		/// <summary>「SetDATA」の公開(Binary)</summary>
		/// <param name="httpPortNo">HTTPﾎﾟｰﾄ番(標準値:80)</param>
		/// <param name="userName">ユーザ名</param>
		/// <param name="password">ﾊﾟｽﾜｰﾄﾞ</param>
		/// <param name="strExtentionFile">拡張子「*.pcs」ファイル名</param>
		// ファームウェア更新も対応!!
		protected override int UpdateSetdataS2( System.Net.IPAddress iPAddr, int nHttpPortNo, String strUserName, String strPassword, String strExtentionFile )
		{
			// Uploads a .pcs setup file and waits for the camera to come back up. Only the
			// extension check throws; every failure inside the try is logged and returned as a
			// code.
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			int nHttpState = -1;            // 初期化なので何かしらの値であればいい
			List<HttpContent> httpContents = null;
			//
			String strIP = ConvertIp.ToString( iPAddr.GetAddressBytes() );
			String strHttpRes = String.Empty;   //< 未使用
			AdminConsoleException acEx = null;  // Ver.1.1 catch句として使用
			Exception ex = null;                // Ver.1.1 catch句として使用

			// 拡張子チェック
			String strExtName = Path.GetExtension( strExtentionFile );
			// The check sits outside the try, so the exception it throws reaches the caller. The
			// comparison ignores case: "a.PCS" passes, while a name with no extension gives an
			// empty string and is rejected.
			if( 0 != String.Compare( strExtName, ".pcs", true, System.Globalization.CultureInfo.CurrentCulture ) ) {
				// 本処理に入る前にチェックしているため、直接、例外をスロー
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiUpload, DeviceCtrl.eErrDetail.ERR_UPFILE_INVALID );
				throw new AdminConsoleException( nRet );
			}
			try {
				// 送信開始時刻
				var dtStartSend = DateTime.Now;
				// dtLastConn is reset after the post, so it ends up measuring only the post-send
				// wait.
				var dtLastConn = dtStartSend;
				//
				ProtocolHttp httpCtrl = new ProtocolHttp( iPAddr, nHttpPortNo, strUserName, strPassword );
				//
				nHttpState = -1;
				strHttpRes = String.Empty;
				// ファームウェア更新に特有なTimeout値を算出する
				int nTimeoutUpSend = CalculateVersionUpSendTimeout( strExtentionFile );
				httpCtrl.TimeoutSend = httpCtrl.TimeoutRecv = nTimeoutUpSend;
				//
				httpContents = new List<HttpContent>();
				System.Diagnostics.Debug.WriteLine( string.Format( "IP:{0} Now Sending... new setdata data! Send timeout:{1}", strIP, nTimeoutUpSend ) );
				// The body has four parts: the file under setdata_pics, datascorp set to 0, kind
				// set to setupdata, and the fixed Randomnum string.
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.FILE_CONTENT, "setdata_pics", strExtentionFile, ProtocolHttp.EncryptType.NONE ) );
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.NORMAL_CONTENT, "datascorp", 0, ProtocolHttp.EncryptType.NONE ) );
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.NORMAL_CONTENT, "kind", "setupdata", ProtocolHttp.EncryptType.NONE ) );
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.NORMAL_CONTENT, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.NONE ) );
				// HttpPost returns the protocol result and fills nHttpState with the HTTP status
				// that the error path below uses.
				nRet = httpCtrl.HttpPost( "/cgi-bin/data_upload", httpContents.AsReadOnly(), ref nHttpState, ref strHttpRes );
				if( false == httpCtrl.IsSuccess( nRet ) ) {
					SharedInstance.AppLog.Write(
						String.Format( "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", new Object[] {
							httpCtrl.UriText, "upload", nHttpState, strHttpRes, httpCtrl.LastOsError
						} ) );
					// The detail part of the code is the HTTP status itself, for example status
					// 500 gives ErrClsHttpUpload with detail 500. The throw is caught by the first
					// catch below, which returns that code.
					throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsHttpUpload, nHttpState ) );
				}

				var dtEndSend = DateTime.Now;
				var timeSpan = dtEndSend - dtStartSend;
				System.Diagnostics.Debug.WriteLine( string.Format( "{0} IP:{1} ファイル送信所要時間:{2}" + "{3}", DateTime.Now.ToString(), strIP, timeSpan.ToString(), "   Now waiting for reboot..." ) );

				// カメラからPOSTの結果相応の応答が返される前に、
				//（途中で）、自発的にRebootを開始する。
				// なので、リクエストの送信後から、再起動待ちを実施する。

				// B.ファイルの送信が完了したら、カメラが再起動するまで待つ。
				dtLastConn = DateTime.Now;
				// The 120-second sleep starts once the post has returned. The call after it goes
				// to base, not to this class's override, so the override's extra 60 seconds is not
				// added.
				Thread.Sleep( 120 * 1000 );
				nRet = base.WaitForEndofUpdateFirmware( iPAddr, nHttpPortNo, strUserName, strPassword );
				if( false == DeviceCtrl.IsSuccess( nRet ) ) {
					// A failed wait returns its code directly; the empty finally block adds
					// nothing on this path.
					return nRet;
				}

				var dtStartReboot = DateTime.Now;
				// This span covers only the sleep plus the base wait, and it is used only for the
				// debug trace.
				var timeSpanWaitRebootByImageSet = dtStartReboot - dtLastConn;
				System.Diagnostics.Debug.WriteLine( string.Format( "{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}",
					DateTime.Now.ToString(), strIP, timeSpanWaitRebootByImageSet.ToString() ) );

				// Success is reported only after the camera passed the base firmware wait.
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiSuccess, DeviceCtrl.ERR_NO_ERROR );
			} catch( AdminConsoleException aEx ) {
				// アプリケーション層の例外
				acEx = aEx; // Ver.1.1 catch句では使わない
				// Codes thrown inside this method, such as the HTTP upload failure, come back to
				// the caller unchanged here.
				nRet = acEx.ErrorCode; // 「nHttpState」には、HTTP状態値が入るのでおかしい
				System.Diagnostics.Debug.WriteLine( string.Format( "IP:{0} UpdateSetdataPics:{1}", strIP, acEx.ToString() ) );
				SharedInstance.AppLog.Write( acEx.ToString() );
			} catch( Exception eEx ) {
				// その他の.Net例外
				ex = eEx;
				// 本例外は、カメラに処理が到達した場合の例外であるため、ErrClsCommon
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiUpload, DeviceCtrl.eErrDetail.ERR_COMMON_ERROR );
				System.Diagnostics.Debug.WriteLine( string.Format( "IP:{0} UpdateSetdataPicsError:{1}", strIP, ex.ToString() ) );
				SharedInstance.AppLog.Write( ex.ToString() );
			} finally {
				//nop
			}           // finally
			// Returns whichever code the try block or a catch block last set.
			return nRet;
		}

		/// <summary>DownloadFileS2</summary>
		private int DownloadFile_S2( System.Net.IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword,
			string strWinSavePath, string strWinSaveFileName, int nType )
		{
			// Always true, so the save-folder checks below always run.
			bool bNeedsCgiFile = true; // 拡張子のついていないファイルのダウンロードを許可する
										// 戻り値用
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			// The HTTP helper is built from the arguments before any of them are checked.
			ProtocolHttp httpCtrl = new ProtocolHttp( ipAddr, nHttpPortNo, strUserName, strPassword );  // http
			WebResult webRes = null;            // CGIを実行して得られるHTTPレスポンス
			string strSavePath = string.Empty;  // 保存先フルパス
			AdminConsoleException aEx = null;           // アプリ独自の管理例外
			Exception ex = null;            //< その他の.Net例外
			FileCtrl fileCtrl = null;           // File Writing用
			string strHttpRes = string.Empty;   // HTTPレスポンスの詳細(エラーとか) 未使用

			try {
				// (1)事前チェック＞引数,接続状態etc
				if( bNeedsCgiFile ) {
					// 保存先のチェック
					if( String.IsNullOrEmpty( strWinSavePath ) ) {
						// A null or empty save folder is rejected before any network traffic.
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_DLFILE_NO_LOCAL_DIR ) );
					}
					// The folder must already exist; this method never creates it.
					if( !Directory.Exists( strWinSavePath ) ) {
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_DLFILE_NO_LOCAL_DIR ) );
					}
				}
				// 通常のCGIの場合ここを通過せず、UCのCGIの時ここを通過することになった
				if( null == ipAddr ) {
					throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_DLFILE_NO_LOCAL_DIR ) );
				} else {
					// Side effect: the address is stored in the shared field m_IPAddress, so later
					// members of this object see the last address downloaded from.
					m_IPAddress = ipAddr;
				}
				//
				fileCtrl = new FileCtrl();

				// Fixed 60-second send and receive timeouts with 3 retries 3000 ms apart, set
				// before the GET is issued.
				httpCtrl.TimeoutSend = httpCtrl.TimeoutRecv = 60000; // タイムアウトを読む(C#の場合は直接ここに数値を入れておく)
				httpCtrl.RetryCnt = 3;
				httpCtrl.RetryInterval = 3000; // リトライまでのスリープタイム

				int nHttpState = -1;
				strHttpRes = string.Empty;

				//（２）ターゲットとなるURIの取得
				if( 0 == nType ) // CGI
				{
					// nType 0 is the only handled case. The GET ignores the response charset, so
					// the body is kept as raw bytes. The save path is the folder plus the name
					// with .pcs added, for example folder D:\cam and name setup give
					// D:\cam\setup.pcs.
					webRes = httpCtrl.HttpGet( "/cgi-bin/data_download?kind=setupdata", ProtocolHttp.ResponseTypes.IGNORE_CHARSET );
					strSavePath = String.Format( "{0}.pcs", strWinSaveFileName );
					strSavePath = Path.Combine( strWinSavePath, strSavePath );
				}
				// 状態チェック
				if( false == httpCtrl.IsSuccess( webRes.StatusCode ) ) {
					// A non-success HTTP status becomes a download-class code whose detail is that
					// status.
					throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, webRes.StatusCode ) );
				}
				// （３）保存
				if( null != webRes.ResponseByteArray ) {
					nRet = fileCtrl.Save( webRes.ResponseByteArray, strSavePath );
					// A FileCtrl failure is re-mapped into the download class, using
					// FileCtrl.GetDllErrDetail for the detail.
					if( false == FileCtrl.IsSuccess( nRet ) ) {
						// ファイル保存失敗
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, FileCtrl.GetDllErrDetail( nRet ) ) );
					}
				}

				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiSuccess, DeviceCtrl.ERR_NO_ERROR );
			} catch( AdminConsoleException aEx2 ) {
				// 管理層(=この層)で作った管理例外
				aEx = aEx2; // Ver.1.1 catch句では使用しなくなった
				SharedInstance.AppLog.Write( aEx.ToString() );
				// Returns the code carried by the thrown exception, for example the folder or HTTP
				// status codes above.
				nRet = aEx.ErrorCode;
			} catch( Exception eEx ) {
				// その他の.Net例外
				ex = eEx; // Ver.1.1 catch句では使用しなくなった
				SharedInstance.AppLog.Write( ex.ToString() );
				// Any unexpected exception maps to the generic download error after it is logged.
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_COMMON_ERROR );
			} finally {
				//nop
			}           // finally

			return nRet;
		}
	}


	//***************************************************************************
	// SP104クラス  v15.00 17.04.24 /version(3.42)
	//***************************************************************************
	/// <summary>SP104V4.2クラスです。</summary>
	public class CamCtrlSP104Wv42 : CamCtrlVP104W
	{
		/// <summary>Model固有の値を返す。</summary>
		public override int ModelNo {
			get {
				// Constant model value; this class otherwise mirrors the class above but derives
				// from CamCtrlVP104W.
				return 0x6A;
			}
		}

		/// <summary>コンストラクタ</summary>
		public CamCtrlSP104Wv42()
		{
		}

		/// <summary>さあファイルダウンロード</summary>
		public override int DownloadSetupFile( System.Net.IPAddress ipAddr, string strWinSavePath )
		{
			// Same download, SETDATA and ViewingData sequence as the class above, naming both
			// files after CurSetupFileName.
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			byte[] bSetParam = null;
			int httpPortNo = this.m_nHttpPortNo;                           //< HTTPﾎﾟｰﾄ
			string userName = this.m_strAdminUserName;          //< ユーザ名
			string password = this.m_strAdminPassword;          //< パスワード
			//
			nRet = DownloadFile_S2( ipAddr, httpPortNo, userName, password,
				strWinSavePath, CurSetupFileName, 0 );
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合には、リターン。
				return nRet;
			}

			// ファイルダウンロードが成功したら、続けて、SETDATAを取得する。
			nRet = GetSetdata( ipAddr, ref bSetParam );
			// Failure to read SETDATA returns after the .pcs file has already been saved.
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合、リターン
				return nRet;
			}

			// ファイルの保存フォルダを分ける
			// これは、差分比較という操作にて使用される。
			// ファイルは、任意名で作るということで、、、、
			String directry = Path.Combine( strWinSavePath, "ViewingData" );
			if( false == Directory.Exists( directry ) ) {
				Directory.CreateDirectory( directry );
			}
			string strParam;
			// No try block here either, so a decode or save exception propagates to the caller.
			strParam = Encoding.UTF8.GetString( bSetParam );
			DiffControl diffCtrl = new DiffControl();
			diffCtrl.SaveCGIFile( ipAddr.ToString(), strParam, directry, CurSetupFileName );
			return nRet;
		}

		/// <summary>さあファイルダウンロード</summary>
		public override int DownloadSetupFile( System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName )
		{
			// Caller-named variant: strWinSaveFileName names both the .pcs file and the
			// ViewingData copy.
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			byte[] bSetParam = null;
			int httpPortNo = this.m_nHttpPortNo;                           //< HTTPﾎﾟｰﾄ
			string userName = this.m_strAdminUserName;          //< ユーザ名
			string password = this.m_strAdminPassword;          //< パスワード
			//
			nRet = DownloadFile_S2( ipAddr, httpPortNo, userName, password,
				strWinSavePath, strWinSaveFileName, 0 );
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合には、リターン。
				return nRet;
			}

			// ファイルダウンロードが成功したら、続けて、SETDATAを取得する。
			nRet = GetSetdata( ipAddr, ref bSetParam );
			if( false == DeviceCtrl.IsSuccess( nRet ) ) {
				// ダメだった場合、リターン
				return nRet;
			}

			// ファイルの保存フォルダを分ける
			// これは、差分比較という操作にて使用される。
			// ファイルは、任意名で作るということで、、、、
			String directry = Path.Combine( strWinSavePath, "ViewingData" );
			if( false == Directory.Exists( directry ) ) {
				Directory.CreateDirectory( directry );
			}
			string strParam;
			strParam = Encoding.UTF8.GetString( bSetParam );
			DiffControl diffCtrl = new DiffControl();
			// The diff copy is keyed by the IP text and the caller's file name.
			diffCtrl.SaveCGIFile( ipAddr.ToString(), strParam, directry, strWinSaveFileName );
			return nRet;
		}

		/// <summary>ファームウェア更新待ち中の特別動作</summary>
		/// <param name="iPAddress">通信先ｱﾄﾞﾚｽ</param>
		/// <param name="httpPortNo">HTTPﾎﾟｰﾄ番(標準値:80)</param>
		/// <param name="userName">ユーザ名</param>
		/// <param name="password">ﾊﾟｽﾜｰﾄﾞ</param>
		protected override int WaitForEndofUpdateFirmware( System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password )
		{
			//
			System.Threading.Thread.Sleep( 60000 );
			// A 60-second sleep runs before the base firmware wait, adding at least a minute to
			// every wait.
			return base.WaitForEndofUpdateFirmware( iPAddress, httpPortNo, userName, password );
		}

		/// <summary>リブート開始待ち中の特別動作</summary>
		protected override int WaitForReboot()
		{
			//
			System.Threading.Thread.Sleep( 60000 );
			// Always succeeds after a fixed 60 seconds, without checking the camera.
			return DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiSuccess, DeviceCtrl.ERR_NO_ERROR );
		}

		/// <summary>「SetDATA」の公開(Binary)</summary>
		/// <param name="httpPortNo">HTTPﾎﾟｰﾄ番(標準値:80)</param>
		/// <param name="userName">ユーザ名</param>
		/// <param name="password">ﾊﾟｽﾜｰﾄﾞ</param>
		/// <param name="strExtentionFile">拡張子「*.pcs」ファイル名</param>
		// ファームウェア更新も対応!!
		protected override int UpdateSetdataS2( System.Net.IPAddress iPAddr, int nHttpPortNo, String strUserName, String strPassword, String strExtentionFile )
		{
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			int nHttpState = -1;            // 初期化なので何かしらの値であればいい
			List<HttpContent> httpContents = null;
			//
			String strIP = ConvertIp.ToString( iPAddr.GetAddressBytes() );
			String strHttpRes = String.Empty;   //< 未使用
			AdminConsoleException acEx = null;  // Ver.1.1 catch句として使用
			Exception ex = null;                // Ver.1.1 catch句として使用

			// 拡張子チェック
			String strExtName = Path.GetExtension( strExtentionFile );
			// Runs outside the try, so a non-.pcs name, compared without regard to case, throws to
			// the caller.
			if( 0 != String.Compare( strExtName, ".pcs", true, System.Globalization.CultureInfo.CurrentCulture ) ) {
				// 本処理に入る前にチェックしているため、直接、例外をスロー
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiUpload, DeviceCtrl.eErrDetail.ERR_UPFILE_INVALID );
				throw new AdminConsoleException( nRet );
			}
			try {
				// 送信開始時刻
				var dtStartSend = DateTime.Now;
				var dtLastConn = dtStartSend;
				//
				ProtocolHttp httpCtrl = new ProtocolHttp( iPAddr, nHttpPortNo, strUserName, strPassword );
				//
				nHttpState = -1;
				strHttpRes = String.Empty;
				// ファームウェア更新に特有なTimeout値を算出する
				int nTimeoutUpSend = CalculateVersionUpSendTimeout( strExtentionFile );
				httpCtrl.TimeoutSend = httpCtrl.TimeoutRecv = nTimeoutUpSend;
				//
				httpContents = new List<HttpContent>();
				System.Diagnostics.Debug.WriteLine( string.Format( "IP:{0} Now Sending... new setdata data! Send timeout:{1}", strIP, nTimeoutUpSend ) );
				// The same four multipart parts as the class above.
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.FILE_CONTENT, "setdata_pics", strExtentionFile, ProtocolHttp.EncryptType.NONE ) );
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.NORMAL_CONTENT, "datascorp", 0, ProtocolHttp.EncryptType.NONE ) );
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.NORMAL_CONTENT, "kind", "setupdata", ProtocolHttp.EncryptType.NONE ) );
				httpContents.Add( new HttpContent( ProtocolHttp.ContentType.NORMAL_CONTENT, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.NONE ) );
				nRet = httpCtrl.HttpPost( "/cgi-bin/data_upload", httpContents.AsReadOnly(), ref nHttpState, ref strHttpRes );
				if( false == httpCtrl.IsSuccess( nRet ) ) {
					SharedInstance.AppLog.Write(
						String.Format( "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", new Object[] {
							httpCtrl.UriText, "upload", nHttpState, strHttpRes, httpCtrl.LastOsError
						} ) );
					// The HTTP status becomes the detail of an upload error code, which the catch
					// below returns.
					throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsHttpUpload, nHttpState ) );
				}

				var dtEndSend = DateTime.Now;
				var timeSpan = dtEndSend - dtStartSend;
				System.Diagnostics.Debug.WriteLine( string.Format( "{0} IP:{1} ファイル送信所要時間:{2}" + "{3}", DateTime.Now.ToString(), strIP, timeSpan.ToString(), "   Now waiting for reboot..." ) );

				// カメラからPOSTの結果相応の応答が返される前に、
				//（途中で）、自発的にRebootを開始する。
				// なので、リクエストの送信後から、再起動待ちを実施する。

				// B.ファイルの送信が完了したら、カメラが再起動するまで待つ。
				dtLastConn = DateTime.Now;
				// Here the fixed wait is 105 seconds rather than 120. The next call again goes to
				// base, skipping this class's extra 60 seconds.
				Thread.Sleep( 105 * 1000 );
				nRet = base.WaitForEndofUpdateFirmware( iPAddr, nHttpPortNo, strUserName, strPassword );
				if( false == DeviceCtrl.IsSuccess( nRet ) ) {
					return nRet;
				}

				var dtStartReboot = DateTime.Now;
				var timeSpanWaitRebootByImageSet = dtStartReboot - dtLastConn;
				System.Diagnostics.Debug.WriteLine( string.Format( "{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}",
					DateTime.Now.ToString(), strIP, timeSpanWaitRebootByImageSet.ToString() ) );

				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiSuccess, DeviceCtrl.ERR_NO_ERROR );
			} catch( AdminConsoleException aEx ) {
				// アプリケーション層の例外
				acEx = aEx; // Ver.1.1 catch句では使わない
				// Returns the code carried by any exception thrown inside this method.
				nRet = acEx.ErrorCode; // 「nHttpState」には、HTTP状態値が入るのでおかしい
				System.Diagnostics.Debug.WriteLine( string.Format( "IP:{0} UpdateSetdataPics:{1}", strIP, acEx.ToString() ) );
				SharedInstance.AppLog.Write( acEx.ToString() );
			} catch( Exception eEx ) {
				// その他の.Net例外
				ex = eEx;
				// 本例外は、カメラに処理が到達した場合の例外であるため、ErrClsCommon
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiUpload, DeviceCtrl.eErrDetail.ERR_COMMON_ERROR );
				System.Diagnostics.Debug.WriteLine( string.Format( "IP:{0} UpdateSetdataPicsError:{1}", strIP, ex.ToString() ) );
				SharedInstance.AppLog.Write( ex.ToString() );
			} finally {
				//nop
			}           // finally
			return nRet;
		}

		/// <summary>DownloadFileS2</summary>
		private int DownloadFile_S2( System.Net.IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword,
			string strWinSavePath, string strWinSaveFileName, int nType )
		{
			// Always true, so the save-folder checks always run.
			bool bNeedsCgiFile = true; // 拡張子のついていないファイルのダウンロードを許可する
										// 戻り値用
			int nRet = DeviceCtrl.ERR_NO_ERROR;
			ProtocolHttp httpCtrl = new ProtocolHttp( ipAddr, nHttpPortNo, strUserName, strPassword );  // http
			WebResult webRes = null;            // CGIを実行して得られるHTTPレスポンス
			string strSavePath = string.Empty;  // 保存先フルパス
			AdminConsoleException aEx = null;           // アプリ独自の管理例外
			Exception ex = null;            //< その他の.Net例外
			FileCtrl fileCtrl = null;           // File Writing用
			string strHttpRes = string.Empty;   // HTTPレスポンスの詳細(エラーとか) 未使用

			try {
				// (1)事前チェック＞引数,接続状態etc
				if( bNeedsCgiFile ) {
					// 保存先のチェック
					if( String.IsNullOrEmpty( strWinSavePath ) ) {
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_DLFILE_NO_LOCAL_DIR ) );
					}
					if( !Directory.Exists( strWinSavePath ) ) {
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_DLFILE_NO_LOCAL_DIR ) );
					}
				}
				// 通常のCGIの場合ここを通過せず、UCのCGIの時ここを通過することになった
				if( null == ipAddr ) {
					throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_DLFILE_NO_LOCAL_DIR ) );
				} else {
					// Records the address in m_IPAddress as a side effect.
					m_IPAddress = ipAddr;
				}
				//
				fileCtrl = new FileCtrl();

				// 60-second timeouts and 3 retries 3000 ms apart, as in the class above.
				httpCtrl.TimeoutSend = httpCtrl.TimeoutRecv = 60000; // タイムアウトを読む(C#の場合は直接ここに数値を入れておく)
				httpCtrl.RetryCnt = 3;
				httpCtrl.RetryInterval = 3000; // リトライまでのスリープタイム

				int nHttpState = -1;
				strHttpRes = string.Empty;

				//（２）ターゲットとなるURIの取得
				if( 0 == nType ) // CGI
				{
					// Only nType 0 issues a GET; the file is saved as folder plus name plus .pcs.
					webRes = httpCtrl.HttpGet( "/cgi-bin/data_download?kind=setupdata", ProtocolHttp.ResponseTypes.IGNORE_CHARSET );
					strSavePath = String.Format( "{0}.pcs", strWinSaveFileName );
					strSavePath = Path.Combine( strWinSavePath, strSavePath );
				}
				// 状態チェック
				if( false == httpCtrl.IsSuccess( webRes.StatusCode ) ) {
					throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, webRes.StatusCode ) );
				}
				// （３）保存
				if( null != webRes.ResponseByteArray ) {
					nRet = fileCtrl.Save( webRes.ResponseByteArray, strSavePath );
					if( false == FileCtrl.IsSuccess( nRet ) ) {
						// ファイル保存失敗
						throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, FileCtrl.GetDllErrDetail( nRet ) ) );
					}
				}

				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiSuccess, DeviceCtrl.ERR_NO_ERROR );
			} catch( AdminConsoleException aEx2 ) {
				// 管理層(=この層)で作った管理例外
				aEx = aEx2; // Ver.1.1 catch句では使用しなくなった
				SharedInstance.AppLog.Write( aEx.ToString() );
				nRet = aEx.ErrorCode;
			} catch( Exception eEx ) {
				// その他の.Net例外
				ex = eEx; // Ver.1.1 catch句では使用しなくなった
				SharedInstance.AppLog.Write( ex.ToString() );
				// Generic download error for any unexpected exception.
				nRet = DeviceCtrl.MakeDllRetCode( DeviceCtrl.eErrClasses.ErrClsCgiDownload, DeviceCtrl.eErrDetail.ERR_COMMON_ERROR );
			} finally {
				//nop
			}           // finally

			return nRet;
		}
	}

	#region NF28x version 2.30以降の変更点

	//***************************************************************************
	// NF28x クラス  v15.10 R7.08.10 /version(2.21)
	//***************************************************************************
	/// <summary>NF28x最新仕様クラスです。</summary>
	public class CamCtrlNF28xLatest : CamCtrlNF28x
	{

		/// <summary>(オーバーライド)</summary>
		public CamCtrlNF28xLatest()
		{
		}

		/// <summary>(オーバーライド)「setdata」アップロードシーケンスSEQ_UPLOAD_CGITBL_BASIC</summary>
		protected override void CreateUploadCgiSequence()
		{
			// The base table is built first, so the entry added afterwards can be placed relative
			// to it.
			base.CreateUploadCgiSequence();
			// Builds one Basic group with a single entry: kind CamCgiIpEasyValidTime, error class
			// ErrClsCgiEasyIpSet, and CreateCgiTextBasicIpEasyValidTime as the text builder. The
			// group is inserted at index 0, ahead of every group the base added.
			CgiCamInfo[] caCgiCamInfoUploadGroupBasic = {
				// IP_EASY_VALID_TIME
				new CgiCamInfo(
					eCGIKinds.CamCgiIpEasyValidTime, false, DeviceCtrl.eErrClasses.ErrClsCgiEasyIpSet, CreateCgiTextBasicIpEasyValidTime
				),
			};
			//
			base.m_CgiCamGroupKindTable.Insert( 0, new CgiCamGroupKind( CamCtrl.UploadGroupType.Basic, caCgiCamInfoUploadGroupBasic ) );
		}

		/// <summary>(override)基本情報グループの送信文字列を生成するメソッド</summary>
		/// <param name="deviceProperty">接続しているカメラのプロパティ情報</param>
		/// <param name="strCGITexts">送信ストリング</param>
		/// <returns>基底クラスの処理結果</returns>
		protected override int CreateCgiTextBasicIpEasyValidTime( SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts )
		{
			// 基底クラスの処理
			return base.CreateCgiTextBasicIpEasyValidTime( deviceProperty, ref strCGITexts );
		}

	}

	#endregion
}
