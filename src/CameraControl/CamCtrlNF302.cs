/*
 * Adapts the common camera control to the NF302 model. It reports its own model number and
 * replaces the multicast address parameter format. It waits longer after a firmware update and
 * after a reboot, maps JPEG resolutions to its own device values, and builds the VMD alarm CGI
 * from the single VmdArea flag. Each wait override sleeps first and then defers to the base check.
 */
using System;
using System.Net;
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
	/// CamCtrl派生クラス（NF302用）
	/// </summary>
	public class CamCtrlNF302 : CamCtrl
	{
		#region プロパティ
		/// <summary>
		/// 対応機種に応じた機種NoをpublicプロパティでGetメソッドのみ定義
		/// </summary>
		public override int ModelNo
		{
			get{ return 8;}
		}
		#endregion

		#region 構築
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CamCtrlNF302()
		{
			bool blnComplete = false;
			try
			{
				// Replaces the inherited format for the multicast address; {0} takes the address
				// value when the parameter is formatted.
				m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegMulticastAddr] = "multicast_addr={0}";
				blnComplete = true;
			}
			finally
			{
				// If the assignment throws, the object is disposed before the exception leaves the
				// constructor, since no caller will get a reference to dispose it.
				if (false == blnComplete) { Dispose(true); }
			}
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
			//NF302 のファーム更新終了待ち時間は、NF284 と違うため、オーバーライドする
            Thread.Sleep(240000);
			// The fixed 240000 ms sleep (4 minutes) runs before the base wait, so the whole call
			// takes at least that long and cannot be aborted during it.
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}
		#endregion

		#region 再起動後の起動確認処理
		/// <summary>
		/// 再起動後の起動確認処理（overrideメソッド）
		/// </summary>
		/// <returns>0: 正常  0以外: 異常</returns>
		protected override int WaitForReboot()
		{//NF302 の再起動時間は、NF28x と合わない
			bool blnIsAbort = true;
			// Polls m_IsAbort the same way as the NF28x wait but for 40 passes: about 40 s with a
			// check each second, then the base reboot check.
			for(int i = 0; i < 40; ++i)
			{//NF302 の再起動時間は、40[秒] とする
				if (blnIsAbort == m_IsAbort)
				{//abortが指示された場合
					Debug.WriteLine("再起動待ち中断(i-PROカメラ:NF302)");
					return DeviceCtrl.MakeDllRetCode(5000, 5061);
				}
                Thread.Sleep(1000);
			}
			return base.WaitForReboot();
		}
		#endregion

		#region 映像・音声タブ
		/// <summary>
		/// JPEG画質 解像度 切替値のDeviceValTableを作成
		/// </summary>
		protected override void CreateDeviceValTableJpegResolution()
		{
			Generic.Dictionary<int,object> dicVal = new Generic.Dictionary<int, object>();//ビジネス値,デバイス値
			dicVal.Add((int)eJpegResolution.DD_QVGA  , (int) 320);
			dicVal.Add((int)eJpegResolution.DD_VGA   , (int) 640);
			dicVal.Add((int)eJpegResolution.DD_FullHD, (int)1280);
			m_DeviceValTable.Add((int)eCamParamKinds.CamParmJpegResolution, dicVal);
		}
		#endregion

		#region VMD機能 動き検知エリア登録CGI 検知時のアラーム出力
		/// <summary>
		/// CreateCgiTextVmdAlarmのオーバーライド 検知時のアラーム出力登録CGIを作成する
		/// </summary>
		/// <param name="deviceProperty"></param>
		/// <param name="strCGITexts"></param>
		/// <returns></returns>
		protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera now = (PropCamera)deviceProperty;
			int nRetCode;
			//検知時アラーム出力の設定
			String strAlarmInfo = String.Empty;
			String strCGITextParm = String.Empty;
			// The parameter name is looked up with index 0 and must be a format with one
			// placeholder. It is filled with "1" when VmdArea is true and "0" otherwise.
			nRetCode = GetCGIParamName(eCamParamKinds.CamParmVmdAlarm, 0, ref strCGITextParm);
			if (0 != nRetCode)
			{
				return nRetCode;
			}
			if (true == (bool)now.GetValue((int)eProperty_PropCamera.en_VmdArea))//★要注意プロパティ
			{
				strAlarmInfo = String.Format(null, strCGITextParm, "1");//★要注意内部仕様情報固定文字列
			}
			else
			{
				strAlarmInfo = String.Format(null, strCGITextParm, "0");//★要注意内部仕様情報固定文字列
			}
			//CGIText作成
			CGIText strCGIText = new CGIText();
			strCGIText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdAlarm);
			strCGIText.CGIParm = strAlarmInfo;
			// Unlike the area CGI, this one is always added, and the upload flag is not checked.
			strCGITexts.Add(strCGIText);
			return 0;
		}
		#endregion

	}//CamCtrlNF302

}//Lorvolin.Bus.AdminConsole.CameraControl
