using System;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// AcRecCamCtrlクラスのカメラ機種SW316型カメラ制御ロジック。
	/// AcRecCamCtrlクラスで定義されている機能のうち、本クラスの親クラスで実装されていないものの実装を行い、
	/// カメラ機種ごとの差異のある制御処理を実装する。
	/// </summary>
	public class CameraControlModel95 : CameraControlBase355
	{
		#region 定数定義

		#region 付加情報分解コンバート用テーブル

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
		private static string[] PRIVACYMODE_355_TBL	= {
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
		protected string CurSetupFile { get { return m_CurSetupFileName; } }							// カメラに設定されているセットアップデータファイル名
		protected string SetupFolder;							// カメラセットアップデータファイル転送先フォルダパス
		protected string NewSetupFile;							// カメラに設定されるセットアップデータマップファイル名

		// カメラ機種別情報アクセス系 ----
		/// <summary>
		/// カメラ機種番号の取得を行う
		/// </summary>
		/// <returns>
		///		int機種番号
		/// </returns>
		/// <remarks>
		///		データ取得、データ設定AP共通
		///	</remarks>
		public override int ModelNo
		{
			get
			{
				return 95;
			}
		}

		/// <summary>
		///  カメラに設定されているセットアップデータファイル名を取得する
		/// </summary>
		/// <returns>
		///		string	:カメラに設定されているセットアップデータファイル名
		///	</returns>
		public string CurSetupFileName
		{
			get{ return CurSetupFile; }
		}
		/// <summary>
		///  カメラセットアップデータファイル転送先フォルダパスを取得する
		/// </summary>
		/// <returns>
		///		string	:カメラセットアップデータファイル転送先フォルダパス
		///	</returns>
		public string SetupFolerName
		{
			get{ return SetupFolder; }
		}
		/// <summary>
		///  カメラに設定されるセットアップデータマップファイル名を取得する
		/// </summary>
		/// <returns>
		///		string	:カメラに設定されるセットアップデータマップファイル名
		///	</returns>
		public string NewSetupFileName
		{
			get{ return NewSetupFile; }
		}

		#endregion

		#region コンストラクタとデストラクタ

		/// <summary>
		/// CameraControlModel95クラスのデフォルトコンストラクタを実行する。
		/// </summary>
		/// <returns>
		///		CameraControlModel95クラスの新しいインスタンスへの参照
		/// </returns>
		public CameraControlModel95()
			: base()
		{
			// [例外安全性保障]
			bool success = false;
			try
			{
				// [パラメータ設定]
				NewSetupFile = "iprosetup.dat";
				SetupFolder = "C:\\";
				 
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
		/// カメラに設定されているセットアップデータファイルをダウンロードする。
		/// </summary>
		/// <param name="ipAddr">カメラIPアドレス</param>
		/// <param name="strWinSavePath">保存先フォルダパス</param>
		/// <returns>DLL戻り値</returns>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
		{
			// セットアップファイル名
			string strAcpRecSetupName = CurSetupFile;			
			// 共通API呼び出し
			return DownloadSetupFile(ipAddr, strWinSavePath, strAcpRecSetupName, false, 2);
		}

		/// <summary>
		/// 指定したファイル名でカメラセットアップデータファイルをダウンロードする。
		/// </summary>
		/// <param name="ipAddr">カメラIPアドレス</param>
		/// <param name="strWinSavePath">保存先フォルダパス</param>
		/// <param name="strWinSaveFileName">セットアップデータファイル名</param>
		/// <returns>DLL戻り値</returns>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath ,string strWinSaveFileName)
		{
			return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
		}
		#endregion

		#region 共通部静的環境データ解釈系メソッド

		/// <summary>
		/// 付加情報を分解し、カメラへ設定するCGIコマンドとパラメータを作成する。
		/// </summary>
		/// <param name="strSetData">設定する付加情報</param>
		/// <param name="iCGIhttpMethod">[ref]CGI実行HTTPメソッド</param>
		/// <param name="strCGIName">[ref]CGIコマンド</param>
		/// <param name="strCGIParm">[ref]CGIパラメータ</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// 戻り値
			int ret = 0;
			// ウォッチ
#if DEBUG
			bool trueOrFalse = true; // runtimebinderのエラー回避
			DateTime start = DateTime.Now;
			string result = "OK";
#endif
			// 付加情報分析用変数
			int iStartPos = 0;								// 開始位置
			int iFindPos = 0;								// 検索位置
			int iStrLnth = 0;  								// 現在処理中の分折文字列長	
			string strPrmBk = null;							// 分折文字
			string strParm = null;							// パラメータ文字列
			int intPrmBk = 0;						// 変換後バイト数	
			string strPrmBkEx = null;						// 分折文字
			string strtmp = null;							// 分折文字
			string strBWLevel = null;						// モノクロレベルのデータ分折用
			string strStrBcdDat = null;						// BCDデータ格納用変数
			StringBuilder strMask = null;					// マスク範囲情報
			int intCgiParmCntWKR = 0;				// CGIパラメータ数カウント（配置場所が変わると意味が変わるので注意）
			List<string> linkParmsWKR = new List<string>();
			List<int> cgiMethodsWKR = new List<int>();
			List<string> cgiNamesWKR = new List<string>();
			List<string> cgiValuesWKR = new List<string>();
			// カメラデータ格納用データ作成変数
			int i = 0;										// ループ用一時変数
			int j = 0;										// ループ用一時変数
			int k = 0;										// ループ用一時変数
			int l = 0;										// ループ用一時変数
			int m = 0;										// ループ用一時変数
			int n = 0;										// ループ用一時変数
			
			try
			{
				#region [Setdata1ParamToUpload設定内容分析]

				#region Setdata1ParamToUploadマスク範囲情報非対象部

				// ループ用一時変数
				i = 0;

				// 付加情報分析
				for (i = 0; i < IMAGE_ADJUST_355_TBL.Length; i++)
				{
					iStartPos = 0;
					iFindPos = 0;
					iStrLnth = 0;

					if (IMAGE_ADJUST_355_TBL[i] == "BW,")
					{
						// IndexOfでは、"BW" が一致するものか、戻って、"\n" がない場合も一致してしまうデータにあたるため、
						// ここからは、ディレイを設定しているところから戻って、"\n"と1回一致するかを探すまでループ

						// 一連の処理で検索、置換系の処理は共通化する事も考えたが、絶対に不具合を出したくないため、
						// そのままの処理を流用し、問題が起きないようにすることとした(そのため少しダーティな処理)
						while (iFindPos <= strSetData.Length)
						{
							iFindPos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], iFindPos);
							if (iFindPos < 0)
							{
								break;
							}

							strPrmBk = (iFindPos == 0) ? "\n" : strSetData.Substring(iFindPos-1, 1);
							// 直前の文字が"\n"なら、行頭なので正解
							if(strPrmBk == "\n"){

								// 該当箇所の分折項目追加
								iStartPos = iFindPos + IMAGE_ADJUST_355_TBL[i].Length + 1;
								iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);
								if (iStrLnth < 0)
								{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
									iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
								}
								strBWLevel = strSetData.Substring(iStartPos, iStrLnth);

								// 後分折項目
								linkParmsWKR.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strBWLevel));
								break;
							}
							iFindPos++;
						}
					}
					else
					{
						// 付加情報解析
						iFindPos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], 0);
						if (iFindPos >= 0)
						{
							// 該当箇所の分折項目追加
							iStartPos = iFindPos + IMAGE_ADJUST_355_TBL[i].Length + 2;			// 「~,」がなくなったので、マイナス1
							iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);	// 「前後2バイトマイナス」は同じ
							if (iStrLnth < 0)
							{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
								iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
							}
							strPrmBk = strSetData.Substring(iStartPos, iStrLnth);

							// 後分折項目
							linkParmsWKR.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strPrmBk));
						}
					}
				}

				if(linkParmsWKR.Count > 0)
				{
					intCgiParmCntWKR++;

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/get_camdetail");
					cgiValuesWKR.Add("picture=detail");

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/image_adjust");
					cgiValuesWKR.Add(CombainCGIParms(linkParmsWKR));

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/image_adjust");
					cgiValuesWKR.Add(CombainCGIParms(linkParmsWKR));

					linkParmsWKR.Clear();
				}
				

				#endregion

				#region Setdata1ParamToUploadマスク範囲情報対象部

				// マスク範囲設定情報サービス用機能ここから

				// ループ用一時変数
				j = 0;

				// 付加情報分析
				for (j = 0; j < IMAGE_ADJUST_355_TBL2.Length; j++)
				{
					iStartPos = 0;
					iFindPos = 0;
					iStrLnth = 0;

					if (IMAGE_ADJUST_355_TBL2[j] == "CGI_IMAGE_ADJUST_MASKAREA")
					{// マスク範囲設定情報変換（ターゲットSDK→カメラ）
						// 対象付加情報検索
						iFindPos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[j], 0);
						if (iFindPos >= 0)
						{
							// 該当箇所の取得
							iStartPos = iFindPos + IMAGE_ADJUST_355_TBL2[j].Length + 2;			// 「:」がなくなったので、マイナス1
							iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);	// 「前後2バイトマイナス」は同じ
							if (iStrLnth < 0)
							{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
								iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
							}
							strPrmBk = strSetData.Substring(iStartPos, iStrLnth);

							// [変換処理] 180bitを192bitにあわす(ACPサービスソフトは30文字（Byteデータ×15元データ）しか切り出さないため)
							strMask = new StringBuilder();
							if (strPrmBk.Length == 48)
							{
								// ビットマップデータの変換
								for (k = 0; k < strPrmBk.Length; k += 7)
								{
									// TemData内に差し込み用データ格納
									l = 0;
									m = 7;
									for (n = 0; n < 8; n++)
									{
										// 1バイトのビットデータから"0" ～"1"の値を切り出す
										strParm = strPrmBk.Substring(n + k, 1);
										// "0x00" ～ "0xff"に変換
										// intに変換できなければ何もしない
										if (int.TryParse(strParm, out intPrmBk))
										{
											l = (intPrmBk << m) + l;
										}
										m--;
									}
									k++;
									strMask.Append(string.Format("{0:x2}",l));
								}
							}
							else
							{
								strMask.Append("000000000000");
							}
							
							strPrmBkEx = strMask.ToString();
							// 切り出した分析格納項目の切り出し（マスクエリア情報）
							strPrmBkEx = strPrmBkEx.ToUpper();

							// 後分折項目
							linkParmsWKR.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[j], strPrmBkEx));
						}
					}
					else
					{// その他の対象項目
						// 付加情報解析
						iFindPos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[j], 0);
						if (iFindPos >= 0)
						{
							// 該当箇所の分折項目追加
							iStartPos = iFindPos + IMAGE_ADJUST_355_TBL2[j].Length + 2;			// 「~,」がなくなったので、マイナス1
							iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);	// 「前後2バイトマイナス」は同じ
							if (iStrLnth < 0)
							{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
								iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
							}
							strPrmBk = strSetData.Substring(iStartPos, iStrLnth);

							// 切り出した分析格納項目の切り出し（大文字）
							strPrmBk = strPrmBk.ToUpper();

							// 後分折項目
							linkParmsWKR.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[j], strPrmBk));
						}
					}
				}

				if(linkParmsWKR.Count > 0)
				{
					intCgiParmCntWKR++;

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/get_camdetail");
					cgiValuesWKR.Add("picture=detail");

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/image_adjust");
					cgiValuesWKR.Add(CombainCGIParms(linkParmsWKR));

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/image_adjust");
					cgiValuesWKR.Add(CombainCGIParms(linkParmsWKR));

					linkParmsWKR.Clear();
				}
				

				// Setdata1ParamToUploadマスク範囲情報対象部

				#endregion

				#region Setdata1ParamToUploadプライバシーマスク情報対象部

				// ループ用一時変数
				k = 0;

				// 付加情報分析
				for (k = 0; k < PRIVACYMODE_355_TBL.Length; k++)
				{
					iStartPos = 0;
					iFindPos = 0;
					iStrLnth = 0;

					// 付加情報解析
					iFindPos = strSetData.IndexOf(PRIVACYMODE_355_TBL[k], 0);
					if (iFindPos >= 0)
					{
						// 該当箇所の分折項目追加
						iStartPos = iFindPos + PRIVACYMODE_355_TBL[k].Length + 2;			// 「~,」がなくなったので、マイナス1
						iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);	// 「前後2バイトマイナス」は同じ
						if (iStrLnth < 0)
						{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
							iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
						}
						strPrmBk = strSetData.Substring(iStartPos, iStrLnth);

						// 後分折項目
						linkParmsWKR.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_355_TBL[k], strPrmBk));
					}
				}

				if (linkParmsWKR.Count > 0)
				{
					intCgiParmCntWKR++;

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/privacymode");
					cgiValuesWKR.Add(CombainCGIParms(linkParmsWKR));

					linkParmsWKR.Clear();
				}

				#endregion

				#region Setdata1ParamToUploadバックフォーカス機能対象部

				iStartPos = 0;
				iFindPos = 0;
				iStrLnth = 0;

				// 付加情報解析
				iFindPos = strSetData.IndexOf("CLBW", 0);				// D5H～DBHまでデータ部分に出現しないので、抽出はこれで大丈夫
				if (iFindPos >= 0)
				{
					// 該当箇所の分折項目追加
					iStartPos = iFindPos + "CLBW".Length + 2;
					iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);
					if (iStrLnth < 0)
					{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
						iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
					}
					strStrBcdDat = strSetData.Substring(iStartPos, iStrLnth);

					intCgiParmCntWKR++;

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/back_focus");
					cgiValuesWKR.Add(string.Format("cl_bw={0}", strStrBcdDat));
				}

				#endregion

				#region Setdata1ParamToUploadモーション検知部

				// ループ用一時変数
				m = 0;

				// ここで32byte分、対象カメラのアドレスを展開する準備（上のループ変数を使いまわし）
				for (m = 0; m < VMDAREA_355_TBL.Length; m++)
				{
					iStartPos = 0;
					iFindPos = 0;
					iStrLnth = 0;

					// 付加情報解析
					iFindPos = strSetData.IndexOf(VMDAREA_355_TBL[m], 0);
					if (iFindPos >= 0)
					{
						// 該当箇所の分折項目追加
						iStartPos = iFindPos + VMDAREA_355_TBL[m].Length + 2;			// 「~,」がなくなったので、マイナス1
						iStrLnth = strSetData.IndexOf("\n", iStartPos) - (iStartPos + 2);	// 「前後2バイトマイナス」は同じ
						if (iStrLnth < 0)
						{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
							iStrLnth = strSetData.IndexOf("\"", iStartPos) - iStartPos;
						}
						if (iStrLnth == 0)
						{
							iStrLnth = 2;
						}
						strtmp = strSetData.Substring(iStartPos, iStrLnth);

						// 後分折項目
						linkParmsWKR.Add(string.Format("{0}={1}", VMDAREA_PARAM_355_TBL[m], strtmp));
					}
				}

				if (linkParmsWKR.Count > 0)
				{
					intCgiParmCntWKR++;

					cgiMethodsWKR.Add(1);
					cgiNamesWKR.Add("/cgi-bin/set_vmdarea");
					cgiValuesWKR.Add(CombainCGIParms(linkParmsWKR));

					linkParmsWKR.Clear();
				}

				#endregion

				if (intCgiParmCntWKR > 0)
				{
					iCGIhttpMethod = cgiMethodsWKR.ToArray();
					strCGIName = cgiNamesWKR.ToArray();
					strCGIParm = cgiValuesWKR.ToArray();
				}

				ret = MakeDllRetCode(ERR_NO, ERR_NO);
				#endregion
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
				ret = MakeDllRetCode(5006, 5002);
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
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", time.TotalSeconds, result));
#endif
			}

			return ret;
		}

		#endregion

		#endregion
	}
}
