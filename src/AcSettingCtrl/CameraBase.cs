using System;
using System.Collections.Generic;
using System.Globalization;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcSettingCtrl
{
	/// <summary>
	/// Settings to apply to one camera: the setting values by item id, the CGIs the settings ask
	/// for, the CGIs of the next send (built per execute mode and for the user registration), and
	/// what came back from the send.
	/// </summary>
	public class CameraBase
	{
		#region Types
		/// <summary>
		/// Item ids of GetItemValue / SetItemValue.
		/// </summary>
		public static class DeviceProperty
		{
			/// <summary>Administrator user name the camera is logged in with (string).</summary>
			public const int ADMIN_USER = 0;
			/// <summary>Administrator password (string).</summary>
			public const int ADMIN_PASS = 1;
			/// <summary>User name to register as the administrator (string).</summary>
			public const int USER_INFO_NAME = 2;
			/// <summary>Password of the user to register (string).</summary>
			public const int USER_INFO_PASSWORD = 3;
			/// <summary>State of the settings (eState).</summary>
			public const int STATE = 4;
			/// <summary>State of the camera (eState).</summary>
			public const int STATE_CAMERA = 5;
			/// <summary>Key of the camera's before/after settings records (int).</summary>
			public const int DEVICE_BAD_KINDS = 6;
		}

		/// <summary>
		/// What an upload does.
		/// </summary>
		public enum eExecuteInfo
		{
			/// <summary>Register the users, send the settings and record the settings before and after with their difference.</summary>
			SET_BASIC = 0,
			/// <summary>Record the settings before and read the language and alarm register.</summary>
			SET_BASIC2 = 1,
			/// <summary>Register the users and send the settings for the camera's version.</summary>
			SET_BASIC3 = 2,
			/// <summary>Send the settings found to execute.</summary>
			SMART_SETTING = 3,
			/// <summary>Send the CGI list as it is and keep the response.</summary>
			SEND_LIST_CHANGE = 4,
		}

		/// <summary>
		/// States of the settings and the camera.
		/// </summary>
		public enum eState
		{
			/// <summary>Failed.</summary>
			NG = 0,
			/// <summary>CGI creation ended (with an error).</summary>
			CREATE_CGI_END = 1,
		}

		/// <summary>
		/// Setdata tag of the registered users: USERNAME01,"name".
		/// </summary>
		private const string SETDATA_USER_TAG = "USERNAME";

		/// <summary>
		/// CGI of the user registration.
		/// </summary>
		private const string CGI_REG_USER = "/cgi-bin/reg_user";

		/// <summary>
		/// Access level of a registered administrator (PropCamera.eUserAccessLevel.Administrator).
		/// </summary>
		private const int ACCESS_LEVEL_ADMINISTRATOR = 1;
		#endregion

		#region Fields
		/// <summary>
		/// Item values by item id.
		/// </summary>
		private readonly Dictionary<int, object> m_Items = new Dictionary<int, object>();

		/// <summary>
		/// Values read from the camera's setdata by index (DeviceCtrl.eBasicResultsIndex).
		/// </summary>
		private readonly Dictionary<int, string> m_SetDataParams = new Dictionary<int, string>();

		/// <summary>
		/// Index in CGIList of the first CGI to execute, found by FindExecuteItem (-1: none).
		/// </summary>
		private int m_nExecuteIndex = -1;
		#endregion

		#region Properties
		/// <summary>
		/// What the upload does (an eExecuteInfo).
		/// </summary>
		public int ExecuteInfo { get; set; }

		/// <summary>
		/// HTTP method the CGIs are sent with.
		/// </summary>
		public DeviceCtrl.HttpMethods HttpMethodsType { get; set; }

		/// <summary>
		/// CGIs the settings ask for, in order.
		/// </summary>
		public List<CGIText> CGIList { get; set; } = new List<CGIText>();

		/// <summary>
		/// CGIs of the next send.
		/// </summary>
		public List<CGIText> CgiSendTable { get; set; } = new List<CGIText>();

		/// <summary>
		/// Indexes of the CGIs that failed in the last send.
		/// </summary>
		public List<int> CgiSendError { get; set; }

		/// <summary>
		/// Response of the last SEND_LIST_CHANGE send.
		/// </summary>
		public string ResponseData { get; set; }

		/// <summary>
		/// Setdata items that changed with the upload (tag, value after).
		/// </summary>
		public Dictionary<string, string> SetDataDiffTbl { get; set; }

		/// <summary>
		/// Alarm register after the upload.
		/// </summary>
		public string SetDataDiffAlarm { get; set; }

		/// <summary>
		/// Language after the upload.
		/// </summary>
		public string SetDataDiffLanguage { get; set; }
		#endregion

		#region Items
		/// <summary>
		/// Value of an item; null when it is not set.
		/// </summary>
		/// <param name="nItem">Item id (a DeviceProperty value).</param>
		/// <param name="value">Receives the value.</param>
		public void GetItemValue(int nItem, ref object value)
		{
			m_Items.TryGetValue(nItem, out value);
		}

		/// <summary>
		/// Sets the value of an item.
		/// </summary>
		/// <param name="nItem">Item id (a DeviceProperty value).</param>
		/// <param name="value">Value.</param>
		public void SetItemValue(int nItem, object value)
		{
			m_Items[nItem] = value;
		}

		/// <summary>
		/// Keeps a value read from the camera's setdata (e.g. the language layout).
		/// </summary>
		/// <param name="nIndex">Index (a DeviceCtrl.eBasicResultsIndex).</param>
		/// <param name="value">Value.</param>
		public void SetSetDataParam(int nIndex, string value)
		{
			m_SetDataParams[nIndex] = value;
		}

		/// <summary>
		/// An item's value as text; empty when it is not set.
		/// </summary>
		private string GetItemText(int nItem)
		{
			object value;
			return (m_Items.TryGetValue(nItem, out value) && null != value) ? value.ToString() : string.Empty;
		}
		#endregion

		#region CGI lists
		/// <summary>
		/// SET_BASIC: the send takes every CGI of the list.
		/// </summary>
		/// <param name="nCount">Receives the number of CGIs to send.</param>
		/// <returns>DefineCommon.AC_OK, or AC_WRN_NOT_EXECUTE when there is nothing to send.</returns>
		public int CreateCgiTexts(ref int nCount)
		{
			return FillSendTable(0, null, ref nCount);
		}

		/// <summary>
		/// SMART_SETTING: the send takes the CGIs from the one FindExecuteItem found.
		/// </summary>
		/// <param name="nCgiType">Receives the CGI kind of the first CGI sent.</param>
		/// <returns>DefineCommon.AC_OK, or AC_WRN_NOT_EXECUTE when there is nothing to send.</returns>
		public int CreateCgiTexts2(ref int nCgiType)
		{
			int nCount = 0;
			int nRet = FillSendTable(Math.Max(0, m_nExecuteIndex), null, ref nCount);
			if (0 < CgiSendTable.Count)
			{
				nCgiType = CgiSendTable[0].CGIType;
			}
			return nRet;
		}

		/// <summary>
		/// SET_BASIC3: the send takes the CGIs of the list with "{0}" in their parameters replaced
		/// by the camera's version.
		/// </summary>
		/// <param name="strVersion">Firmware version of the camera.</param>
		/// <param name="nCount">Receives the number of CGIs to send.</param>
		/// <returns>DefineCommon.AC_OK, or AC_WRN_NOT_EXECUTE when there is nothing to send.</returns>
		public int CreateCgiTexts3(string strVersion, ref int nCount)
		{
			return FillSendTable(0, strVersion ?? string.Empty, ref nCount);
		}

		/// <summary>
		/// SEND_LIST_CHANGE: the send takes the CGI list as it is.
		/// </summary>
		/// <returns>DefineCommon.AC_OK, or AC_WRN_NOT_EXECUTE when the list is empty.</returns>
		public int CGISendListChange()
		{
			int nCount = 0;
			return FillSendTable(0, null, ref nCount);
		}

		/// <summary>
		/// Finds the first CGI of the list that names a CGI to execute.
		/// </summary>
		/// <param name="nIndex">Receives its index in CGIList; -1 when the list has none.</param>
		/// <returns>True when the list has CGIs (an index of -1 then means none can be executed).</returns>
		public bool FindExecuteItem(ref int nIndex)
		{
			m_nExecuteIndex = -1;
			if (null == CGIList || 0 == CGIList.Count)
			{
				nIndex = -1;
				return false;
			}
			m_nExecuteIndex = CGIList.FindIndex(delegate(CGIText text) { return !string.IsNullOrEmpty(text.CGIName); });
			nIndex = m_nExecuteIndex;
			return true;
		}

		/// <summary>
		/// Sets the send table to copies of the CGIs of the list from an index, with "{0}" in the
		/// parameters replaced by a text when one is given.
		/// </summary>
		private int FillSendTable(int nStart, string strInsert, ref int nCount)
		{
			List<CGIText> table = new List<CGIText>();
			if (null != CGIList)
			{
				for (int i = nStart; i < CGIList.Count; i++)
				{
					CGIText source = CGIList[i];
					CGIText text = new CGIText(source.CGIName, source.CGIParm);
					if (null != strInsert && null != text.CGIParm)
					{
						text.CGIParm = text.CGIParm.Replace("{0}", strInsert);
					}
					text.CGIType = source.CGIType;
					text.CGIhttpMethod = source.CGIhttpMethod;
					text.CGIRetryCnt = source.CGIRetryCnt;
					text.CGIRetryInterval = source.CGIRetryInterval;
					table.Add(text);
				}
			}
			CgiSendTable = table;
			nCount = table.Count;
			return (0 < table.Count) ? DefineCommon.AC_OK : DefineCommon.AC_WRN_NOT_EXECUTE;
		}
		#endregion

		#region Users
		/// <summary>
		/// True when a user is to be registered as the administrator.
		/// </summary>
		public bool SecurityRegistCheck()
		{
			return !string.IsNullOrEmpty(GetItemText(DeviceProperty.USER_INFO_NAME));
		}

		/// <summary>
		/// Users registered on the camera, from its setdata (USERNAME01,"name" lines): name and user number.
		/// </summary>
		/// <param name="setData">The camera's setdata text.</param>
		public Dictionary<string, int> GetSecurityUserList(string setData)
		{
			Dictionary<string, int> users = new Dictionary<string, int>();
			if (string.IsNullOrEmpty(setData))
			{
				return users;
			}
			foreach (string line in setData.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!line.StartsWith(SETDATA_USER_TAG, StringComparison.Ordinal))
				{
					continue;
				}
				int nComma = line.IndexOf(',');
				int nUserNo;
				if (nComma < 0 || !int.TryParse(line.Substring(SETDATA_USER_TAG.Length, nComma - SETDATA_USER_TAG.Length),
						NumberStyles.None, CultureInfo.InvariantCulture, out nUserNo))
				{
					continue;
				}
				string name = line.Substring(nComma + 1).Trim().Trim('"');
				if (0 < name.Length && !users.ContainsKey(name))
				{
					users.Add(name, nUserNo);
				}
			}
			return users;
		}

		/// <summary>
		/// Send table: one reg_user CGI deleting each user of the list, except the user to register.
		/// </summary>
		/// <param name="users">Users (name and user number).</param>
		/// <returns>CGIControl ERR_SUCCESS, or ERR_WARNING_CGI_FILE_NOFOUND when there is no one to delete.</returns>
		public int CreateCgiTextDelUserName(Dictionary<string, int> users)
		{
			string newUser = GetItemText(DeviceProperty.USER_INFO_NAME);
			List<CGIText> table = new List<CGIText>();
			foreach (KeyValuePair<string, int> user in users)
			{
				if (user.Key != newUser)
				{
					table.Add(UserCgi("delete=" + Uri.EscapeDataString(user.Key)));
				}
			}
			CgiSendTable = table;
			return (0 < table.Count) ? (int)DeviceCtrl.CGIControl.ERR_SENDING_CGI.ERR_SUCCESS
				: (int)DeviceCtrl.CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND;
		}

		/// <summary>
		/// Send table: a reg_user CGI giving the logged-in administrator the name and password to
		/// register, unless the camera is already logged in under that name.
		/// </summary>
		/// <param name="nExistUserNo">Receives 0 when the CGI was made; 1 when the name is already the administrator's.</param>
		/// <returns>CGIControl ERR_SUCCESS, or ERR_WARNING_CGI_FILE_NOFOUND when no CGI was made.</returns>
		public int CreateCgiTextRegistAdminUser(ref int nExistUserNo)
		{
			string newUser = GetItemText(DeviceProperty.USER_INFO_NAME);
			if (newUser == GetItemText(DeviceProperty.ADMIN_USER))
			{
				nExistUserNo = 1;
				CgiSendTable = new List<CGIText>();
				return (int)DeviceCtrl.CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND;
			}
			nExistUserNo = 0;
			CgiSendTable = new List<CGIText> { RegistUserCgi(newUser) };
			return (int)DeviceCtrl.CGIControl.ERR_SENDING_CGI.ERR_SUCCESS;
		}

		/// <summary>
		/// Send table: the reg_user CGI registering the user (name, password and administrator level).
		/// </summary>
		/// <returns>CGIControl ERR_SUCCESS, or ERR_WARNING_CGI_FILE_NOFOUND when no user is to be registered.</returns>
		public int CreateCgiTextRegistAllUser()
		{
			string newUser = GetItemText(DeviceProperty.USER_INFO_NAME);
			if (0 == newUser.Length)
			{
				CgiSendTable = new List<CGIText>();
				return (int)DeviceCtrl.CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND;
			}
			CgiSendTable = new List<CGIText> { RegistUserCgi(newUser) };
			return (int)DeviceCtrl.CGIControl.ERR_SENDING_CGI.ERR_SUCCESS;
		}

		/// <summary>
		/// The reg_user CGI registering a user with the password to register as administrator.
		/// </summary>
		private CGIText RegistUserCgi(string name)
		{
			string password = Uri.EscapeDataString(GetItemText(DeviceProperty.USER_INFO_PASSWORD));
			return UserCgi(string.Format(CultureInfo.InvariantCulture, "name={0}&password={1}&repassword={1}&access_level={2}",
				Uri.EscapeDataString(name), password, ACCESS_LEVEL_ADMINISTRATOR));
		}

		/// <summary>
		/// A reg_user CGI with a parameter text, sent with the camera's HTTP method.
		/// </summary>
		private CGIText UserCgi(string parameter)
		{
			CGIText text = new CGIText(CGI_REG_USER, parameter);
			text.CGIhttpMethod = (int)HttpMethodsType;
			return text;
		}
		#endregion
	}
}
