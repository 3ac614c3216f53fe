/*
 * Collects the CGI texts to send to one camera, together with its model number, IP address and
 * admin credentials. It drops any text whose parameter string was already added. Callers pass
 * lists to AddCGITexts in order and read the merged result from CGITexts. The list and the
 * Hashtable are created in the constructor and grow together.
 */
using System.Collections;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// 1台分のカメラに送信するCGIを重複なしで集約するクラス
	/// </summary>
	public class CGIEncoderCommon
	{
		protected InfoIpAddr m_InfoIPAddr;
		protected int m_nModelNo;
		protected string m_strAdminUsername;
		protected string m_strAdminPassword;
		protected List<CGIText> m_IntegratedCgiTextList;
		/// <summary>
		/// Holds each CGIParm already added as a key. The stored value is always 0, and only the
		/// key lookup is read.
		/// </summary>
		protected Hashtable m_CheckCgiDuplicateHash;

		/// <summary>
		/// カメラのIPアドレス
		/// </summary>
		public InfoIpAddr IPAddr
		{
			get { return m_InfoIPAddr; }
		}

		/// <summary>
		/// 機種No
		/// </summary>
		public int ModelNo
		{
			get { return m_nModelNo; }
		}

		/// <summary>
		/// 管理者ユーザ名
		/// </summary>
		public string AdminUsername
		{
			get { return m_strAdminUsername; }
		}

		/// <summary>
		/// 管理者パスワード
		/// </summary>
		public string AdminPassword
		{
			get { return m_strAdminPassword; }
		}

		/// <summary>
		/// 集約したCGIのList
		/// </summary>
		public List<CGIText> CGITexts
		{
			// Returns the live list rather than a copy, so items added through it skip the
			// duplicate check.
			get { return m_IntegratedCgiTextList; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CGIEncoderCommon(int nModelNo, InfoIpAddr ipAddr, string strUser, string strPass)
		{
			m_nModelNo = nModelNo;
			m_InfoIPAddr = ipAddr;
			m_strAdminUsername = strUser;
			m_strAdminPassword = strPass;
			m_IntegratedCgiTextList = new List<CGIText>();
			m_CheckCgiDuplicateHash = new Hashtable();
		}

		/// <summary>
		/// CGIを追加する（同じパラメータのCGIは追加しない）
		/// </summary>
		/// <param name="kind">CGI種別</param>
		/// <param name="strCGIs">追加するCGITextのList</param>
		public void AddCGITexts(CamCtrl.eCGIKinds kind, List<CGIText> strCGIs)
		{
			foreach (CGIText cgiText in strCGIs)
			{
				// Duplicates are judged by CGIParm alone. The first text wins, and a later one
				// with the same parameter but a different CGIName is dropped. A null CGIParm makes
				// Hashtable throw ArgumentNullException.
				if (false == m_CheckCgiDuplicateHash.ContainsKey(cgiText.CGIParm))
				{
					m_IntegratedCgiTextList.Add(cgiText);
					m_CheckCgiDuplicateHash.Add(cgiText.CGIParm, 0);
				}
			}
		}
	}//CGIEncoderCommon

}//Lorvolin.Bus.AdminConsole.CameraControl
