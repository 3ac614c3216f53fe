using System;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Globalization;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/*
	 * [クラスの概要]
	 * Incarners II SW316L型カメラ用のカメラ制御ロジックです。
	 */
	public class CameraControlModel94 : CameraControlModel95
	{
		#region 定数定義

		#region 付加情報分解用テーブル

		// 付加情報分解、コンバートを行う設定値のテーブル
		// IMAGE_ADJUST_355_TBL がセンサーから取得できるデータ名、IMAGE_ADJUST_PARAM_355_TBLがカメラ設定画面出力用のデータ名
		//  これは、一部のデータ（PRVULX1->area1_ulxなど）が書き込み用と読み込み用とで、データ名が異なるため、変換ができるテーブルを作成
		private static string[] IMAGE_ADJUST_355_TBL = {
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
														"BWLEVEL",
														"BWTIME",
														"DARKCOMP",
														"RVOL",
														"BVOL",
														"FACESD"												
													  };

		private static string[] IMAGE_ADJUST_PARAM_355_TBL = {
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
														"black_white_level",
														"black_white_time",
														"dark_revise",
														"rvol",
														"bvol",
														"sd_face"
													  };

		// 付加情報分解、コンバートを行う設定値のテーブル【サービス用】
		// MASK機能
		private static string[] IMAGE_ADJUST_355_TBL2 = { "CGI_IMAGE_ADJUST_MASKAREA" };
		private static string[] IMAGE_ADJUST_PARAM_355_TBL2 = { "mask=set&maskarea" };

		// 付加情報分解、コンバートを行う設定値のテーブル【サービス用】
		// プライバシーゾーン機能
		private static string[] PRIVACYMODE_355_TBL = { 
															"PRVULX1",			
															"PRVULY1",			
															"PRVBRX1",			
															"PRVBRY1",			
															"PRVULX2",			
															"PRVULY2",			
															"PRVBRX2",			
															"PRVBRY2",			
															"PRVMODE1",			
															"PRVMODE2"
													  };
		private static string[] PRIVACYMODE_PARAM_355_TBL = {
															"area1_ulx",
															"area1_uly",
															"area1_brx",
															"area1_bry",
															"area2_ulx",
															"area2_uly",
															"area2_brx",
															"area2_bry",
															"zone1_display",
															"zone2_display"
													  };

		// 付加情報分解、コンバートを行う設定値のテーブル【サービス用】
		// 動体検知機能
		private static string[] VMDAREA_355_TBL	= {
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
														"VMDLIGHTC"
													  };
		private static string[] VMDAREA_PARAM_355_TBL = {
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
														"suspend_ld"
													  };

		#endregion

		#endregion

		#region フィールドアクセスプロパティの定義

		// カメラセットアップデータ操作系 ----

		// カメラ内部データ取得・設定コマンド
		protected string m_SetupFolerName;							// カメラセットアップデータファイル転送先フォルダパス
		protected string m_NewSetupFileName;							// カメラに設定されるセットアップデータマップファイル名


		// カメラ機種別情報アクセス系 ----
		/*
		 * [メソッドの概要]
		 *  カメラ機種番号の取得を行う
		 * [引数]
		 *  None
		 * [戻り値]
		 *  int				機種番号
		 * [備考]
		 *  データ取得、データ設定AP共通
		 */
		public override int ModelNo
		{
			get
			{
				return 94;
			}
		}

		/*
		 * [メソッドの概要]
		 *  カメラに設定されているセットアップデータファイル名を取得する
		 * [引数]
		 *		None
		 * [戻り値]
		 *		string	:カメラに設定されているセットアップデータファイル名
		 */
		public string CurSetupFileName
		{
			get{ return m_CurSetupFileName; }
		}
		/*
		 * [メソッドの概要]
		 *  カメラセットアップデータファイル転送先フォルダパスを取得する
		 * [引数]
		 *		None
		 * [戻り値]
		 *		string	:カメラセットアップデータファイル転送先フォルダパス
		 */
		public string SetupFolerName
		{
			get{ return m_SetupFolerName; }
		}
		/*
		 * [メソッドの概要]
		 *  カメラに設定されるセットアップデータマップファイル名を取得する
		 * [引数]
		 *		None
		 * [戻り値]
		 *		string	:カメラに設定されるセットアップデータマップファイル名
		 */
		public string NewSetupFileName
		{
			get{ return m_NewSetupFileName; }
		}

		#endregion

		#region コンストラクタとデストラクタ

		/*
		 * [メソッドの概要]
		 *  CameraControlModel94クラスのデフォルトコンストラクタを実行する。
		 * [引数]
		 *  なし
		 * [戻り値]
		 *  正常に生成された場合は、CameraControlModel94クラスの新しいインスタンスへの参照を返す。
		 */
		public CameraControlModel94()
			: base()
		{
			// [例外安全性保障]
			bool success = false;
			try
			{
				// [パラメータ設定]
				m_NewSetupFileName = "iprosetup.dat";
				m_SetupFolerName = "C:\\";
				
				// 例外安全性保障フラグ
				success = true;
			}
			finally
			{
				// 例外安全性保障フラグfalse時の安全性保障を行う
				if (success == false)
				{
					// Disposeメソッドを呼んでクラスが確保したリソースを解放する。
					Dispose(true);
				}
			}
		}
		#endregion

		#region カメラ環境データ解釈系メソッド

		#region 共通部動的環境データ取得系メソッド

		/// <summary>
		/// HTTPでカメラの内部データ（アドレス、サイズ、データ部）を取得する。
		/// 初回のみ取得を行い、2回目以降は取得を行わない。
		/// </summary>
		/// <param name="ipAddr">カメラIPアドレス</param>
		/// <param name="numData">[ref]データ数</param>
		/// <param name="addData">[ref]アドレス（上位バイトから格納）</param>
		/// <param name="sizeData">[ref]サイズ</param>
		/// <param name="resData">[ref]データ部</param>
		/// <returns>DLL戻り値</returns>
		protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
		{
			// 戻り値
			int ret = 0;
			// ウォッチ
#if DEBUG
			bool trueOrFalse = true; // runtimebinderのエラー回避
			DateTime start = DateTime.Now;
			string result = "OK";
#endif
			// POSTを使ったGET
			int iStartPos = 0;
			int iFindPos = 0;
			int iStrLength = 0;

			string strWork = null;
			// プロトコル制御
			ProtocolHttp cDrvHttp = null;
			WebResult wResult = null;

			try
			{
				cDrvHttp = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

				if (m_GetCamEvrProcCnt < 1)
				{
					// 初回処理
					m_GetCamEvrProcFlg = true;

					#region カメラ内部容量情報取得

					PropCameraSW316L accAPI = new PropCameraSW316L();
					string sAdddress = null;
					string sSize = null;
					string strParm;

					// カメラ内部容量情報取得
					if (accAPI.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref sAdddress, ref sSize) == false)
					{
						throw new AdminConsoleException(MakeDllRetCode(5007, m_GetCamEvrProcCnt));
					}

					// URLパスを作成
					strParm = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", sAdddress, sSize);
					// 実行
					wResult = cDrvHttp.HttpGet(strParm, StdProtocolCommon.ResponseTypes.PLAIN_TEXT);

					if(!cDrvHttp.IsSuccess(wResult.StatusCode))
					{
						throw new AdminConsoleException(MakeDllRetCode(5007, wResult.StatusCode));
					}

					#endregion

					#region カメラ内部データ情報切り出し処理

					// 文字列コピー
					string strGardas = string.Copy(wResult.ResponseString);

					// アドレス切り出し処理
					iFindPos = strGardas.IndexOf("var sAddress", 0);
					iStartPos = iFindPos + "var sAddress".Length + 4;
					iStrLength = strGardas.IndexOf("\"", iStartPos) - iStartPos;
					// アドレスをバイト配列に変換する（上位バイトから格納）
					byte[] addrBytes = BitConverter.GetBytes(ushort.Parse(strGardas.Substring(iStartPos, iStrLength), System.Globalization.NumberStyles.AllowHexSpecifier));
					byte[] addrReverse = new byte[addrBytes.Length];
					for (int a = 0; a < addrReverse.Length; a++)
					{
						addrReverse[a] = addrBytes[addrBytes.Length - a - 1];
					}
					addData = addrReverse;

					// サイズ切り出し処理（カメラ内容量）
					iFindPos = strGardas.IndexOf("var sSize", iFindPos+1);
					iStartPos = iFindPos + "var sSize".Length + 4;
					iStrLength = strGardas.IndexOf("\"", iStartPos) - iStartPos;
					// サイズをバイト配列に変換する
					sizeData = BitConverter.GetBytes(ushort.Parse(strGardas.Substring(iStartPos, iStrLength), System.Globalization.NumberStyles.AllowHexSpecifier));

					// Data部切り出し処理
					iFindPos = strGardas.IndexOf("var sData", iFindPos+1);
					iStartPos = iFindPos + "var sData".Length + 4;
					iStrLength = strGardas.IndexOf("\"", iStartPos) - iStartPos;
					strWork = strGardas.Substring(iStartPos, iStrLength);
					// データをバイト配列に変換する
					resData = new byte[Encoding.UTF8.GetByteCount(strWork)];
					resData = System.Text.Encoding.UTF8.GetBytes(strWork);
					// スキャンコード
					numData = BitConverter.GetBytes(ushort.Parse("1", System.Globalization.NumberStyles.AllowHexSpecifier));

					// 正常終了
					ret = MakeDllRetCode(ERR_NO, ERR_NO);
					#endregion
				}
				else
				{
					// 2回目以降の処理

					m_GetCamEvrProcFlg = false;

					// 正常終了
					ret = MakeDllRetCode(ERR_NO, ERR_NO);
				}
			}
			catch (AdminConsoleException Ae)
			{
				// [フレームワークログへの出力処理]
				WriteAppLog(Ae);
				ret = Ae.ErrorCode;
			}
			catch (Exception e)
			{
				// [フレームワークログへの出力処理]
				WriteAppLog(e);
				ret = MakeDllRetCode(5007, 5002);
			}
			finally
			{
				// ウォッチ
#if DEBUG
				if (trueOrFalse == IsSuccess(ret))
				{
					result = "OK";
				}
				else
				{
					result = "NG";
				}
				TimeSpan time = DateTime.Now - start;
				Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", time.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
#endif
			}

			return ret;
		}
		#endregion

		#endregion
	}
}
