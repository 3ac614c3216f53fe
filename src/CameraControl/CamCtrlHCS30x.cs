/*
 * Provides one camera model's upload sequence and its top-view image request, reusing the shared
 * controller base for everything else. Base sequence setup runs first. A fresh group table then
 * replaces the field and is filled with five groups whose entries bind delegates to this
 * instance's builders. The Jpeg override builds one GET named CgiTopViewImage from the refresh
 * interval and any selected, supported resolution and quality. The alarm override returns whatever
 * the base builds.
 */
using System;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;

/// ===========================================================================
/// <summary>
/// カメラ制御クラス（ＨＣＳ３０Ｘ）
/// </summary>
/// ===========================================================================
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// カメラ制御クラス（ＨＣＳ３０Ｘ）
	/// </summary>
	public class CamCtrlHCS30x : CamCtrlHCM3xx
	{
		#region == プロパティ ==

		#region ModelNoプロパティ
		/// <summary>
		/// 機種番号を取得します。
		/// </summary>
		public override int ModelNo
		{
			// This is the fixed model constant, 81, and it is distinct from each sibling
			// controller in this folder.
			get { return 81; }
		}
		#endregion

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CamCtrlHCS30x()
			: base()
		{

		}

		/// <summary>
		/// アップロードシーケンスを生成します。
		/// </summary>
		protected override void CreateUploadCgiSequence()
		{

			// アップロードシーケンスの生成
			base.CreateUploadCgiSequence();

			// CGI情報を生成します。
			m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

			// The date-time group executes NTP before date. The table itself is filled in the Add
			// order below: Title, Jpeg, DateTime, Alarm, LineSpeed.
			CgiCamInfo[] arrCgiSectionDateTime =
			{
					new CgiCamInfo(eCGIKinds.CamCgiNTP			, false,DeviceCtrl.eErrClasses.ErrClsCgiNTP		 ,new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextDateNTP		 )),
					new CgiCamInfo(eCGIKinds.CamCgiDate			, false,DeviceCtrl.eErrClasses.ErrClsCgiDate	 ,new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextDateTime		 ))
			};
			CgiCamInfo[] arrCgiSectionTitle = 
			{
					new CgiCamInfo(eCGIKinds.CamCgiTitle		, false,DeviceCtrl.eErrClasses.ErrClsCgiTitle	 ,new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextCameraTitle	 )),
			};
			CgiCamInfo[] arrCgiSectionJpeg = 
			{
					new CgiCamInfo(eCGIKinds.CamCgiJpeg			, false, DeviceCtrl.eErrClasses.ErrClsCgiJpeg	 ,new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextJpeg			 )),
			};
			// Only the alarm and line-speed entries pass true as their second argument.
			CgiCamInfo[] arrCgiSectionAlarm = 
			{
					new CgiCamInfo(eCGIKinds.CamCgiVmdAlarm		,  true,DeviceCtrl.eErrClasses.ErrClsCgiVmdAlarm ,new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextVmdAlarm	 ))
			};
			CgiCamInfo[] arrCgiSectionLineSpeed =
			{
					new CgiCamInfo(eCGIKinds.CamCgiLineSpeed	,  true,DeviceCtrl.eErrClasses.ErrClsCgiLineSpeed,new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextLineSpeed	 ))
			};

			// タイトル
			m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Title, arrCgiSectionTitle));
			// Jpeg画像
			m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Jpeg, arrCgiSectionJpeg));
			// 日時
			m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.DateTime, arrCgiSectionDateTime));
			// 警報
			m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Alarm, arrCgiSectionAlarm));
			// 回線速度
			m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.LineSpeed, arrCgiSectionLineSpeed));
		}
		
		#region CGIText生成関数 (Cgi_TopViewImage)

		/// <summary>
		/// テキスト文字列を生成します。
		/// </summary>
		/// <param name="deviceProperty">デバイスプロパティクラス</param>
		/// <param name="strCGITexts">CGIパラメータ引渡先</param>
		protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// ターゲットあり
			bool isTarget = true;
			// The cast throws InvalidCastException when deviceProperty is not a PropCamera, and
			// nothing is added to the caller's list in that case.
			PropCamera propCamera = (PropCamera)deviceProperty;

			List<string> strCGIParms = new List<string>();
			CGIText cgiText;

			// Jpeg自動更新間隔
			strCGIParms.Add("TopSingleRefreshInterval=65535");

			// Jpeg解像度
			if (isTarget == deviceProperty.UploadTargetFlag[PropCamera.PS_HCM3_DEVICEKINDS_ENUM.TopViewResolution] &&
				isTarget == propCamera.IsSupportProperty(propCamera.ModelNo, PropCamera.PS_HCM3_DEVICEKINDS_ENUM.TopViewResolution))
			{
				// This runs only when both the upload flag and the support check return true. The
				// support check uses the model number held on the property object, not this
				// class's constant.
				string topViewResolution = ConvertDevicePropertyToDeviceValue(12,
																			  (int)deviceProperty.GetValue(PropCamera.PS_HCM3_DEVICEKINDS_ENUM.TopViewResolution));
				strCGIParms.Add(String.Format("TopSingleResolution={0}", topViewResolution));
			}
			// Jpeg品質
			if (isTarget == deviceProperty.UploadTargetFlag[PropCamera.PS_HCM3_DEVICEKINDS_ENUM.TopViewQuality] &&
				isTarget == propCamera.IsSupportProperty(propCamera.ModelNo, PropCamera.PS_HCM3_DEVICEKINDS_ENUM.TopViewQuality))
			{
				string topViewQuality = ConvertDevicePropertyToDeviceValue(13,
																		   (int)deviceProperty.GetValue(PropCamera.PS_HCM3_DEVICEKINDS_ENUM.TopViewQuality));
				strCGIParms.Add(String.Format("TopSingleQuality={0}", topViewQuality));
			}
			// 項目があれば
			if (0 < strCGIParms.Count)
			{
				// The four fixed entries end up at the front. With both settings selected, the
				// full order is Save, BannerUser, BannerImageUrl, BannerLinkUrl,
				// TopSingleRefreshInterval, TopSingleResolution, TopSingleQuality.
				strCGIParms.Insert(0, "Save=Save");
				strCGIParms.Insert(1, "BannerUser=17");
				strCGIParms.Insert(2, "BannerImageUrl=");
				strCGIParms.Insert(3, "BannerLinkUrl=");

				cgiText = new CGIText();
				cgiText.CGIName = "CgiTopViewImage";
				cgiText.CGIParm = CombainCGIParms(strCGIParms);
				cgiText.CGIhttpMethod = (int)HTTP_METHOD.GET;
				// This appends to the caller's list without clearing it, so texts added earlier
				// remain.
				strCGITexts.Add(cgiText);
			}
			// Any path that returns reports ERR_OK; failures above show up only as exceptions.
			return ERR_OK;
		}
		#endregion

		#region CGIText生成関数 (CgiVmdAlarm)

		/// <summary>
		/// テキスト文字列を生成します。
		/// </summary>
		/// <param name="deviceProperty">デバイスプロパティクラス</param>
		/// <param name="strCGITexts">CGIパラメータ引渡先</param>
		protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// 親クラスの実装を呼出
			return base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts);
		}
		#endregion

	}
}
