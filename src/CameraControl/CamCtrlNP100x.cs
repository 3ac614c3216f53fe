/*
 * Adapts the common camera control to the NP100x model. It replaces the JPEG resolution and VMD
 * sensitivity parameter names, and after a firmware update it waits five minutes and then polls
 * for the reboot. It maps audio and JPEG settings to device values and puts a full-scan image mode
 * CGI ahead of the JPEG CGIs at full HD. It builds one VMD area CGI with corners, states, kinds
 * and per-area sensitivities, and appends a display position flag to the date-time CGI. Each
 * override calls the base method first or last as it needs.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections;
using GenericList = System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// CamCtrl派生クラス（NP100x用）
	/// </summary>
	public class CamCtrlNP100x : CamCtrl
	{
		#region プロパティ
		/// <summary>
		/// 対応機種に応じた機種NoをpublicプロパティでGetメソッドのみ定義
		/// </summary>
		public override int ModelNo
		{
			get{ return 2; }
		}
		#endregion

		#region 構築
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CamCtrlNP100x()
		{
		}
		#endregion

		#region デバイスから送信するCGIから更新対象のパラメータ名を抽出するハッシュテーブルを生成
		/// <summary>
		/// デバイスから送信するCGIから更新対象のパラメータ名を抽出するハッシュテーブルを生成（overrideメソッド）
		/// </summary>
		protected override void CreateCgiParameterNameTable()
		{
			// The base table is built first so the entries below overwrite its values for the same
			// kinds.
			base.CreateCgiParameterNameTable();
			// For JPEG resolution the entry is a Hashtable keyed by business value. Its strings
			// already carry =1, so the resolution is chosen by which string is picked rather than
			// by a formatted value.
			Hashtable htTable = new Hashtable();
			htTable.Add((int)eJpegResolution.DD_QVGA, "enc_320=1");
			htTable.Add((int)eJpegResolution.DD_VGA, "enc_640=1");
			htTable.Add((int)eJpegResolution.DD_FullHD, "enc_max=1");
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmJpegResolution] = htTable;
			// Two placeholders: {0:d} takes the 1-based area number and {1} the sensitivity. For
			// example, area 2 with sensitivity 3 gives area2_sens=3.
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmVmdDetectSensitive] = "area{0:d}_sens={1}";
		}
		#endregion

		#region ファーム更新終了待ち処理のオーバーライド
		/// <summary>
		/// ファーム更新終了待ち処理（overrideメソッド）
		/// </summary>
		/// <param name="iPAddress">カメラのIPアドレス</param>
		/// <param name="httpPortNo">カメラのHTTPポート番号</param>
		/// <param name="userName">カメラのユーザ名</param>
		/// <param name="password">カメラのパスワード</param>
		/// <returns>0: 正常  0以外：errCode</returns>
		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// Waits 300000 ms (5 minutes) unconditionally, then hands off to the WaitForReboot
			// overload with its own two limits. The base firmware wait is not called.
			Thread.Sleep(300000);
			int nRetCode = WaitForReboot(iPAddress, httpPortNo, userName, password, 1200000,
				30000);
			if(0 != nRetCode){return nRetCode;}
			return 0;
		}
		#endregion

		#region 映像・音声タブ
		/// <summary>
		/// 音声配信 動作設定 切替値マッピングを作成
		/// </summary>
		protected override void CreateDeviceValTableAudioEnable()
		{
			GenericList.Dictionary<int,object> dicVal = new GenericList.Dictionary<int,object>();//ビジネス値,デバイス値
			dicVal.Add((int)eAudioEnable.DD_NONEED, (int)0);
			dicVal.Add((int)eAudioEnable.DD_NEED  , (int)1);
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAudioMode, dicVal);
		}
		#endregion

		#region 画像表示基本2登録
		/// <summary>
		/// JPEG画質 解像度 切替値のDeviceValTableを作成
		/// </summary>
		protected override void CreateDeviceValTableJpegResolution()
		{
			GenericList.Dictionary<int,object> dicVal = new GenericList.Dictionary<int, object>();//ビジネス値,デバイス値
			// All three resolutions map to 1. The resolution itself is carried by the
			// per-resolution parameter strings set in CreateCgiParameterNameTable.
			dicVal.Add((int)eJpegResolution.DD_QVGA  , (int)1);
			dicVal.Add((int)eJpegResolution.DD_VGA   , (int)1);
			dicVal.Add((int)eJpegResolution.DD_FullHD, (int)1);
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmJpegResolution, dicVal);
		}
		/// <summary>
		/// JPEG画質・JPEG間引送信間隔・解像度・キャプチャモード登録CGI作成
		/// </summary>
		/// <param name="deviceProperty">設定対象情報より取得したカメラ情報</param>
		/// <param name="strCGITexts">作成結果を格納するCGITextのList</param>
		/// <returns>0: 正常  0以外：errCode</returns>
		protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref GenericList.List<CGIText> strCGITexts)
		{
			int nRetCode;
			PropCamera now = (PropCamera)deviceProperty;
			// The ref list is replaced with a fresh one, so anything the caller passed in is no
			// longer referenced here. This lets the scan mode CGI be placed first.
			strCGITexts = new GenericList.List<CGIText>();//← 下記CreateCgiTextJpegの前に初期化処理
			
			// The cast requires a non-null int value. Only the full HD choice adds the
			// set_imagemode CGI, and it comes first in the list, ahead of the JPEG settings.
			if((int)eJpegResolution.DD_FullHD == (int)now.GetValue(PropCamera.PropFuncs.PropIndexJpegResolution))
			{//フルHD解像度の場合
				strCGITexts.Add(new CGIText("set_imagemode", "scanmode=full"));
			}
			GenericList.List<CGIText> strCGITextsJpeg = new GenericList.List<CGIText>();
			// The base CGIs are built into a separate list so the scan mode entry stays ahead of
			// them. On error, the partly filled strCGITexts is left as it is.
			nRetCode = base.CreateCgiTextJpeg(now, ref strCGITextsJpeg);
			if(0 != nRetCode){return nRetCode;}
			//引数のstrCGITextsにJPEG設定登録結果の文字列リストを追加する
			MergeStringList(strCGITexts, strCGITextsJpeg);
			return 0;
		}
		#endregion

		#region VMD機能 動き検知エリア登録CGI 検知時のアラーム出力
		/// <summary>
		/// CreateCgiTextVmdAreaのオーバーライド VMD機能の個数と、エリア座標個数が、NF28x は共通で使用するのでオーバーライドした
		/// </summary>
		/// <param name="deviceProperty"></param>
		/// <param name="strCGITexts"></param>
		/// <returns></returns>
		protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref GenericList.List<CGIText> strCGITexts)
		{
			int nRetCode;
			PropCamera now = (PropCamera)deviceProperty;
			
			//アップロード対象フラグチェック
			if(false == (bool)now.GetValue((int)eProperty_PropCamera.en_VmdArea))
			{
				return 0;
			}
			String strCGIParm = null;
			//エリア座標の設定
			GenericList.List<String> strAreaInfoList = new GenericList.List<string>();

			if (true == now.IsSupportProperty(
						now.ModelNo,
						(int)eProperty_PropCamera.en_DetectingAreaCornerCodList))
			{
				strCGIParm = null;
				//カメラが対象フラグの内容に依らず、VmdArea コレクションデータ分 送る
				int nMaxCount = now.GetMaximumPropertyItemCount(
					(int)eProperty_PropCamera.en_DetectingAreaCornerCodList);
				if(0 < nMaxCount)
				{
					// Area numbers are 1-based and items 0-based: with nMaxCount 4, areas 1 to 4
					// read items 0 to 3. Null items leave that area's corners out.
					for(int i = 1; i <= nMaxCount; ++i)
					{
						//deviceProperty からエリア座標の値を取得
						Object o = now.GetValue((int)eProperty_PropCamera.en_DetectingAreaCornerCodList, i - 1);

						if(null != o)
						{
							AlarmVmdArea area = (AlarmVmdArea)o;

							//左上のX
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, eValueKinds.eValNumeric,
								i, area.PosTopLeft.X, ref strCGIParm);
							if(0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
							//左上のY
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, eValueKinds.eValNumeric,
								i, area.PosTopLeft.Y, ref strCGIParm);
							if(0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
							//右下のX
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, eValueKinds.eValNumeric,
								i, area.PosBottomRight.X, ref strCGIParm);
							if(0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
							//右下のY
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, eValueKinds.eValNumeric,
								i, area.PosBottomRight.Y, ref strCGIParm);
							if(0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
						}
					}//エリア登録ここまで
				}
			}//エリア座標ここまで


			//状態 VMD機器 AddInfo に1番目からVMD機器の機能フラグを追加する
			if (true == now.IsSupportProperty(
				now.ModelNo,
				(int)eProperty_PropCamera.en_VmdState))
			{
				strCGIParm = null;
				//カメラが対象フラグの内容に依らず、エリア座標のコレクションデータ分 送る
				int nMaxCount = now.GetMaximumPropertyItemCount(
					(int)eProperty_PropCamera.en_DetectingAreaCornerCodList);
				if(0 < nMaxCount)
				{
					for(int i = 0; i < nMaxCount; ++i)
					{
						Object o = now.GetValue((int)eProperty_PropCamera.en_VmdState ,i);
						if(null != o)
						{
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdState, eValueKinds.eValNumeric, i + 1, (true==(bool)o)?1:0, ref strCGIParm);
							if(0 != nRetCode)
							{
								return nRetCode;
							}
							strAreaInfoList.Add(strCGIParm);
						}
					}
				}
			}
			//VMD種類
			//カメラが対象フラグの内容に依らず、個数分送る
			if (true == now.IsSupportProperty(now.ModelNo, (int)eProperty_PropCamera.en_VmdKind))
			{
				strCGIParm = null;
				// Kinds use their own maximum item count. Each item is unboxed to int and sent
				// with area number i + 1.
				int nMaxCount = now.GetMaximumPropertyItemCount((int)eProperty_PropCamera.en_VmdKind);
				if(0 < nMaxCount)
				{
					for (int i = 0; i < nMaxCount; ++i)
					{
						int nVal = (int)now.GetValue((int)eProperty_PropCamera.en_VmdKind, i);
						nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdKind, eValueKinds.eValNumeric, i + 1, nVal, ref strCGIParm);
						if (0 != nRetCode)
						{
							return nRetCode;
						}
						strAreaInfoList.Add(strCGIParm);
					}
				}
			}
			//検知感度 AddInfo に1番目からVMD機器の感度を追加する
			if (true == now.IsSupportProperty(
				now.ModelNo,
				(int)eProperty_PropCamera.en_VmdDetectSensitive))
			{
				//カメラが対象フラグの内容に依らず、エリア座標のコレクションデータ分 送る
				int nDataCount = now.GetMaximumPropertyItemCount(
					(int)eProperty_PropCamera.en_DetectingAreaCornerCodList);
				if(0 < nDataCount)
				{
					for(int i = 0; i < nDataCount; ++i)
					{
						Object o = now.GetValue((int)eProperty_PropCamera.en_VmdDetectSensitive ,i);
						if(null != o)
						{
							// Uses the two-placeholder format set in CreateCgiParameterNameTable,
							// filled with area number i + 1 and the value.
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive,
								eValueKinds.eValNumeric, i + 1,(int)o, ref strCGIParm);
							if(0 != nRetCode)
							{
								return nRetCode;
							}
							strAreaInfoList.Add(strCGIParm);
						}
					}
				}
			}

			//VMD通知のAddInfo とAreaInfoを結合して、登録するCGIを作成
			CGIText strCGIText = new CGIText();
			strCGIText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
			strCGIText.CGIParm = CombainCGIParms(strAreaInfoList);
			strCGITexts.Add(strCGIText);
			return 0;
		}
		#endregion

		#region 日時・NTP登録
		/// <summary>
		/// 日時・NTP登録CGI作成
		/// </summary>
		/// <param name="deviceProperty">設定対象情報より取得したカメラ情報</param>
		/// <param name="strCGITexts">作成結果を格納するCGITextのList</param>
		/// <returns>0: 正常  0以外：errCode</returns>
		protected override int CreateCgiTextDateTime(SADeviceProperty deviceProperty, ref GenericList.List<CGIText> strCGITexts)
		{
			// The base builds the date-time CGIs first, and its error code is returned before any
			// change here.
			int nRetCode = base.CreateCgiTextDateTime(deviceProperty, ref strCGITexts);
			if(0 != nRetCode){return nRetCode;}

			//[NP1004 画像1の表示位置 ★要注意固有の問題]
			//★ 要注意 NP1004 画像1の表示位置を設定する場合、CGIパラメータ"&display_place=ul"を追加登録する。
			//uploadConfig.cgi を経由するため、システム設定を登録した後に、OSDタグのディスプレイ位置変更指令を出す必要がある
			PropCamera now = (PropCamera)deviceProperty;
			if(true == now.UploadTargetFlag[(int)eProperty_PropCamera.en_Image1DisplayPlace])
			{
				// The flag is appended only when the first entry is the DateTime kind. If the base
				// put anything else first, the display position is not sent.
				if(0 < strCGITexts.Count 
					&& (int)CamCtrl.eCGITextKind.DateTime == strCGITexts[0].CGIType)
				{
					CGIText strCGIText = strCGITexts[0];
					strCGIText.CGIParm += "&display_place=ul";
				}
			}
			return 0;
		}
		#endregion
	}//CamCtrlNP100x
}//Lorvolin.Bus.AdminConsole.CameraControl
