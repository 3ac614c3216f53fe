/*
 * Adapts the common camera control to the NF28x model. It reports its own model number and waits a
 * fixed extra period, polling for abort, before the shared reboot check. It maps the audio setting
 * so that off sends 0. It builds the motion-detection CGI from area corners, per-area enable
 * states and one sensitivity value. Each override plugs into a hook of CamCtrl and returns 0 on
 * success or the error code of the first failing step.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using Generic = System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// CamCtrl派生クラス（NF284用）
	/// </summary>
	public class CamCtrlNF28x : CamCtrl
	{
		#region プロパティ
		/// <summary>
		/// 対応機種に応じた機種NoをpublicプロパティでGetメソッドのみ定義
		/// </summary>
		public override int ModelNo
		{
			get{ return 0;}
		}
		#endregion

		#region 構築
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNF28x()
        {
        }
		#endregion

		#region 再起動後の起動確認処理
		/// <summary>
		/// 再起動後の起動確認処理（overrideメソッド）
		/// </summary>
		/// <returns>0: 正常  0以外: 異常</returns>
		protected override int WaitForReboot()
		{//NF284 の再起動時間は、NP1004 と合わない
			// m_IsAbort is polled once per second before each sleep, so an abort is seen within
			// about one second. With no abort, the loop waits 35 × 1 s = 35 s and then runs the
			// base reboot check.
			bool blnIsAbort = true;
			for(int i = 0; i < 35; ++i)
			{//NF284 の再起動時間は、NP1004 の30[秒] + i-PRO の 5[秒] = 35[秒]とする
				if (blnIsAbort == m_IsAbort)
				{//abortが指示された場合
					Debug.WriteLine("再起動待ち中断(i-PROカメラ:NF28x)");
					return DeviceCtrl.MakeDllRetCode(5000, 5061);
				}
                Thread.Sleep(1000);
			}
			return base.WaitForReboot();
		}
		#endregion

		#region 映像・音声タブ
		/// <summary>
		/// 音声配信 動作設定 切替値マッピングを作成
		/// </summary>
		protected override void CreateDeviceValTableAudioEnable()
		{//NF284は、音声無効の場合 0 を送信する
			// The map is stored under CamParmAudioMode, so lookups of that kind translate the
			// off/on choice to 0/1.
			Generic.Dictionary<int,object> dicVal = new Generic.Dictionary<int, object>();//ビジネス値,デバイス値
			dicVal.Add((int)eAudioEnable.DD_NONEED, (int)0);
			dicVal.Add((int)eAudioEnable.DD_NEED  , (int)1);
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAudioMode, dicVal);
		}
		#endregion

		#region 画像表示基本1登録
		/// <summary>
		/// CreateCgiTextVmdAreaのオーバーライド VMD機能の個数と、エリア座標個数が、NF28x は共通で使用するのでオーバーライドした
		/// </summary>
		/// <param name="deviceProperty"></param>
		/// <param name="strCGITexts"></param>
		/// <returns></returns>
		protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// The cast assumes a PropCamera. Nothing is added and 0 is returned when the upload
			// flag for VmdArea is off or VmdArea itself is false.
			PropCamera now = (PropCamera)deviceProperty;
			
			//アップロード対象フラグチェック チェック処理を追加する場合、下の配列添字を変更すること
			if (false == now.UploadTargetFlag[(int)eProperty_PropCamera.en_VmdArea])
				return 0;
			if (false == (bool)now.GetValue((int)eProperty_PropCamera.en_VmdArea))
				return 0;
			int nRetCode;
			String strCGIParm = null;

			//エリア座標のAddInfoに１端末分の設定を追加
			Generic.List<String> strAreaInfoList = new Generic.List<string>();

			if (true == now.IsSupportProperty(now.ModelNo, (int)eProperty_PropCamera.en_DetectingAreaCornerCodList))
			{
				strCGIParm = null;
				//カメラが対象フラグの内容に依らず、VmdArea コレクションデータ分 送る
				int nMaxCount = now.GetMaximumPropertyItemCount(
					(int)eProperty_PropCamera.en_DetectingAreaCornerCodList);
				if (0 < nMaxCount)
				{
					// CGI area numbers are 1-based while property items are 0-based. With
					// nMaxCount 4, areas 1 to 4 come from items 0 to 3. Null items are skipped, so
					// their area number is left out of the CGI.
					for (int i = 1; i <= nMaxCount; ++i)
					{
						//deviceProperty からエリア座標の値を取得
						Object o = now.GetValue((int)eProperty_PropCamera.en_DetectingAreaCornerCodList, i - 1);

						if (null != o)
						{
							AlarmVmdArea area = (AlarmVmdArea)o;

							//左上のX
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, eValueKinds.eValNumeric,
								i, area.PosTopLeft.X, ref strCGIParm);
							// On an error the method returns at once. Parameters gathered so far
							// are discarded, and strCGITexts is left unchanged.
							if (0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
							//左上のY
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, eValueKinds.eValNumeric,
								i, area.PosTopLeft.Y, ref strCGIParm);
							if (0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
							//右下のX
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, eValueKinds.eValNumeric,
								i, area.PosBottomRight.X, ref strCGIParm);
							if (0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
							//右下のY
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, eValueKinds.eValNumeric,
								i, area.PosBottomRight.Y, ref strCGIParm);
							if (0 != nRetCode) { return nRetCode; }
							strAreaInfoList.Add(strCGIParm);
						}
					}//エリア登録ここまで
				}
			}//エリア座標ここまで

			//①VMD機器有効 機能フラグ処理 カメラが対象フラグの内容に依らず、
			//VMD機器 AddInfo に1番目からVMD機器の機能フラグを追加する
			if (true == now.IsSupportProperty(now.ModelNo, (int)eProperty_PropCamera.en_VmdState))
			{
				strCGIParm = null;
				//カメラが対象フラグの内容に依らず、エリア座標のコレクションデータ分 送る
				int nMaxCount = now.GetMaximumPropertyItemCount(
					(int)eProperty_PropCamera.en_DetectingAreaCornerCodList);
				if (0 < nMaxCount)
				{
					for (int i = 0; i < nMaxCount; ++i)
					{
						Object o = now.GetValue((int)eProperty_PropCamera.en_VmdState, i);
						if (null != o)
						{
							nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdState, eValueKinds.eValNumeric, i + 1, (true == (bool)o) ? 1 : 0, ref strCGIParm);
							if (0 != nRetCode)
							{
								return nRetCode;
							}
							strAreaInfoList.Add(strCGIParm);
						}
					}
				}
			}
			//②VMD検知感度 AddInfo に1番目のVMD機器の感度を追加する
			if (true == now.IsSupportProperty(now.ModelNo, (int)eProperty_PropCamera.en_VmdDetectSensitive))
			{
				// Only item 0 is read, and it is passed without an area number, so one sensitivity
				// value is sent for the whole camera.
				Object o = now.GetValue((int)eProperty_PropCamera.en_VmdDetectSensitive, 0);
				if (null != o)
				{
					strCGIParm = null;
					nRetCode = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)o, ref strCGIParm);
					if (0 != nRetCode)
					{
						return nRetCode;
					}
					strAreaInfoList.Add(strCGIParm);
				}
			}

			//VMD通知のAddInfo とAreaInfoを結合して、登録するCGIを作成
			if (0 < strAreaInfoList.Count)
			{
				CGIText strCGIText = new CGIText();
				strCGIText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
				strCGIText.CGIParm = CombainCGIParms(strAreaInfoList);
				strCGITexts.Add(strCGIText);
			}
			return 0;
		}
		#endregion

    }//CamCtrlNF28x

}//Lorvolin.Bus.AdminConsole.CameraControl
