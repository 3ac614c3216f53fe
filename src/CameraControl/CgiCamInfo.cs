/*
 * Describes one kind of CGI to send to a camera: its kind, whether a reboot follows it, whether a
 * reboot is always required, its error class, and the delegate that builds its CGI texts. All
 * fields are set once in a constructor and only read afterwards.
 */
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// カメラに送信するCGI 1種類分の情報
	/// </summary>
	public class CgiCamInfo
	{
		private CamCtrl.eCGIKinds m_camCgiType;
		private bool m_bRebootAfterExecute;
		private bool m_bRebootAlways;
		private DeviceCtrl.eErrClasses m_eErrorClass;
		private DeviceCtrl.CreateCGITextsDelegate m_FuncCreateCGITexts;

		/// <summary>
		/// CGI種別
		/// </summary>
		public CamCtrl.eCGIKinds CGIType
		{
			get { return m_camCgiType; }
		}

		/// <summary>
		/// 実行後に再起動が必要か
		/// </summary>
		public bool RebootAfterExecute
		{
			get { return m_bRebootAfterExecute; }
		}

		/// <summary>
		/// 常に再起動が必要か
		/// </summary>
		public bool RebootAlways
		{
			get { return m_bRebootAlways; }
		}

		/// <summary>
		/// エラー分類
		/// </summary>
		public DeviceCtrl.eErrClasses ErrorClass
		{
			get { return m_eErrorClass; }
		}

		/// <summary>
		/// CGI作成処理
		/// </summary>
		public DeviceCtrl.CreateCGITextsDelegate CreateCGITexts
		{
			get { return m_FuncCreateCGITexts; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CgiCamInfo(CamCtrl.eCGIKinds type, bool bRebootAfterExecute, bool bRebootAlways, DeviceCtrl.eErrClasses errorClass, DeviceCtrl.CreateCGITextsDelegate delegateCreateCGITexts)
		{
			m_camCgiType = type;
			m_bRebootAfterExecute = bRebootAfterExecute;
			m_bRebootAlways = bRebootAlways;
			m_eErrorClass = errorClass;
			// The delegate is stored as given; a null delegate is not rejected here.
			m_FuncCreateCGITexts = delegateCreateCGITexts;
		}

		/// <summary>
		/// コンストラクタ（常時再起動なし）
		/// </summary>
		public CgiCamInfo(CamCtrl.eCGIKinds type, bool bRebootAfterExecute, DeviceCtrl.eErrClasses errorClass, DeviceCtrl.CreateCGITextsDelegate delegateCreateCGITexts)
		{
			m_camCgiType = type;
			m_bRebootAfterExecute = bRebootAfterExecute;
			// This overload serves entries that need no unconditional reboot. It fixes
			// RebootAlways to false and otherwise matches the five-argument constructor.
			m_bRebootAlways = false;
			m_eErrorClass = errorClass;
			m_FuncCreateCGITexts = delegateCreateCGITexts;
		}
	}//CgiCamInfo

}//Lorvolin.Bus.AdminConsole.CameraControl
