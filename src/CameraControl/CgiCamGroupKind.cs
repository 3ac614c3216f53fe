/*
 * Pairs an upload group type with the array of CgiCamInfo entries that belong to it. Both can be
 * replaced through the setters, and the array is kept by reference rather than copied.
 */
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// アップロードグループ単位のCGI情報
	/// </summary>
	public class CgiCamGroupKind
	{
		protected CamCtrl.UploadGroupType m_grpType;
		protected CgiCamInfo[] m_grpList;

		/// <summary>
		/// グループ種別
		/// </summary>
		public CamCtrl.UploadGroupType GroupType
		{
			get { return m_grpType; }
			set { m_grpType = value; }
		}

		/// <summary>
		/// グループに属するCGI情報
		/// </summary>
		public CgiCamInfo[] GroupList
		{
			get { return m_grpList; }
			set { m_grpList = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CgiCamGroupKind(CamCtrl.UploadGroupType grpType, CgiCamInfo[] grpList)
		{
			m_grpType = grpType;
			m_grpList = grpList;
		}
	}//CgiCamGroupKind

}//Lorvolin.Bus.AdminConsole.CameraControl
