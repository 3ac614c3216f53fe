/*
 * Controls an SF342 camera over HTTP CGI and FTP, building on the NP502 camera control it
 * inherits. Settings text held by the console contains lines shaped KEY,"value".
 * Setdata1ParamToUpload and Setdata2ParamToUpload parse that text into parallel queues of CGI
 * calls, and UploadSetdata1 and UploadSetdata2 replay the queues against the camera as GET or
 * POST; the second path can wait for a reboot after a network speed change. UploadFTPInfo and
 * GetFTPInfo move a setup file to and from the camera over FTP, opening the camera's FTP port
 * through HTTP when needed and closing it again in their finally blocks. The CreateCgiText
 * overrides add model-specific CGI lines, and ChangeToMpegH264CGI rewrites the inherited name
 * tables that the base builders read, so it must run before them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// カメラ制御：i-PROカメラ[SF342]用
    /// </summary>
	public class CamCtrlSF342 : CamCtrlNP502
	{
		#region 変数など
		/// <summary>カメラ種別情報(i-PROカメラ:SF342)</summary>
		public override int ModelNo{ get{ return (int)DeviceCtrl.ModelNoIndex.SF342; } }

		/// <summary>
		/// CGI画質調整テーブル
		/// </summary>
		private static string[] IMAGE_ADJUST_342_TBL = {
													  "WHITEBAL"	// ホワイトバランス
													  , "APERTURE"	// 輪郭強調
													  , "SENSITIVITY"	// スローシャッターモード
													  , "BLC"		// BLC
													  , "ALCELC"	// 自動輝度調整
													  , "WDR"		// WDR
													  , "SHUTTER"	// シャッター速度
													  , "AGC"		// アナログゲイン
													  , "DNR"		// デジタルノイズリダクション
													  , "CHROMA"	// カラーモード
													  , "PEDESTAL"	// 白レベル
													  , "BW,"		// 白黒
													  , "BWLEVEL"	// 白黒検出レベル
													  , "BWTIME"	// 白黒切替待機時間
													  , "DARKCOMP"	// 暗部補正
													  , "RVOL"		// RGB調整 赤
													  , "BVOL"		// RGB調整 青
													  , "FACESD"	// 顔検出連動SD解像度
													  };

		/// <summary>
		/// CGI画質調整パラメータテーブル
		/// </summary>
		private static string[] IMAGE_ADJUST_PARAM_342_TBL = {
													  "whitebalance"		// ホワイトバランス
													  , "sharpness"			// 輪郭強調
													  , "slowshutter"		// スローシャッターモード
													  , "blc"				// BLC
													  , "alc_elc"			// 自動輝度調整
													  , "sd"				// WDR
													  , "shutter"			// シャッター速度
													  , "agc"				// アナログゲイン
													  , "dnr"				// デジタルノイズリダクション
													  , "chroma"			// カラーモード
													  , "pedestal"			// 白レベル
													  , "black_white"		// 白黒
													  , "black_white_level"	// 白黒検出レベル
													  , "black_white_time"	// 白黒切替待機時間
													  , "dark_revise"		// 暗部補正
													  , "rvol"				// RGB調整 赤
													  , "bvol"				// RGB調整 青
													  , "sd_face"			// 顔検出連動SD解像度
													  };

		/// <summary>
		/// CGI画質調整テーブル（特殊項目用）
		/// </summary>
		private static string[] IMAGE_ADJUST_342_TBL2 = {
													  "CGI_IMAGE_ADJUST_MASKAREA"		// マスク値データ
													  };
		/// <summary>
		/// CGI画質調整パラメータテーブル（特殊項目用）
		/// </summary>
		private static string[] IMAGE_ADJUST_PARAM_342_TBL2 = {
													  "mask=set&maskarea"				// マスク値データ
													  };

		/// <summary>
		/// CGIプライバシーゾーンテーブル
		/// </summary>
		private static string[] PRIVACYMODE_342_TBL = {
													  "PRVULX1"		// プライバシーゾーン 1 始点 x 座標
													  , "PRVULY1"	// プライバシーゾーン 1 始点 y 座標
													  , "PRVBRX1"	// プライバシーゾーン 1 終点 x 座標
													  , "PRVBRY1"	// プライバシーゾーン 1 終点 y 座標
													  , "PRVULX2"	// プライバシーゾーン 2 始点 x 座標
													  , "PRVULY2"	// プライバシーゾーン 2 始点 y 座標
													  , "PRVBRX2"	// プライバシーゾーン 2 終点 x 座標
													  , "PRVBRY2"	// プライバシーゾーン 2 終点 y 座標
													  , "PRVMODE1"	// プライバシーゾーン 1 色設定
													  , "PRVMODE2"	// プライバシーゾーン 2 色設定
													  };
		/// <summary>
		/// CGIプライバシーゾーンパラメータテーブル
		/// </summary>
		private static string[] PRIVACYMODE_PARAM_342_TBL = {
													  "area1_ulx"		// プライバシーゾーン 1 始点 x 座標
													  , "area1_uly"		// プライバシーゾーン 1 始点 y 座標
													  , "area1_brx"		// プライバシーゾーン 1 終点 x 座標
													  , "area1_bry"		// プライバシーゾーン 1 終点 y 座標
													  , "area2_ulx"		// プライバシーゾーン 2 始点 x 座標
													  , "area2_uly"		// プライバシーゾーン 2 始点 y 座標
													  , "area2_brx"		// プライバシーゾーン 2 終点 x 座標
													  , "area2_bry"		// プライバシーゾーン 2 終点 y 座標
													  , "zone1_display"	// プライバシーゾーン 1 色設定
													  , "zone2_display"	// プライバシーゾーン 2 色設定
													  };
		/// <summary>
		/// CGI動体検知エリアパラメータテーブル
		/// </summary>
		private static string[] VMDAREA_342_TBL = {
													  "VMDULX1"						// 動体検知座標 1 始点 x 座標
													  , "VMDULY1"					// 動体検知座標 1 始点 y 座標
													  , "VMDBRX1"					// 動体検知座標 1 終点 x 座標
													  , "VMDBRY1"					// 動体検知座標 1 終点 y 座標
													  , "VMDULX2"					// 動体検知座標 2 始点 x 座標
													  , "VMDULY2"					// 動体検知座標 2 始点 y 座標
													  , "VMDBRX2"					// 動体検知座標 2 終点 x 座標
													  , "VMDBRY2"					// 動体検知座標 2 終点 y 座標
													  , "VMDULX3"					// 動体検知座標 3 始点 x 座標
													  , "VMDULY3"					// 動体検知座標 3 始点 y 座標
													  , "VMDBRX3"					// 動体検知座標 3 終点 x 座標
													  , "VMDBRY3"					// 動体検知座標 3 終点 y 座標
													  , "VMDULX4"					// 動体検知座標 4 始点 x 座標
													  , "VMDULY4"					// 動体検知座標 4 始点 y 座標
													  , "VMDBRX4"					// 動体検知座標 4 終点 x 座標
													  , "VMDBRY4"					// 動体検知座標 4 終点 y 座標
													  , "VMDAREA"						// 動体検知座標 設定 1
													  , "VMDAREA2"					// 動体検知座標 設定 2
													  , "VMDAREA3"					// 動体検知座標 設定 3
													  , "VMDAREA4"					// 動体検知座標 設定 4
													  , "VMDSTATUS1"					// 動体検知動作状態 動作状態 1
													  , "VMDSTATUS2"					// 動体検知動作状態 動作状態 2
													  , "VMDSTATUS3"					// 動体検知動作状態 動作状態 3
													  , "VMDSTATUS4"					// 動体検知動作状態 動作状態 4
													  , "VMDSENSE"					// 動体検知座標 検知感度 1
													  , "VMDSENSE2"					// 動体検知座標 検知感度 2
													  , "VMDSENSE3"					// 動体検知座標 検知感度 3
													  , "VMDSENSE4"					// 動体検知座標 検知感度 4
													  , "VMDLIGHTC"					// 動体検知座標 明るさ補正無効
													  };
		/// <summary>
		/// CGI動体検知エリアパラメータテーブル
		/// </summary>
		private static string[] VMDAREA_PARAM_342_TBL = {
													  "area1_ulx"		// 動体検知座標 1 始点 x 座標
													  , "area1_uly"		// 動体検知座標 1 始点 y 座標
													  , "area1_brx"		// 動体検知座標 1 終点 x 座標
													  , "area1_bry"		// 動体検知座標 1 終点 y 座標
													  , "area2_ulx"		// 動体検知座標 2 始点 x 座標
													  , "area2_uly"		// 動体検知座標 2 始点 y 座標
													  , "area2_brx"		// 動体検知座標 2 終点 x 座標
													  , "area2_bry"		// 動体検知座標 2 終点 y 座標
													  , "area3_ulx"		// 動体検知座標 3 始点 x 座標
													  , "area3_uly"		// 動体検知座標 3 始点 y 座標
													  , "area3_brx"		// 動体検知座標 3 終点 x 座標
													  , "area3_bry"		// 動体検知座標 3 終点 y 座標
													  , "area4_ulx"		// 動体検知座標 4 始点 x 座標
													  , "area4_uly"		// 動体検知座標 4 始点 y 座標
													  , "area4_brx"		// 動体検知座標 4 終点 x 座標
													  , "area4_bry"		// 動体検知座標 4 終点 y 座標
													  , "area1_th"		// 動体検知座標 設定 1
													  , "area2_th"		// 動体検知座標 設定 2
													  , "area3_th"		// 動体検知座標 設定 3
													  , "area4_th"		// 動体検知座標 設定 4
													  , "area1_state"	// 動体検知動作状態 動作状態 1
													  , "area2_state"	// 動体検知動作状態 動作状態 2
													  , "area3_state"	// 動体検知動作状態 動作状態 3
													  , "area4_state"	// 動体検知動作状態 動作状態 4
													  , "area_sens"		// 動体検知座標 検知感度 1
													  , "area_sens2"	// 動体検知座標 検知感度 2
													  , "area_sens3"	// 動体検知座標 検知感度 3
													  , "area_sens4"	// 動体検知座標 検知感度 4
													  , "suspend_ld"	// 動体検知座標 明るさ補正無効
													  };
		/// <summary>セットアップファイル格納フォルダ名</summary>
		protected string m_SetupFolerName;
		/// <summary>再設定アップロードセットアップファイル名</summary>
		protected string m_NewSetupFileName;
		/// <summary>再設定アップロードセットアップファイル名</summary>
		public string CurSetupFileName { get { return m_CurSetupFileName; } }
		/// <summary>セットアップファイル格納フォルダー名</summary>
		public string SetupFolerName { get { return m_SetupFolerName; } }
		/// <summary>出力セットアップファイル名</summary>
		public string NewSetupFileName { get { return m_NewSetupFileName; } }
		#endregion

        #region コンストラクタ・デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
		public CamCtrlSF342()
		{
			// Only two fields are set here. If that ever throws, the inherited resources are
			// released with Dispose(true) and the exception is rethrown, so the caller never
			// receives a half-built controller.
			try
			{
                // 各要素 初期化
                m_NewSetupFileName = "sp306setup.dat";		// 出力セットアップファイル名
				// UploadFTPInfo changes into this folder before sending NewSetupFileName, so the
				// escaped literal is the single path C:\ on the camera side.
				m_SetupFolerName = "C:\\";					// セットアップファイル格納フォルダ

			}
			catch (Exception)
			{
				//失敗した場合
				base.Dispose(true);
				throw;
			}
		}

        #endregion

		#region カメラ制御プロパティ

        /// <summary>
        /// セットアップファイルダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="strWinSavePath"> ダウンロードファイル格納先 （ドライブ含むフルパス名） </param>
        /// <returns>エラーコード</returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath)
		{
			// DLLの返値
			int nRet;
			string szWinSaveFileName;

			// The file is saved under the name held in m_CurSetupFileName, which CurSetupFileName
			// exposes read-only. Both overloads here pass false as the fourth argument of the
			// inherited four-argument overload and return its code unchanged.
			szWinSaveFileName = m_CurSetupFileName;

			// セットアップファイルをダウンロード
			nRet = DownloadSetupFile(ipAddr, strWinSavePath, szWinSaveFileName, false);
			return nRet;
		}


		/// <summary>
		/// セットアップファイルダウンロード
		/// </summary>
		/// <param name="ipAddr">カメラIP</param>
        /// <param name="strWinSavePath"> ダウンロードファイル格納先 （ドライブ含むフルパス名） </param>
        /// <param name="strWinSaveFileName"> ダウンロードファイル名 </param>
        /// <returns>エラーコード</returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
		{
			// DLLの返値
			int nRet;

			// セットアップファイルをダウンロード
			nRet = DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
			// Same delegation as the two-argument overload, except that the caller chooses the
			// saved file name.
			return nRet;
		}

		#endregion

		#region アップロード処理関連

        /// <summary>
        /// 付加情報のアップロード（付加情報設定1　GET）
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="strSetData">設定情報</param>
        /// <returns>エラーコード</returns>
        public override int UploadSetdata1(System.Net.IPAddress ipAddr, string strSetData)
		{
			// nRet carries the result through try, catch and finally, so the finally block labels
			// the run OK or NG from the same value that is returned.
			int nRet = 0;
			string strWork = string.Empty;
			int nCGILength;
			// The three arrays start empty and are filled in parallel by Setdata1ParamToUpload:
			// entry i of each gives the method flag, CGI path and parameter string of one call. If
			// nothing was parsed they stay empty and the loop below sends nothing, which still
			// counts as success.
			int[] icgihttpMethod = { };
			string[] strcgiName = { };
			string[] strcgiParm = { };
			WebResult webresult = null;
			string strGETCGI = String.Empty;
			ProtocolHttp protocolhttp;
			AdminConsoleException phshttpexception = null;
			Exception exception = null;
			// Start time for the elapsed-seconds line written in finally.
			DateTime _sttTime = DateTime.Now;

			try
			{
				// 付加情報から各パラメータ部分を取得する
				nRet = Setdata1ParamToUpload(strSetData, ref icgihttpMethod, ref strcgiName, ref strcgiParm);
				// A failure code from the parser is raised as an AdminConsoleException, so the
				// matching catch logs it and returns that same code.
				if (!DeviceCtrl.IsSuccess(nRet))
				{
					throw new AdminConsoleException(nRet);
				}

				// Credentials and port come from the inherited admin settings. One ProtocolHttp is
				// built and reused for every queued call.
				string strPassword = this.m_strAdminPassword;			//AdminPw
				string strUsername = this.m_strAdminUserName;			//USER_AUTH_ID
				int nAuthPortNo = this.m_nHttpPortNo;		// HTTPポート番号

				// プロトコル(HTTP)のアドレスを取得する
				protocolhttp = new ProtocolHttp(ipAddr, nAuthPortNo, strUsername, strPassword);

				// CGIの文字列を行分割してセットしていく ここから
				nCGILength = strcgiName.Length;
				// Calls run in queue order and the loop returns at the first failure. Later
				// commands are then never sent, and commands that already succeeded stay applied
				// on the camera.
				for (int i = 0; i < nCGILength; i++)
				{
					// A method flag equal to 1 selects POST, with strWork (always empty here) and
					// the parameter string handed to HttpPost; any other value selects GET with
					// the parameters appended after a question mark.
					if (1 == icgihttpMethod[i])
					{
						int nStatusCode = -1;
						string szResString = string.Empty;

						// HTTP通信ポスト
						nRet = protocolhttp.HttpPost(strcgiName[i], strWork, strcgiParm[i], ref nStatusCode, ref szResString);
						// エラーの場合は、CGIのURLをログ出力
						if (!protocolhttp.IsSuccess(nRet))
						{
							// On a POST failure the URI, CGI path, parameters, HTTP status,
							// response text and last OS error are logged, and the code returned by
							// HttpPost is wrapped as an HTTP error.
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
								, protocolhttp.UriText
								, strcgiName[i]
								, strcgiParm[i]
								, nStatusCode
								, szResString
								, protocolhttp.LastOsError)
							);

							nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, nRet);
							return nRet;
						}
					}
					else
					{
						// CGI文字列=カメラIPアドレス,CGI上位部,CGI下位部
						strGETCGI = string.Format("{0}?{1}", strcgiName[i], strcgiParm[i]);

						// For a GET, a path /cgi-bin/privacymode with parameter string P is
						// requested as /cgi-bin/privacymode?P, and the response is read as a
						// string.
						webresult = protocolhttp.HttpGet(strGETCGI, ProtocolHttp.ResponseTypes.ResponseString);
						// For GET the HTTP status code itself is logged and wrapped into the
						// returned error code, unlike POST, which wraps the HttpPost return value.
						if (!protocolhttp.IsSuccess(webresult.StatusCode))
						{
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
								, protocolhttp.UriText
								, strcgiName[i]
								, strcgiParm[i]
								, webresult.StatusCode
								, webresult.ResponseString
								, protocolhttp.LastOsError)
							);

							nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, webresult.StatusCode);
							return nRet;
						}
					}
				}
				// CGIの文字列を行分割してセットしていく ここまで
				
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException phse)
			{
				// AdminConsoleException keeps its own error code, so a parser failure reaches the
				// caller unchanged.
				phshttpexception = phse;
				WriteAppLog(phshttpexception);
				nRet = phshttpexception.ErrorCode;
			}
			catch (Exception ex)
			{
				// Any other exception, such as one thrown while building the connection, is
				// reported as an HTTP error with CheckBackLog after being written to the
				// application log.
				exception = ex;
				WriteAppLog(exception);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				string szResult;
				// The finally block runs on every exit, including the early returns inside the
				// loop, so each attempt writes exactly one timing line to the debug output.
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
			}

			return nRet;
		}

        /// <summary>
        /// FTP情報のアップロード
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="getsyscfgData">更新するsyssetup.datのデータ</param>
        /// <param name="strFileDataAll">syssetup.datを除く全セットアップファイルのデータ</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>エラーコード</returns>
        public override int UploadFTPInfo(System.Net.IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			ProtocolHttp protocolhttp;
			ProtocolFtpExt lpFTPDataExt = null;
			AdminConsoleException phshttpexception = null;
			Exception exception = null;
			string szWork = string.Empty;
			string szFileName = string.Empty;
			// Set only when this method fetched the network info itself. The finally block closes
			// the FTP port only in that case; when the caller supplies camNwInfo, port handling
			// stays with the caller.
			bool bOpenPortUpload = false;

			// プロトコル(HTTP)のアドレスを取得する
			protocolhttp = new ProtocolHttp(ipAddr, (int)this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);

			DateTime _sttTime = DateTime.Now;

			try
			{

				// 設定データをすべて保存している本プロジェクトのデータフォルダ
				szWork = String.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()));
				if (!Directory.Exists(szWork))
				{
					Directory.CreateDirectory(szWork);
				}

				// sp306setup.datの作成（Cドライブのルート直下にアップロードする）
				szFileName = String.Format(szWork + @"\" + this.NewSetupFileName);
				// An existing file with this name is uploaded as it stands. A new one is written
				// from getsyscfgData only when none exists, and a null getsyscfgData yields an
				// empty file.
				if (!File.Exists(szFileName))
				{
					System.IO.FileStream wfp_ = new System.IO.FileStream(szFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);

					if (null != getsyscfgData)
					{
						//カメラから取得したsyssetup.datをsp306setup.datに書く
                        for (int count = 0; count < getsyscfgData.Length; count++)
						{
							// Bytes are copied one at a time, in their original order.
							wfp_.WriteByte(getsyscfgData[count]);
						}
					}

					// The stream is closed before the FTP upload reads the same path.
					wfp_.Close(); //ファイルクローズ
				}

				// With no network info from the caller, it is downloaded here. If the camera does
				// not already allow FTP, its FTP port is opened through HTTP first.
				if (null == camNwInfo)
				{
					// ネットワーク情報を取得した後に、Ftpへのアクセスを終了しなかったことを示す
					bOpenPortUpload = true;
					// ネットワーク情報のインスタンスを作成
					camNwInfo = new CamNetworkInfo();

					// ネットワーク情報の取得
					nRet = camNwInfo.DownloadNetworkInfo(protocolhttp);
					if (!DeviceCtrl.IsSuccess(nRet))
					{
						throw new AdminConsoleException(
									DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetCamNetworkInfoErr, nRet)
									);
					}

					// Ftpのポートを開けてください
					if (!camNwInfo.CanAccessFtp)
					{
						// A failed port open aborts with RetCamPortErr wrapping the code from
						// OpenPort.
						nRet = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, protocolhttp, string.Empty);
						if (!DeviceCtrl.IsSuccess(nRet))
						{
							throw new AdminConsoleException(
								DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetCamPortErr, nRet)
								);
						}
					}
				}

				// FTP通信初期化
				lpFTPDataExt = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
				// FTP login uses the same admin user and password as HTTP, on FtpPortNo.
				nRet = lpFTPDataExt.Connect();	 // ポート開け
				if (!lpFTPDataExt.IsSuccess(nRet))
				{
					throw new AdminConsoleException(
								DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetFtpErrConnect, nRet)
								);
				}

				// フォルダ移動「C:¥」
				nRet = lpFTPDataExt.ChangeDirectory(this.SetupFolerName); // ディレクトリ移動
				// A change-directory failure aborts with a real-command FTP error unless its code
				// is 550. On 550 the connection is dropped and the upload below is still
				// attempted.
				if (!lpFTPDataExt.IsSuccess(nRet))
				{
					if (550 != nRet)
					{// 550は未移動扱い
						throw new AdminConsoleException(
								DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetFtpErrRealCmd, nRet)
								);
					}
					else
					{
						// フォルダ移動で切断されるので切断しておく
						lpFTPDataExt.Disconnect();		// ポート閉じ
					}
				}

				// セットアップファイルのアップロード
				nRet = lpFTPDataExt.UploadFile(szFileName, this.NewSetupFileName); // アップロード
				// An upload failure is logged, the connection is closed, and RetFtpUploadErr with
				// the FTP code is returned. The finally block still runs after this return and
				// deletes the work file.
				if (!lpFTPDataExt.IsSuccess(nRet))
				{
					SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), nRet));
					lpFTPDataExt.Disconnect();		// ポート閉じ

					// The FTP port is closed here whenever the camera did not allow FTP on its
					// own. This uses camNwInfo whether it came from the caller or was fetched
					// above.
					if (!camNwInfo.CanAccessFtp)
					{
						ClosePort(DeviceCtrl.UriSchemes.Ftp, protocolhttp, string.Empty);
					}

					return DeviceCtrl.MakeDllRetCode( (int)DeviceCtrl.RetKinds.RetFtpUploadErr, nRet);
				}

				// The connection is closed before waiting, because the camera restarts after
				// taking the setup file.
				lpFTPDataExt.Disconnect();		// ポート閉じ

				// The SF342 WaitForReboot below polls the abort flag for about 60 seconds and then
				// runs the inherited wait.
				WaitForReboot();

				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException phse)
			{
				phshttpexception = phse;
				WriteAppLog(phshttpexception);
				nRet = phshttpexception.ErrorCode;
			}
			catch (Exception ex)
			{
				exception = ex;
				WriteAppLog(exception);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				// ポート閉じ
				if ((null != lpFTPDataExt) && (true == lpFTPDataExt.IsConnected))
				{
					// A connection left open by an exception is closed here.
					lpFTPDataExt.Disconnect();
				}

				// Ftpアクセスのためにポートを開け後に、Ftpへのアクセスを終了していなければ、
				// ポートを閉じる
				if (true == bOpenPortUpload)
				{
					// The port is closed only if this call fetched the network info, the camera
					// needed an opened port, and element 1 of the inherited m_OpenedPortStateArry
					// is set. A close failure replaces nRet with RetCamPortCloseErr.
					if (null != camNwInfo)
					{
						if (false == camNwInfo.CanAccessFtp)
						{
							// Ftpのポートを開けていれば、ポートを閉じる
							if (true == m_OpenedPortStateArry[1])
							{
								int iRetOfWork = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, protocolhttp, string.Empty);
								if (!DeviceCtrl.IsSuccess(iRetOfWork))
								{
									nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetCamPortCloseErr, iRetOfWork);
								}
							}
						}
					}
				}

				//--------------------------------------------------------
				// ワークファイルを削除するので、最後にここでファイルを消している
				if (!string.IsNullOrEmpty(szFileName) && (File.Exists(szFileName) == true))
				{
					// The temporary setup file is deleted whether the upload succeeded or not. Its
					// folder is removed only when it has become empty.
					File.Delete(szFileName);
					if ((Directory.Exists(szWork) == true) && (Directory.GetFileSystemEntries(szWork).Length == 0))
					{
						Directory.Delete(szWork);
					}
				}

				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
			}

			return nRet;
		}

        /// <summary>
        /// 付加情報のアップロード（付加情報設定2　GET＋POST）
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="strSetData">設定情報</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>エラーコード</returns>
        public override int UploadSetdata2(System.Net.IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			string strWork = string.Empty;
			int nCGILength;
			int[] icgihttpMethod = { };
			string[] strcgiName = { };
			string[] strcgiParm = { };
			WebResult webresult = null;
			string strGETCGI = String.Empty;
			ProtocolHttp protocolhttp;
			AdminConsoleException phshttpexception = null;
			Exception exception = null;
			// breboot is filled in parallel with the CGI arrays; entry i tells whether command i
			// makes the camera restart.
			bool[] breboot = { };
			DateTime _sttTime = DateTime.Now;

			try
			{
				// 付加情報から各パラメータ部分を取得する
				nRet = Setdata2ParamToUpload(strSetData, ref icgihttpMethod, ref strcgiName, ref strcgiParm, ref breboot, camNwInfo);
				// camNwInfo is passed on, so the parser can leave out the speed command when the
				// camera already runs at the requested speed.
				if (!DeviceCtrl.IsSuccess(nRet))
				{
					throw new AdminConsoleException(nRet);
				}

				string strPassword = this.m_strAdminPassword;			// AdminPw
				string strUsername = this.m_strAdminUserName;			// USER_AUTH_ID
				int nAuthPortNo = this.m_nHttpPortNo;		// HTTPポート番号

				// プロトコル(HTTP)のアドレスを取得する
				protocolhttp = new ProtocolHttp(ipAddr, nAuthPortNo, strUsername, strPassword);

				// CGIの文字列を行分割してセットしていく ここから
				nCGILength = strcgiName.Length;
				// Same replay loop as UploadSetdata1, with a reboot wait after each command
				// flagged in breboot.
				for (int i = 0; i < nCGILength; i++)
				{
					if (1 == icgihttpMethod[i])
					{
						int nStatusCode = -1;
						string szResString = string.Empty;

						// HTTP通信ポスト
						nRet = protocolhttp.HttpPost(strcgiName[i], strWork, strcgiParm[i], ref nStatusCode, ref szResString);
						// エラーの場合は、CGIのURLをログ出力
						if (!protocolhttp.IsSuccess(nRet))
						{
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
								, protocolhttp.UriText
								, strcgiName[i]
								, strcgiParm[i]
								, nStatusCode
								, szResString
								, protocolhttp.LastOsError)
							);

							nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, nRet);
							return nRet;
						}

						// i-PROカメラはイーサネット設定の通信速度変更でカメラの再起動が発生する。
						// このためカメラと通信できなくなるので、再起動を待つ。
						if (true == breboot[i])
						{
							// 再起動を待つ
							WaitForReboot();
						}
					}
					else
					{
						// CGI文字列=カメラIPアドレス,CGI上位部,CGI下位部
						strGETCGI = String.Format("{0}?{1}", strcgiName[i], strcgiParm[i]);

						// GET requests are built the same way as in UploadSetdata1: path, question
						// mark, parameter string.
						webresult = protocolhttp.HttpGet((strGETCGI), ProtocolHttp.ResponseTypes.ResponseString);
						if (!protocolhttp.IsSuccess(webresult.StatusCode))
						{
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
								, protocolhttp.UriText
								, strcgiName[i]
								, strcgiParm[i]
								, webresult.StatusCode
								, webresult.ResponseString
								, protocolhttp.LastOsError)
							);

							nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, webresult.StatusCode);
							return nRet;
						}

						// A flagged GET waits the same way. The wait happens only after the
						// command succeeded, because any failure returns first.
						if (true == breboot[i])
						{
							// 再起動を待つ
							WaitForReboot();
						}
					}
				}
				// CGIの文字列を行分割してセットしていく ここまで

				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException phse)
			{
				phshttpexception = phse;
				WriteAppLog(phshttpexception);
				nRet = phshttpexception.ErrorCode;
			}
			catch (Exception ex)
			{
				exception = ex;
				WriteAppLog(exception);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
			}

			return nRet;
		}
		#endregion

		#region 取得処理関連

        /// <summary>
        /// ファームウェア更新の終了を待つ
        /// </summary>
        /// <param name="iPAddress">カメラIPアドレス</param>
        /// <param name="httpPortNo">カメラポート番号</param>
        /// <param name="userName">カメラユーザー名</param>
        /// <param name="password">カメラパスワード</param>
        /// <returns>エラーコード</returns>
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// A fixed 60-second pause comes before the inherited wait. This call therefore blocks
			// for at least one minute, and the abort flag is not checked during that pause.
			System.Threading.Thread.Sleep(60000);				// 60秒
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}

        /// <summary>
        /// 再起動をするのに必要な時間待つ
        /// </summary>
        /// <returns>エラーコード</returns>
        protected override int WaitForReboot()
		{
			// Waits about 60 seconds in one-second steps, checking the static CamCtrl.m_IsAbort
			// flag before each step, so an abort is noticed within a second.
			int ntryCount = 0;
			do
			{
				if (true == CamCtrl.m_IsAbort)
				{
					Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF342)");
					// On abort, AbortCommand is returned right away and the inherited wait is
					// skipped.
					return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetErrorCode.AbortCommand);
				}

				System.Threading.Thread.Sleep(1000);				// 1秒
				ntryCount++;
			} while (ntryCount < 60);

			// After the 60 steps, the inherited wait adds its own delay, and its result is
			// returned.
			return base.WaitForReboot();
		}

        /// <summary>
        /// デバイスCGIのCGI名テーブル確定処理を行います。
        /// コンフィグ等に設置するCGIのURLを確定します。
        /// </summary>
        protected override void CreateCgiParameterNameTable()
		{
			// No model-specific change; the inherited CGI name table is used as it is.
			base.CreateCgiParameterNameTable();
		}

        /// <summary>
        /// アップロード用コマンド順テーブル確定処理を行います。
        /// </summary>
        protected override void CreateUploadCgiSequence()
		{
			// No model-specific change; the inherited upload command order is used as it is.
			base.CreateUploadCgiSequence();
		}

		#region FTP情報取得

        /// <summary>
        /// FTPサーバー情報取得
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="strWinSavePath">取得ファイル保存先ファイルパス</param>
        /// <param name="strWinSaveFileName">取得ファイルのパス</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>エラーコード</returns>
        protected override int GetFTPInfo(IPAddress ipAddr, String strWinSavePath, String strWinSaveFileName, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			ProtocolFtpExt protocoFTP = null;
			LogInfoFtp logInfoFtp = null;
			// Codes passed to DownloadFtpFolder; only the folder branch below uses this list.
			int[] abortedConnRetCodes550 = { 550 };
			ProtocolHttp protocolhttp;
			AdminConsoleException phshttpexception = null;
			Exception exception = null;
			bool bOpenPortDownload = false;
			// Stays null unless the single-file branch runs.
			string szFtpFileName = null;

			protocolhttp = new ProtocolHttp(ipAddr, (int)this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);

			DateTime _sttTime = DateTime.Now;

			try
			{
				// logファイルの属性情報作成
				logInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");

				// The local save folder is created when missing, so callers may pass a fresh path.
				if (!Directory.Exists(strWinSavePath))
				{
					Directory.CreateDirectory(strWinSavePath);
				}

				// Same network-info and port-opening sequence as UploadFTPInfo; bOpenPortDownload
				// records that the finally block must close what was opened here.
				if (null == camNwInfo)
				{
					// ネットワーク情報を取得した後に、Ftpへのアクセスを終了しなかったことを示す
					bOpenPortDownload = true;
					// ネットワーク情報のインスタンスを作成
					camNwInfo = new CamNetworkInfo();

					// ネットワーク情報の取得
					nRet = camNwInfo.DownloadNetworkInfo(protocolhttp);
					if (!DeviceCtrl.IsSuccess(nRet))
					{
						throw new AdminConsoleException(
									DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetCamNetworkInfoErr, nRet)
									);
					}

					// Ftpのポートを開けてください
					if (!camNwInfo.CanAccessFtp)
					{
						nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, protocolhttp, string.Empty);
						if (!DeviceCtrl.IsSuccess(nRet))
						{
							throw new AdminConsoleException(
								DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetCamPortErr, nRet)
								);
						}
					}
				}

				// FTP通信初期化
				protocoFTP = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
				// FTP login uses the admin user and password on FtpPortNo.
				nRet = protocoFTP.Connect();	 // ポート開け
				if (!protocoFTP.IsSuccess(nRet))
				{
					throw new AdminConsoleException(
								DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetFtpErrConnect, nRet)
								);
				}

				// The directory change is skipped when DriveName is empty or ".", which keeps the
				// login directory. Otherwise only 550 is tolerated, and on 550 the connection is
				// dropped before the download is tried.
				if (!string.IsNullOrEmpty(logInfoFtp.DriveName) && (String.Compare(".", logInfoFtp.DriveName) != 0))
				{
					nRet = protocoFTP.ChangeDirectory(logInfoFtp.DriveName); // ディレクトリ移動
					if (!protocoFTP.IsSuccess(nRet))
					{
						if (550 != nRet)
						{// 550は未移動扱い
							throw new AdminConsoleException(
										DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetFtpErrRealCmd, nRet)
										);
						}
						else
						{
							// フォルダ移動で切断されるので切断しておく
							protocoFTP.Disconnect();		// ポート閉じ
						}
					}
				}

				// UnitType of logInfoFtp selects the transfer. Folder copies FolderName through
				// DownloadFtpFolder into SaveFolderName under strWinSavePath; any other unit type
				// downloads the single file FileName.
				if (LogInfoFtp.UnitTypes.Folder == logInfoFtp.UnitType)
				{
					nRet = DownloadFtpFolder(protocoFTP, logInfoFtp.FolderName, System.IO.Path.Combine(strWinSavePath, logInfoFtp.SaveFolderName), abortedConnRetCodes550);
					// A folder failure whose detail code is 550 is not raised, so the method goes
					// on to report success.
					if (!DeviceCtrl.IsSuccess(nRet) && (550 != DeviceCtrl.GetDllErrDetail(nRet)))
					{
						throw new AdminConsoleException(nRet);
					}
				}
				else
				{
					// The local name is the caller's name with .dat appended; for example cam01 is
					// saved as cam01.dat in strWinSavePath.
					szFtpFileName = string.Format("{0}", logInfoFtp.FileName);

					strWinSaveFileName = strWinSaveFileName + String.Format(".dat");

					nRet = protocoFTP.DownloadFile(szFtpFileName, System.IO.Path.Combine(strWinSavePath, strWinSaveFileName));
					// A download failure whose detail code is 550 is not raised, so the method
					// goes on to disconnect and report success. Any other failure is raised with
					// its code.
					if (!protocoFTP.IsSuccess(nRet) && (550 != DeviceCtrl.GetDllErrDetail(nRet)))
					{
						throw new AdminConsoleException(nRet);
					}
				}

				protocoFTP.Disconnect();
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException phse)
			{
				phshttpexception = phse;
				WriteAppLog(phshttpexception);
				nRet = phshttpexception.ErrorCode;
			}
			catch (Exception ex)
			{
				exception = ex;
				WriteAppLog(exception);
				// Unexpected exceptions here are reported as a download error rather than the HTTP
				// error used by the upload methods.
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpDownloadError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				// ポート閉じ
				if ((null != protocoFTP) && (true == protocoFTP.IsConnected))
				{
					// A connection left open by an exception is closed here.
					protocoFTP.Disconnect();
				}

				// Ftpアクセスのためにポートを開け後に、Ftpへのアクセスを終了していなければ、
				// ポートを閉じる
				if (true == bOpenPortDownload)
				{
					// The port is closed only if this call fetched the network info, the camera
					// needed an opened port, and element 1 of m_OpenedPortStateArry is set. A
					// close failure replaces nRet with RetCamPortCloseErr.
					if (null != camNwInfo)
					{
						if (false == camNwInfo.CanAccessFtp)
						{
							// Ftpのポートを開けていれば、ポートを閉じる
							if (true == m_OpenedPortStateArry[1])
							{
								int iRetOfWork = ClosePort(DeviceCtrl.UriSchemes.Ftp, protocolhttp, string.Empty);
								if (!DeviceCtrl.IsSuccess(iRetOfWork))
								{
									nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetCamPortCloseErr, iRetOfWork);
								}
							}
						}
					}
				}

				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
			}
			return nRet;
		}
		#endregion

		#region カメラ制御データ取得

        /// <summary>
        /// （付加情報設定2取得）データ取得処理
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="resData">取得データ</param>
        /// <returns>エラーコード</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
		{
			int nRet = 0;
			int nCGILength;
			int lda;
			byte[] _work;
			byte[] _work2;
			WebResult webresult = null;
			ProtocolHttp protocolhttp;
			AdminConsoleException phsexception = null;
			Exception exception = null;
			DateTime _sttTime = DateTime.Now;

			try
			{
				string strPassword = this.m_strAdminPassword;			// AdminPw
				string strUsername = this.m_strAdminUserName;			// USER_AUTH_ID
				int nAuthPortNo = this.m_nHttpPortNo;		// HTTPポート番号

				// プロトコル(HTTP)のアドレスを取得する
				protocolhttp = new ProtocolHttp(ipAddr, nAuthPortNo, strUsername, strPassword);

				//HTTP GET通信
				webresult = protocolhttp.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.ResponseString);
				// Any non-success status from the mask=start request aborts with a download error
				// that carries that status.
				if (!protocolhttp.IsSuccess(webresult.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpDownloadError, webresult.StatusCode));
				}

				// 文字列の取り出し
				String temp_data1 = string.Copy(webresult.ResponseString);
				nCGILength = 0;

				Encoding ec = Encoding.UTF8;

				// The value is the text after the 14-character marker var sMaskArea= up to the
				// next semicolon. Any quotes stay in place: a response holding var
				// sMaskArea="00FF"; yields "00FF" with its quotes.
				nCGILength = temp_data1.IndexOf("var sMaskArea=", 0);
				lda = nCGILength + 14;

				// ta first holds the index of the semicolon and then becomes the length of the
				// value between the marker and that semicolon.
				int ta = temp_data1.IndexOf(";", lda);
				ta = ta - lda;
				string value_maskarea = temp_data1.Substring(lda, ta);

				// The item takes the KEY,value shape with no trailing line break, the same shape
				// Setdata1ParamToUpload reads back for CGI_IMAGE_ADJUST_MASKAREA with its +2
				// offset.
				string strOutAdd = "CGI_IMAGE_ADJUST_MASKAREA";
				strOutAdd += "," + value_maskarea;

				// The UTF-8 bytes of the item are placed after the existing resData bytes in a new
				// array, and that array replaces resData. resData must therefore not be null on
				// entry.
				_work = new byte[ec.GetByteCount(strOutAdd)];
				_work = ec.GetBytes(strOutAdd);
				_work2 = new byte[resData.Length + _work.Length];
				for (int i = 0; i < resData.Length; i++)
				{
					_work2[i] = resData[i];
				}

				for (int i = 0; i < _work.Length; i++)
				{
					_work2[resData.Length + i] = _work[i];
				}

				resData = _work2;
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException ace)
			{
				phsexception = ace;
				WriteAppLog(phsexception);
				nRet = phsexception.ErrorCode;
			}
			catch (Exception ex)
			{
				exception = ex;
				WriteAppLog(exception);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpDownloadError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
			}
			return nRet;
		}

        /// <summary>
        /// データ取得処理
        /// </summary>
        /// <param name="ipAddr">カメラIP</param>
        /// <param name="numData">項目の数</param>
        /// <param name="addData">可変長部分の文字列</param>
        /// <param name="sizeData">可変長部分の文字列サイズ（ヘッダー込みサイズ）</param>
        /// <param name="resData">データ部分文字列</param>
        /// <returns>エラーコード</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
		{
			int nRet = 0;
			DateTime _sttTime = DateTime.Now;
			// All four outputs are set to null and success is returned; no camera request is made
			// for this model.
			try
			{
				//SX独自なので本ファイルで実装
				addData = null;	// 可変長部分の文字列へのポインタ
				sizeData = null;	//各枠のサイズの領域へのポインタ
				resData = null;	//絶対時間の記録範囲の領域へのポインタ
				numData = null;	//各枠のサイズの領域へのポインタ

				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpDownloadError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
			}
			return nRet;
		}
		#endregion

		#region アップロード・データ取得共通

        /// <summary>
        /// データ変換処理（付加情報設定1）
        /// 付加情報を各CGIに合わせた構造に変換し、構成を行う
        /// </summary>
        /// <param name="strSetData">変換するデータ</param>
        /// <param name="iCGIhttpMethod">送信内容</param>
        /// <param name="strCGIName">CGIの名称</param>
        /// <param name="strCGIParm">CGIのパラメータ</param>
        /// <returns>エラーコード</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			int nRet = 0;
			int idx, idy, icgi_idx;
			int iLen;
            // _strlist gathers name=value pairs for the group being parsed and is cleared after
            // each group. _icgilist, _strlist2 and _strlist3 are the parallel queue of method
            // flag, CGI path and parameter string handed back to the caller.
            List<string> _strlist = new List<string>();
			// Counts groups that produced commands. The caller's arrays are replaced only when it
			// is above zero; otherwise they are left as passed in.
			int icgi_exe = 0;
            List<int> _icgilist = new List<int>();
            List<string> _strlist2 = new List<string>();
            List<string> _strlist3 = new List<string>();
            AdminConsoleException phsexception = null;
            Exception exception = null;
			string strWork;
			DateTime _sttTime = DateTime.Now;

			try
			{
				// 画質調整 のデータ取得
				for (icgi_idx = 0; icgi_idx < IMAGE_ADJUST_342_TBL.Length; icgi_idx++)
				{
					// Each key in IMAGE_ADJUST_342_TBL maps by index to the parameter name in
					// IMAGE_ADJUST_PARAM_342_TBL, so the two tables must keep the same length and
					// order.
					idx = 0; idy = 0; iLen = 0;

					// BWはタグがWB別に存在するので、LFの有無を見る
					if (IMAGE_ADJUST_342_TBL[icgi_idx] == "BW,")
					{
						// The BW, key is accepted only at the start of a line, at position 0 or
						// right after a line feed, so a hit inside a longer key is skipped. The
						// search moves one character past each such hit and stops when no further
						// match exists.
						for (; ; )
						{
							if (idx > strSetData.Length) break;

							idx = strSetData.IndexOf(IMAGE_ADJUST_342_TBL[icgi_idx], idx);
							if (idx < 0) break;

							var checkdata = (idx == 0) ? "\n" : strSetData.Substring(idx - 1, 1);
							if (checkdata == "\n")
							{
								// The table key already ends in its comma, so +1 steps over only
								// the opening quote.
								idy = idx + IMAGE_ADJUST_342_TBL[icgi_idx].Length + 1;
								iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
								if (iLen < 0)
								{
									iLen = strSetData.IndexOf("\"", idy) - idy;
								}

								var segdata = strSetData.Substring(idy, iLen);
								_strlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_342_TBL[icgi_idx], segdata));
								break;
							}
							idx = idx + 1;
						}
						continue;
					}

					// Every other key uses its first occurrence anywhere in the text.
					idx = strSetData.IndexOf(IMAGE_ADJUST_342_TBL[icgi_idx], 0);
					if (idx >= 0)
					{
						// Lines are read as KEY,"value" followed by CR LF: +2 skips the comma and
						// opening quote, and -2 drops the closing quote and CR before the line
						// feed. For WDR,"1" at index 0, idy is 5, the line feed is at 8, and iLen
						// is 8-2-5=1, giving the value 1.
						idy = idx + IMAGE_ADJUST_342_TBL[icgi_idx].Length + 2;
						iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
						// With no line feed after the value, IndexOf returns -1 and iLen goes
						// negative, so the length is measured up to the next quote instead. If no
						// quote follows either, Substring throws and the catch returns
						// RetHttpError with CheckBackLog.
						if (iLen < 0)
						{
							iLen = strSetData.IndexOf("\"", idy) - idy;
						}

						strWork = strSetData.Substring(idy, iLen);
						_strlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_342_TBL[icgi_idx], strWork));
					}
				}
				// 画質調整 のデータ設定
				if (_strlist.Count > 0)
				{
					// A non-empty image group queues three commands: get_camdetail with
					// picture=detail, then image_adjust twice with the same joined parameters.
					icgi_exe++;

					// 保存コマンド順テーブルに登録
					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/get_camdetail"));
					_strlist3.Add(string.Format("{0}", "picture=detail"));

					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/image_adjust"));
					_strlist3.Add(CombainCGIParms(_strlist));

					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/image_adjust"));
					_strlist3.Add(CombainCGIParms(_strlist));

					_strlist.Clear();
				}

				// 画質調整（特殊項目：マスク値データ） のデータ取得
				for (icgi_idx = 0; icgi_idx < IMAGE_ADJUST_342_TBL2.Length; icgi_idx++)
				{
					idx = 0; idy = 0; iLen = 0;

					if (IMAGE_ADJUST_342_TBL2[icgi_idx] == "CGI_IMAGE_ADJUST_MASKAREA")
					{
						// マスク値データ（16進 6バイト8桁）
						idx = strSetData.IndexOf(IMAGE_ADJUST_342_TBL2[icgi_idx], 0);
						if (idx >= 0)
						{
							// The mask value is located with the same +2 and -2 offsets as other
							// keys.
							idy = idx + IMAGE_ADJUST_342_TBL2[icgi_idx].Length + 2;
							iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
							if (iLen < 0)
							{
								iLen = strSetData.IndexOf("\"", idy) - idy;
							}

							var str = strSetData.Substring(idy, iLen);

							System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

							// The conversion runs only for exactly 48 characters, read as six
							// groups of eight. In each group the digit at position k is shifted
							// left by 7-k and the results are summed into one byte written as two
							// lowercase hex digits, so 48 characters give 12. Example: 10000001
							// gives 128+1=129, written 81.
							if (48 == str.Length)
							{
								// 本来48桁に割り振られている「8桁を6バイト」で流してあるデータを
								// 本来の「6桁を8バイト」に変えている部分

								for (int count3 = 0; count3 < str.Length;)
								{
									int nWorkValue;
									int nWorking = 0;
									int count2 = 7;
									for (int count4 = 0; count4 < 8; count4++)
									{
										string workStr = str.Substring(count4 + count3, 1);
										// A character that is not a digit adds nothing but still
										// uses up its shift position.
										if (true == int.TryParse(workStr, out nWorkValue))
										{
											nWorking = ((nWorkValue << count2) + nWorking);
										}
										count2 = count2 - 1;
									}
									// count3 advances by 1 here and by 7 below, eight characters
									// per group in all, so the loop ends after six groups.
									count3++;
									strBuilder.Append(string.Format("{0:x2}", nWorking));

									count3 += 7;
								}
							}
							else
							{
								// 相手の仕様不備かあるので、48バイトぴったりの時しか変換は行わない。

								// 48バイトまで足りないものは塗りつぶし(最低でも6桁は足りている前提)
								strBuilder.Append("000000000000");
							}
							// Any other length is replaced by twelve zeros, the same width that
							// the conversion produces.
							strWork = strBuilder.ToString();

							// 大文字になおす（カメラPGからの要件）
							strWork = strWork.ToUpper();

							// The parameter name already carries mask=set&, so the item becomes
							// mask=set&maskarea= followed by the twelve upper-case hex digits.
							_strlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_342_TBL2[icgi_idx], strWork));
						}
					}
					else
					{
						// マスク値データ以外の小文字、大文字考慮なし
						idx = strSetData.IndexOf(IMAGE_ADJUST_342_TBL2[icgi_idx], 0);
						// Any other key in IMAGE_ADJUST_342_TBL2 is read plainly with the same
						// offsets and upper-cased, without the bit conversion.
						if (idx >= 0)
						{
							idy = idx + IMAGE_ADJUST_342_TBL2[icgi_idx].Length + 2;
							iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
							if (iLen < 0)
							{
								iLen = strSetData.IndexOf("\"", idy) - idy;
							}

							strWork = strSetData.Substring(idy, iLen);
							// 大文字になおす
							strWork = strWork.ToUpper();

							_strlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_342_TBL2[icgi_idx], strWork));
						}
					}
				}
				// 画質調整（特殊項目：マスク値データ） のデータ設定
				if (_strlist.Count > 0)
				{
					// The mask group queues the same three-command shape as the image group:
					// get_camdetail, then image_adjust twice.
					icgi_exe++;

					// 保存コマンド順テーブルに登録
					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/get_camdetail"));
					_strlist3.Add(string.Format("{0}", "picture=detail"));

					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/image_adjust"));
					_strlist3.Add(CombainCGIParms(_strlist));

					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/image_adjust"));
					_strlist3.Add(CombainCGIParms(_strlist));

					_strlist.Clear();
				}

				// プライバシーゾーン のデータ取得
				for (icgi_idx = 0; icgi_idx < PRIVACYMODE_342_TBL.Length; icgi_idx++)
				{
					idx = 0; idy = 0; iLen = 0;

					// Privacy zone keys use their first occurrence and the same +2 and -2 offsets,
					// mapped by index to PRIVACYMODE_PARAM_342_TBL.
					idx = strSetData.IndexOf(PRIVACYMODE_342_TBL[icgi_idx], 0);
					if (idx >= 0)
					{
						idy = idx + PRIVACYMODE_342_TBL[icgi_idx].Length + 2;
						iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
						if (iLen < 0)
						{
							iLen = strSetData.IndexOf("\"", idy) - idy;
						}

						strWork = strSetData.Substring(idy, iLen);

						_strlist.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_342_TBL[icgi_idx], strWork));
					}
				}
				// プライバシーゾーン のデータ設定
				if (_strlist.Count > 0)
				{
					// All privacy zone values found go out together in one privacymode command.
					icgi_exe++;

					// 保存コマンド順テーブルに登録
					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
					_strlist2.Add(string.Format("/cgi-bin/privacymode"));
					_strlist3.Add(CombainCGIParms(_strlist));

					_strlist.Clear();
				}

				// 動体検知エリア のデータ取得
				for (icgi_idx = 0; icgi_idx < VMDAREA_342_TBL.Length; icgi_idx++)
				{
					idx = 0; idy = 0; iLen = 0;

					// Motion detection keys map by index to VMDAREA_PARAM_342_TBL, which must keep
					// the same length and order.
					idx = strSetData.IndexOf(VMDAREA_342_TBL[icgi_idx], 0);
					if (idx >= 0)
					{
						idy = idx + VMDAREA_342_TBL[icgi_idx].Length + 2;
						iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
						if (iLen < 0)
						{
							iLen = strSetData.IndexOf("\"", idy) - idy;
						}
						// An empty value makes iLen 0, which is widened to two characters before
						// Substring.
						if (iLen == 0)
						{
							iLen = 2;
						}

						strWork = strSetData.Substring(idy, iLen);

						_strlist.Add(string.Format("{0}={1}", VMDAREA_PARAM_342_TBL[icgi_idx], strWork));
					}
				}
				// 動体検知エリア のデータ設定
				if (_strlist.Count > 0)
				{
					// All motion detection values found go out together in one set_vmdarea
					// command.
					icgi_exe++;

					// 保存コマンド順テーブルに登録
					_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);

					_strlist2.Add(string.Format("/cgi-bin/set_vmdarea"));

					_strlist3.Add(CombainCGIParms(_strlist));
					_strlist.Clear();
				}

				if (icgi_exe > 0)
				{
					// Output arrays are built from the lists only here, so the method flags, paths
					// and parameter strings always line up by index.
					iCGIhttpMethod = _icgilist.ToArray();
					strCGIName = _strlist2.ToArray();
					strCGIParm = _strlist3.ToArray();
				}

				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException phse)
			{
				phsexception = phse;
				WriteAppLog(phsexception);
				nRet = phsexception.ErrorCode;
			}
			catch (Exception ex)
			{
				exception = ex;
				WriteAppLog(exception);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, szResult));
			}

			return nRet;
		}

        /// <summary>
        /// データ変換処理（付加情報設定2）
        /// </summary>
        /// <param name="strSetData">変換するデータ</param>
        /// <param name="iCGIhttpMethod">送信内容</param>
        /// <param name="strCGIName">CGIの名称</param>
        /// <param name="strCGIParm">CGIのパラメータ</param>
        /// <param name="breboot">再起動の要否</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>エラーコード</returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			int idx, idy;
			int iLen;
			int icgi_exe = 0;
            List<int> _icgilist = new List<int>();
            List<string> _strlist2 = new List<string>();
            List<string> _strlist3 = new List<string>();
            List<bool> _breboot = new List<bool>();
			DateTime _sttTime = DateTime.Now;

			try
			{
				// ビットレート のデータ取得
				idx = 0;
				// Looks for the first BWC key that starts a line. A hit elsewhere moves the search
				// on by one character through the loop increment.
				for (idx = 0; idx <= strSetData.Length; idx++)
				{
					idx = strSetData.IndexOf("BWC", idx);
					if (idx < 0)
					{
						break;
					}

					var checkdata = (idx == 0) ? "\n" : strSetData.Substring(idx - 1, 1);
					if (checkdata == "\n")
					{
						// +5 skips BWC, the comma and the opening quote; -2 drops the closing
						// quote and CR, as in Setdata1ParamToUpload.
						idy = idx + 5;
						iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
						if (iLen < 0)
						{
							iLen = strSetData.IndexOf("\"", idy) - idy;
						}

						var segdata = strSetData.Substring(idy, iLen);

						//--------------------------------------------
						// ビットレート のデータ設定
						//--------------------------------------------
						icgi_exe++;

						_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
						_strlist2.Add(string.Format("/cgi-bin/set_bandwidth"));
						_strlist3.Add(string.Format("{0}={1}", "bandwidth", segdata));

						// 再起動を不必要とする
						_breboot.Add(false);
						// Only the first line-start BWC is used. It is sent to set_bandwidth as
						// bandwidth=<value> with no reboot wait.
						break;
					}
				}

				// イーサネットデータ のデータ取得
				//
				// ネットワーク情報が存在しない場合か、送信対象の通信速度が異なる場合
				//
				idx = 0;
				// SPEED uses its first occurrence anywhere; +7 skips the five letters, the comma
				// and the opening quote.
				idx = strSetData.IndexOf("SPEED", 0);
				if (idx >= 0)
				{
					idy = idx + 7;
					iLen = strSetData.IndexOf("\n", idy) - 2 - idy;
					if (iLen < 0)
					{
						iLen = strSetData.IndexOf("\"", idy) - idy;
					}

					var segdata = strSetData.Substring(idy, iLen);

					// ネットワーク情報が存在しない場合か、通信速度が異なる場合
					if ((null == camNwInfo) || (segdata != camNwInfo.GetNetworkSpeed))
					{
						//--------------------------------------------
						// イーサネットデータ のデータ設定
						//--------------------------------------------
						icgi_exe++;

						// The speed command is queued only when no network info was given or the
						// value differs from GetNetworkSpeed, so equal strings queue nothing. When
						// queued, it is flagged for a reboot wait.
						_icgilist.Add((int)DeviceCtrl.DeviceSetCtrlType.CGI_WriteCGI);
						_strlist2.Add(string.Format("/cgi-bin/network"));
						_strlist3.Add(string.Format("{0}={1}", "speed", segdata));

						// 再起動を必要とする
						_breboot.Add(true);
					}
				}

				// breboot is replaced together with the other three arrays, so all four stay the
				// same length for UploadSetdata2.
				if (icgi_exe > 0)
				{
					iCGIhttpMethod = _icgilist.ToArray();
					strCGIName = _strlist2.ToArray();
					strCGIParm = _strlist3.ToArray();
					breboot = _breboot.ToArray();
				}

				// Success is returned even when neither BWC nor SPEED was found; the caller then
				// finds empty arrays and sends nothing.
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetInSide, (int)DeviceCtrl.RetSuccessCode.Succeed);
			}
			catch (AdminConsoleException phse)
			{
				WriteAppLog(phse);
				nRet = phse.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.RetKinds.RetHttpError, (int)DeviceCtrl.RetErrorCode.CheckBackLog);
			}
			finally
			{
				string szResult;
				if (DeviceCtrl.IsSuccess(nRet) == true)
				{
					szResult = "OK";
				}
				else
				{
					szResult = "NG";
				}

				TimeSpan ts = DateTime.Now - _sttTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, szResult));
			}
			return nRet;
		}
		#endregion
		#endregion

		#region 機種別カメラ制御辞書作成

        /// <summary>
        /// 機器プロパティEV値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
		{
			// The inherited audio sensitivity table is kept unchanged.
			base.CreateDeviceValTableAudioSens();
		}

        /// <summary>
        /// JPEG画像サイズテーブル
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
		{
			base.CreateDeviceValTableJpegResolution();
		}

        /// <summary>
        /// MPEG画像サイズテーブル
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
		{
			base.CreateDeviceValTableMpegResolution();
		}

        /// <summary>
        /// MPEG画像伝送優先度名称テーブル
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
		{
			// blret is always true, so the test below only asks whether the key already exists. An
			// existing table is replaced and a missing one added, which lets the method run more
			// than once.
			bool blret = true;
			var EVtable = new Dictionary<int, Object>();

			// Index 0 maps to the quality priority and index 1 to the transmit priority.
			EVtable.Add(0, (int)ePriority.ePriority_QUALITY);
			EVtable.Add(1, (int)ePriority.ePriority_TRANSMIT);

			if (blret == m_DeviceValTable.ContainsKey((int)eCamParamKinds.CamParmMpegTransmissionPriority))
			{
				m_DeviceValTable[(int)eCamParamKinds.CamParmMpegTransmissionPriority] = EVtable;
			}
			else
			{
				m_DeviceValTable.Add((int)eCamParamKinds.CamParmMpegTransmissionPriority, EVtable);
			}
		}

        /// <summary>
        /// MPEG画像フレームレートテーブル
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
		{
			bool blret = true;
			var EVtable = new Dictionary<int, Object>();

			// Eight framerate choices, indexes 0 to 7, stored as strings so that 7.5 keeps its
			// fraction.
			EVtable.Add(0, "1");
			EVtable.Add(1, "3");
			EVtable.Add(2, "5");
			EVtable.Add(3, "7.5");
			EVtable.Add(4, "10");
			EVtable.Add(5, "15");
			EVtable.Add(6, "20");
			EVtable.Add(7, "30");

			if (blret == m_DeviceValTable.ContainsKey((int)eCamParamKinds.CamParmMpegFramerate))
			{
				m_DeviceValTable[(int)eCamParamKinds.CamParmMpegFramerate] = EVtable;
			}
			else
			{
				m_DeviceValTable.Add((int)eCamParamKinds.CamParmMpegFramerate, EVtable);
			}
		}

        /// <summary>
        /// MPEG画像ビットレートテーブル
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
		{
			// The inherited bandwidth table is kept unchanged.
			base.CreateDeviceValTableMpegBandwidth();
		}

        /// <summary>
        /// 動き検知感度名称テーブル
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
		{
			base.CreateDeviceValTableVmdDetectSensitive();
		}
		#endregion

		#region CGIテキストデータ作成処理

        /// <summary>
        /// エンコーダー設定CGIデータ設定：MPEG関連のCGIの行を作成します。
        /// </summary>
        /// <param name="deviceProperty">プロパティ</param>
        /// <param name="strCGITexts">結果文字列</param>
        /// <returns>エラーコード</returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera _deviceProperty = (PropCamera)deviceProperty;
			// Nothing is built when the codec is not marked for upload.
			if (false == _deviceProperty.UploadTargetFlag[(int)DeviceCtrl.eParam.OtherMpegCodec])
			{
				return DeviceCtrl.NO_ERROR;
			}

			// コーデック
			int nCodec = (int)_deviceProperty.GetValue((int)DeviceCtrl.eParam.OtherMpegCodec);
			// Codec value 0 switches the inherited name tables to the H.264 names before the base
			// builder reads them. Nothing in this class restores them, so the switch stays on this
			// instance.
			if (0 == nCodec)//H.264
			{
				// H.264向けの処理
				ChangeToMpegH264CGI();
			}

			return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
		}


        /// <summary>
        /// エンコーダー設定CGIデータ設定：MPEG-4関連のCGIの行を作成します。
        /// </summary>
        /// <param name="deviceProperty">プロパティ</param>
        /// <param name="strCGITexts">結果文字列</param>
        /// <returns>エラーコード</returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera _deviceProperty = (PropCamera)deviceProperty;
			// Same upload-flag gate as CreateCgiTextMpeg, for the second stream.
			if (false == _deviceProperty.UploadTargetFlag[(int)DeviceCtrl.eParam.OtherMpegCodec])
			{
				return DeviceCtrl.NO_ERROR;
			}

			// コーデック
			int nCodec = (int)_deviceProperty.GetValue((int)DeviceCtrl.eParam.OtherMpegCodec);
			// Codec value 0 applies the same H.264 name switch before the second-stream base
			// builder runs.
			if (0 == nCodec)//H.264
			{
				// H.264向けの処理
				ChangeToMpegH264CGI();
			}

			return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
		}

        /// <summary>
        /// エンコーダー設定CGIデータ設定：JPEG用撮像モードを作成します。
        /// </summary>
        /// <param name="deviceProperty">プロパティ</param>
        /// <param name="strCGITexts">結果文字列</param>
        /// <returns>エラーコード</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			String strWork;
			int nRet;
			CGIText CGITextWork;
			PropCamera _deviceProperty = (PropCamera)deviceProperty;

			// Nothing is built when the capture mode is not marked for upload or the model does
			// not support it.
			if (false == _deviceProperty.UploadTargetFlag[(int)DeviceCtrl.eParam.OtherJpegImageCaptureMode])
			{
				return DeviceCtrl.NO_ERROR;
			}

			//対象機種外のパラメータだったら、何もしないで終了
			if (false == _deviceProperty.IsSupportProperty(_deviceProperty.ModelNo, (int)DeviceCtrl.eParam.OtherJpegImageCaptureMode))
				return DeviceCtrl.NO_ERROR; //送信エラーにしない

			int imageselect = (int)_deviceProperty.GetValue((int)DeviceCtrl.eParam.OtherJpegImageCaptureMode);
			// This uses the instance's m_ProtocolHttp rather than creating one, so it must be
			// ready before this runs. A non-success status throws out of this method, which has no
			// catch.
			WebResult webResult = m_ProtocolHttp.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.ResponseString);
			ProtocolHttp protocolHttp = m_ProtocolHttp;
			if (!protocolHttp.IsSuccess(webResult.StatusCode))
			{
				throw new AdminConsoleException(webResult.StatusCode);
			}

			string setDataStrBuffer = webResult.ResponseString;
			string tmp = "IMAGESELECT,\"";
			string workStringTarget = this.GetKeywordString(tmp, setDataStrBuffer, true);
			// If IMAGESELECT is absent from /cgi-bin/setdata, the comparison is skipped and the
			// upload proceeds.
			if (!string.IsNullOrEmpty(workStringTarget))
			{
				string workStringIn = string.Empty;
				// Requested mode 0 is compared against 1.3m and mode 1 against 3m, ignoring case.
				// Any other value leaves the text empty, and IndexOf of an empty string returns 0,
				// so such a request returns without building anything.
				if (0 == imageselect)
				{
					workStringIn = "1.3m";
				}
				else if (1 == imageselect)
				{
					workStringIn = "3m";
				}
				else
				{
					workStringIn = string.Empty;
				}

				// The current value must start with the requested text. A current 1.3m against a
				// requested 3m gives IndexOf 2, so the upload goes on.
				if (0 == workStringTarget.IndexOf(workStringIn, StringComparison.CurrentCultureIgnoreCase))
				{
					// 現在の画像モードと要求条件が同じなので、送信の必要がない
					return DeviceCtrl.NO_ERROR;
				}
			}
			#region SD_LOCALチェック
			// 画像モードが「3M」の場合はSDが差しているかをチェック
			if (1 == imageselect)
			{
				// For mode 3m four camera pages are checked in turn. A missing keyword returns
				// eRetBusline_In3MSdIsEmpty and a conflicting setting returns
				// eRetBusline_In3MSdIsSet3MScene, in both cases with nothing added.
				string strCheckHtmlWork = string.Empty;
				string strCheckHtmlWord = string.Empty;

				// (１)SD状態確認
				//----------------------------------------
				#region SD状態確認
				WebResult websetup_sdcard = m_ProtocolHttp.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.ResponseString);
				protocolHttp = m_ProtocolHttp;
				if (!protocolHttp.IsSuccess(websetup_sdcard.StatusCode))
				{
					throw new AdminConsoleException(websetup_sdcard.StatusCode);
				}

				// Keyword values are stripped of semicolons and quotes and parsed. A non-numeric
				// value parses as 0, which counts as not enabled.
				strCheckHtmlWord = this.FindKeywordByHtmlText(websetup_sdcard.ResponseString, "var giUseSd =");
				if (true == string.IsNullOrEmpty(strCheckHtmlWord))
				{
					return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
				}
				strCheckHtmlWord = strCheckHtmlWord.Replace(";", string.Empty);
				strCheckHtmlWord = strCheckHtmlWord.Replace("\"", string.Empty);
				int iW = 0;
				int.TryParse(strCheckHtmlWord, out iW);

				// SDを使用するように設定されているかをチェック
				if (1 == iW)
				{
					strCheckHtmlWord = this.FindKeywordByHtmlText(websetup_sdcard.ResponseString, "var gsSdMode =");

					if (true == string.IsNullOrEmpty(strCheckHtmlWord))
					{
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
					}

					// ローカル保存しない設定になっているかをチェック
					if (0 <= strCheckHtmlWord.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
					{
						// 全てSDで保存する以外になっている
						// 撮像モードのエラー確認
						strCheckHtmlWord = this.FindKeywordByHtmlText(websetup_sdcard.ResponseString, "var sResolution =");
						// The resolution is checked only when SD use is on and the mode text
						// contains local. A value of 320 is rejected.
						if (true == string.IsNullOrEmpty(strCheckHtmlWord))
						{
							return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
						}
						strCheckHtmlWord = strCheckHtmlWord.Replace(";", string.Empty);
						strCheckHtmlWord = strCheckHtmlWord.Replace("\"", string.Empty);
						iW = 0;
						int.TryParse(strCheckHtmlWord, out iW);
						if (320 == iW)
						{
							return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsSet3MScene;
						}
					}
				}
				#endregion

				// (２)FTP送信確認
				//----------------------------------------
				#region FTP送信設定確認
				WebResult websetup_tcftp = m_ProtocolHttp.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.ResponseString);
				protocolHttp = m_ProtocolHttp;
				if (!protocolHttp.IsSuccess(websetup_tcftp.StatusCode))
				{
					throw new AdminConsoleException(websetup_tcftp.StatusCode);
				}
				// The FTP timer flag from setup_tcftp.html decides whether its resolution is
				// checked; 320 is rejected there too.
				strCheckHtmlWord = this.FindKeywordByHtmlText(websetup_tcftp.ResponseString, "var iTimerCtr =");
				if (true == string.IsNullOrEmpty(strCheckHtmlWord))
				{
					return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
				}
				strCheckHtmlWord = strCheckHtmlWord.Replace(";", string.Empty);
				strCheckHtmlWord = strCheckHtmlWord.Replace("\"", string.Empty);
				iW = 0;
				int.TryParse(strCheckHtmlWord, out iW);

				// FTP送信を使用するように設定されているかをチェック
				if (1 == iW)
				{
					// 撮像モードのエラー確認
					strCheckHtmlWord = this.FindKeywordByHtmlText(websetup_tcftp.ResponseString, "var iResolution =");
					if (true == string.IsNullOrEmpty(strCheckHtmlWord))
					{
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
					}
					strCheckHtmlWord = strCheckHtmlWord.Replace(";", string.Empty);
					strCheckHtmlWord = strCheckHtmlWord.Replace("\"", string.Empty);
					iW = 0;
					int.TryParse(strCheckHtmlWord, out iW);
					if (320 == iW)
					{
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsSet3MScene;
					}
				}
				#endregion
				//----------------------------------------
				// (３)SD保存 確認
				webResult = m_ProtocolHttp.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.ResponseString);

				protocolHttp = m_ProtocolHttp;
				if (!protocolHttp.IsSuccess(webResult.StatusCode))
				{
					throw new AdminConsoleException(webResult.StatusCode);
				}

				// The alarm flag from /cgi-bin/get_alarm gates a third resolution check, with the
				// same rejection of 320.
				strCheckHtmlWord = this.FindKeywordByHtmlText(webResult.ResponseString, "var iFtpAlarm =");
				if (true == string.IsNullOrEmpty(strCheckHtmlWord))
				{
					return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
				}
				strCheckHtmlWord = strCheckHtmlWord.Replace(";", string.Empty);
				strCheckHtmlWord = strCheckHtmlWord.Replace("\"", string.Empty);
				iW = 0;
				int.TryParse(strCheckHtmlWord, out iW);

				// SD保存を使用するように設定されているかをチェック
				if (1 == iW)
				{
					// 撮像モードのエラー確認
					strCheckHtmlWord = this.FindKeywordByHtmlText(webResult.ResponseString, "var sResolution =");
					if (true == string.IsNullOrEmpty(strCheckHtmlWord))
					{
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
					}
					strCheckHtmlWord = strCheckHtmlWord.Replace(";", string.Empty);
					strCheckHtmlWord = strCheckHtmlWord.Replace("\"", string.Empty);
					iW = 0;
					int.TryParse(strCheckHtmlWord, out iW);
					if (320 == iW)
					{
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsSet3MScene;
					}
				}

				//----------------------------------------
				// (４) PCアラーム送信時のSD使用確認

				#region PCアラーム送信設定確認
				WebResult websetup_system = m_ProtocolHttp.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.ResponseString);
				protocolHttp = m_ProtocolHttp;
				if (!protocolHttp.IsSuccess(websetup_system.StatusCode))
				{
					throw new AdminConsoleException(websetup_system.StatusCode);
				}
				// The priority flag from setup_system.html gates the check on the kind value.
				strCheckHtmlWork = this.FindKeywordByHtmlText(websetup_system.ResponseString, "var sPriority =");
				if (true == string.IsNullOrEmpty(strCheckHtmlWork))
				{
					return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
				}
				strCheckHtmlWork = strCheckHtmlWork.Replace(";", string.Empty);
				strCheckHtmlWork = strCheckHtmlWork.Replace("\"", string.Empty);
				iW = 0;
				int.TryParse(strCheckHtmlWork, out iW);

				// PCアラーム送信を使用するように設定されているかをチェック
				if (1 == iW)
				{
					strCheckHtmlWord = this.FindKeywordByHtmlText(websetup_system.ResponseString, "var skind =");
					if (true == string.IsNullOrEmpty(strCheckHtmlWord))
					{
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsEmpty;
					}
					// With that flag set to 1, a kind containing jpeg (any case) is rejected.
					if (0 <= strCheckHtmlWord.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
					{
						// 画像モードで3Mは設定できないので、エラーとする
						return (int)DeviceCtrl.eRetBusinessLogicErr.eRetBusline_In3MSdIsSet3MScene;
					}
				}
				#endregion
				//----------------------------------------
			}
			#endregion
			// JPEG画像ビジネスロジックチェック
			strWork = string.Empty;

			// Two lines are added in this order: the JPEG resolution parameter with value 1 under
			// the CGI_SetMpeg name, then the capture mode with the requested value under
			// CGI_SetImage.
			nRet = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref strWork);
			if (DeviceCtrl.NO_ERROR != nRet)
			{
				return nRet;
			}

			CGITextWork = new CGIText();
			// エンコーダー設定CGIを作成
			CGITextWork.CGIName = GetCgiName((int)DeviceCtrl.DeviceSetCtrlType.CGI_SetMpeg);
			CGITextWork.CGIParm = strWork;
			strCGITexts.Add(CGITextWork);

			// JPEGを動画像切替時にJPEG3Mで流しっぱなしにしないための切り替え
			strWork = string.Empty;
			// The capture mode parameter is built from imageselect, the same value checked above;
			// a parameter-building error is returned as is.
			nRet = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, imageselect, ref strWork);
			if (DeviceCtrl.NO_ERROR != nRet)
			{
				return nRet;
			}

			CGITextWork = new CGIText();
			// エンコーダー設定CGIを作成
			CGITextWork.CGIName = GetCgiName((int)DeviceCtrl.DeviceSetCtrlType.CGI_SetImage);
			CGITextWork.CGIParm = strWork;
			strCGITexts.Add(CGITextWork);

			return DeviceCtrl.NO_ERROR;
		}
		
        /// <summary>
        /// エンコーダー設定CGIデータ設定：動体検知関連のCGIの行を作成します。
        /// </summary>
        /// <param name="deviceProperty">プロパティ</param>
        /// <param name="strCGITexts">結果文字列</param>
        /// <returns>エラーコード</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera _deviceProperty = (PropCamera)deviceProperty;

			// Skipped unless motion detection is marked for upload and its value is true.
			if (false == _deviceProperty.UploadTargetFlag[(int)DeviceCtrl.eParam.OtherVmdMd])
			{
				return DeviceCtrl.NO_ERROR;
			}

			if (false == (bool)_deviceProperty.GetValue((int)DeviceCtrl.eParam.OtherVmdMd))
			{
				return DeviceCtrl.NO_ERROR;
			}

			int nRet;
			// パラメータの値を保持する変数
			String strValueWork = null;
			CGIText CGITextWork;
			
			List<String> _wstrCgi = new List<String>();

			int maxArea;

			#region 動体検知 座標1～4（始点x,始点y,終点x,終点y）の設定

			// maxArea, the item count of the top-left x property, bounds both the coordinate loop
			// and the enable loop below.
			maxArea = _deviceProperty.GetMaximumPropertyItemCount((int)DeviceCtrl.eParam.OtherVmdUlx);

			// 動体検知関連（座標）の設定
			if (true == _deviceProperty.IsSupportProperty(_deviceProperty.ModelNo, (int)DeviceCtrl.eParam.OtherVmdUlx))
			{
				strValueWork = null;
				if (0 < maxArea)
				{
					// Area numbers sent to the camera are 1-based while property items are
					// 0-based, so item iIdx-1 becomes area iIdx. With maxArea 4 this emits four
					// coordinates for each of areas 1 to 4, sixteen in all.
					int iIdx = 1;
					do
					{
						Object _obj;
						AlarmVmdArea wVmdArea;
						_obj = _deviceProperty.GetValue((int)DeviceCtrl.eParam.OtherVmdUlx, iIdx - 1);
						// A null item is skipped and leaves no coordinates for that area.
						if (_obj != null)
						{
							wVmdArea = (AlarmVmdArea)_obj;
							// 動体検知のエリアの始点x
							nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, iIdx, wVmdArea.PosTopLeft.X, ref strValueWork);
							if (DeviceCtrl.NO_ERROR != nRet)
							{
								return nRet;
							}
							_wstrCgi.Add(strValueWork);

							// 動体検知のエリアの始点y
							nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, iIdx, wVmdArea.PosTopLeft.Y, ref strValueWork);
							if (DeviceCtrl.NO_ERROR != nRet)
							{
								return nRet;
							}
							_wstrCgi.Add(strValueWork);

							// 動体検知のエリアの終点x
							nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, iIdx, wVmdArea.PosBottomRight.X, ref strValueWork);
							if (DeviceCtrl.NO_ERROR != nRet)
							{
								return nRet;
							}
							_wstrCgi.Add(strValueWork);

							// 動体検知のエリアの終点y
							nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, iIdx, wVmdArea.PosBottomRight.Y, ref strValueWork);
							if (DeviceCtrl.NO_ERROR != nRet)
							{
								return nRet;
							}
							_wstrCgi.Add(strValueWork);
						}

						++iIdx;
					}
					while (iIdx - 1 < maxArea);
				}
			}

			#endregion

			#region 動体検知 エリア1～4有効・無効 設定
			// 動体検知 エリア1 - 4 有効・無効 設定
			if (true == _deviceProperty.IsSupportProperty(_deviceProperty.ModelNo, (int)DeviceCtrl.eParam.OtherVmdOpe))
			{
				strValueWork = null;

				if (0 < maxArea)
				{
					// Here iIdx is 0-based and iIdx+1 is sent as the area number. true is sent as
					// 1 and false as 0; a null item is skipped.
					int iIdx = 0;
					do
					{
						int iVmdKen = 0;
						Object _obj = _deviceProperty.GetValue((int)DeviceCtrl.eParam.OtherVmdOpe, iIdx);
						if (_obj != null)
						{
							bool bOpe = (bool)_obj;

							if (true == bOpe)
							{
								iVmdKen = 1;
							}

							nRet = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, (iIdx + 1), iVmdKen, ref strValueWork);
							if (DeviceCtrl.NO_ERROR != nRet)
							{
								return nRet;
							}

							_wstrCgi.Add(strValueWork);
						}

						++iIdx;
					}
					while (iIdx < maxArea);
				}

				#region 動体検知 検知感度 設定
				// 動体検知 検知感度 設定
				if (true == _deviceProperty.IsSupportProperty(_deviceProperty.ModelNo, (int)DeviceCtrl.eParam.CommonVmdDetectSensitive))
				{
					// 検知感度は共通部分から値を取得する
					Object _obj = _deviceProperty.GetValue((int)DeviceCtrl.eParam.CommonVmdDetectSensitive, 0);
					// Sensitivity comes from item 0 of the common property. It is reached only
					// when the enable property is supported, because this block sits inside that
					// check.
					if (_obj != null)
					{
						strValueWork = null;
						int propAeroDetectLevel = (int)_obj;
						nRet = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, propAeroDetectLevel, ref strValueWork);
						if (DeviceCtrl.NO_ERROR != nRet)
						{
							return nRet;
						}

						_wstrCgi.Add(strValueWork);
					}
				}
				#endregion
			}
			#endregion

			// One set_vmdarea line is added once both gates pass, even when no parameter was
			// produced.
			CGITextWork = new CGIText();
			// エンコーダー設定CGIを作成
			CGITextWork.CGIName = GetCgiName((int)DeviceCtrl.DeviceSetCtrlType.CGI_SetVmdarea);
			// All collected pieces are joined into a single parameter string for that line.
			CGITextWork.CGIParm = CombainCGIParms(_wstrCgi);
			strCGITexts.Add(CGITextWork);

			return DeviceCtrl.NO_ERROR;
		}
		#endregion
		#region カメラ制御 個別化処理

        /// <summary>
        /// H.264向けのCGIとして使用するものの設定ための処理
        /// </summary>
        private void ChangeToMpegH264CGI()
		{
			// CGI名称テーブル
			m_CgiNameTable[(int)DeviceCtrl.DeviceSetCtrlType.CGI_SetH264] = "set_h264";
			// CGI名称テーブル2
			m_CgiNameTable[(int)DeviceCtrl.DeviceSetCtrlType.CGI_SetH264_2] = "set_h264_2";
			// カメラパラメータ名称テーブル
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			// カメラパラメータ名称テーブル2
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
			// 送信タイプ パラメータ名テーブル
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
			// 画質 パラメータ名テーブル
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
			// 配信モード パラメータ名テーブル
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
			// RTSPステートメント転送
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			// 解像度
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
			// ビットレート
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
			// Ｉフレーム挿入間隔
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";

			// 送信タイプ パラメータ名テーブル
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
		}
		#endregion
	}
}
