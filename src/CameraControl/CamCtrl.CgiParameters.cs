/*
 * Builds the CGI request text sent to the camera and fills the tables used to turn property values
 * into device values. The CreateCGIParm overloads fetch a format template through GetCGIParamName
 * from m_UploadCgiParmNameTable. They convert the property value with
 * ConvertDevicePropertyToDeviceValue or ConvertIp, then run string.Format, so a template's
 * placeholders must match the arguments each overload passes. The CreateDeviceValTable methods
 * each register one value map in m_DeviceValTable under the int cast of an eCamParamKinds value.
 * CreateLogInformation appends HTTP and FTP log sources to m_LogInfoList after the base entries,
 * and Setdata3ParamMergeFlgToUpload scans a settings text and appends multi-address requests to
 * four parallel lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// 機器制御の固有クラス
	/// </summary>
	public partial class CamCtrl : SACamControl
	{
		#region (virtual 機種依存あり)
		protected virtual CGIText CreateCGIText(CamCtrl.eCGIKinds kind, object val)
		{
			// A kind with no entry in m_CgiNameTable yields null rather than an empty CGIText, so
			// callers have to test the result before using it.
			if ( false == m_CgiNameTable.ContainsKey((int)kind) ) {
				return null;
			}

			CGIText data = new CGIText();
			string path = m_CgiNameTable[(int)kind];

			// The first '?' decides the split: text before it becomes the CGI name and text after
			// it becomes the parameter string. Only the side that is formatted has its
			// placeholders filled.
			int nIndex = path.IndexOf("?");

			if (0 > nIndex) {
				// With no '?', the whole path is formatted with val and goes into CGIName, and
				// CGIParm keeps whatever value a new CGIText starts with.
				data.CGIName = string.Format(path, val);
			}
			else {
				// The name part is stored as is, so a placeholder before the '?' stays
				// unformatted. For example, "/cgi-bin/set_x?mode={0}" with val 3 gives CGIName
				// "/cgi-bin/set_x" and CGIParm "mode=3".
				string sText = path.Substring(0, nIndex);
				data.CGIName = sText;
				// Steps past the '?' so it appears in neither the name nor the parameter string.
				nIndex++;

				data.CGIParm = string.Format(path.Substring(nIndex, path.Length - nIndex), val);
			}
			return data;
		}

		/// <summary>
		/// マルチアドレス設定のCGIリストを作成する。
		/// </summary>
		/// <param name="strSetData"></param>
		/// <param name="iCGIhttpMethodList"></param>
		/// <param name="strCGINameList"></param>
		/// <param name="strCGIParmList"></param>
		/// <param name="brebootList"></param>
		/// <param name="mergeFlg"></param>
		/// <returns></returns>
		protected virtual int Setdata3ParamMergeFlgToUpload(	string strSetData
															,	List<int> iCGIhttpMethodList
															, List<string> strCGINameList
															,	List<string> strCGIParmList
															,	List<bool> brebootList
															,	long mergeFlg )
		{
			// Counts the requests appended by this call, which is also the number of new items
			// added to each of the four lists.
			int cgiCount = 0;
			// Only bit 0 of mergeFlg is tested. When it is clear, the method returns 0 and leaves
			// every list as it was.
			if ( (mergeFlg & 1L) != 0 ) {
				int nTmpIdx;

				// 本体 → ローカルサーバへのJPEGマルチアドレス設定
				for (int nIdx = 0; nIdx < SET_MPEG_MULTI_ADDR_ST1_TBL.Length; ++nIdx) {
					// Searches for an occurrence of the key that is immediately followed by a
					// comma. An occurrence without a comma is skipped by restarting the search one
					// character further on, so a key that is only a prefix of a longer name at
					// that spot is not taken.
					nTmpIdx = 0;
					while (0 <= nTmpIdx && nTmpIdx <= strSetData.Length) {
						nTmpIdx = strSetData.IndexOf(SET_MPEG_MULTI_ADDR_ST1_TBL[nIdx], nTmpIdx);
						if (0 > nTmpIdx) {
							break;
						}
						if (strSetData.Substring(SET_MPEG_MULTI_ADDR_ST1_TBL[nIdx].Length + nTmpIdx, 1) == ",") {
							break;
						}
						nTmpIdx++;
					}
					// A negative index means no comma-terminated occurrence of this key exists, so
					// no request is produced for it.
					if (0 > nTmpIdx) {
						continue;
					}

					// The value starts two characters past the end of the key, skipping the comma
					// and the character after it. It ends two characters before the next "\n". For
					// example, a key of length 5 at index 10 gives start 17, and a newline at 30
					// gives length 30 - 2 - 17 = 11.
					int nStartIdx = nTmpIdx + SET_MPEG_MULTI_ADDR_ST1_TBL[nIdx].Length + 2;
					int nParmLen = strSetData.IndexOf("\n", nStartIdx) - 2 - nStartIdx;
					string strParm = strSetData.Substring(nStartIdx, nParmLen);

					// Every match appends exactly one item to each of the four lists, keeping them
					// aligned by position. Method code 1 and a false reboot flag are used for all
					// of these requests.
					++cgiCount;
					iCGIhttpMethodList.Add(1);
					strCGINameList.Add(string.Format("/cgi-bin/set_mpeg"));
					// The parameter name is taken from CGI_MULTI_ADDR_TBL at the same index as the
					// search key, so the key tables and CGI_MULTI_ADDR_TBL are read as parallel
					// arrays.
					strCGIParmList.Add(string.Format(CGI_MULTI_ADDR_TBL[nIdx] + "={0}", strParm));
					brebootList.Add(false);
				}

				for (int nIdx = 0; nIdx < SET_MPEG_MULTI_ADDR_ST2_TBL.Length; ++nIdx) {
					// Unlike the first table, this search takes the first occurrence of the key
					// with no comma check. It still skips two characters after the key before
					// reading the value.
					int nStartIdx = strSetData.IndexOf(SET_MPEG_MULTI_ADDR_ST2_TBL[nIdx], 0);
					if (0 > nStartIdx) {
						continue;
					}

					nStartIdx += SET_MPEG_MULTI_ADDR_ST2_TBL[nIdx].Length + 2;
					int nParmLen = strSetData.IndexOf("\n", nStartIdx) - 2 - nStartIdx;
					string strParm = strSetData.Substring(nStartIdx, nParmLen);

					++cgiCount;
					iCGIhttpMethodList.Add(1);
					strCGINameList.Add(string.Format("/cgi-bin/set_mpeg_2"));
					strCGIParmList.Add(string.Format(CGI_MULTI_ADDR_TBL[nIdx] + "={0}", strParm));
					brebootList.Add(false);
				}

				// This repeats the comma-checked search of the first loop for the H.264 keys,
				// sending the results to set_h264.
				for (int nIdx = 0; nIdx < SET_H264_MULTI_ADDR_ST1_TBL.Length; ++nIdx) {
					nTmpIdx = 0;
					while (0 <= nTmpIdx && nTmpIdx <= strSetData.Length) {
						nTmpIdx = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST1_TBL[nIdx], nTmpIdx);
						if (0 > nTmpIdx) {
							break;
						}
						if (strSetData.Substring(SET_H264_MULTI_ADDR_ST1_TBL[nIdx].Length + nTmpIdx, 1) == ",") {
							break;
						}
						nTmpIdx++;
					}
					if (0 > nTmpIdx) {
						continue;
					}

					int nStartIdx = nTmpIdx + SET_H264_MULTI_ADDR_ST1_TBL[nIdx].Length + 2;
					int nParmLen = strSetData.IndexOf("\n", nStartIdx) - 2 - nStartIdx;
					string strParm = strSetData.Substring(nStartIdx, nParmLen);

					++cgiCount;
					iCGIhttpMethodList.Add(1);
					strCGINameList.Add(string.Format("/cgi-bin/set_h264"));
					strCGIParmList.Add(string.Format(CGI_MULTI_ADDR_TBL[nIdx] + "={0}", strParm));
					brebootList.Add(false);
				}

				// This repeats the first-occurrence search for the second H.264 table, sending the
				// results to set_h264_2.
				for (int nIdx = 0; nIdx < SET_H264_MULTI_ADDR_ST2_TBL.Length; ++nIdx) {
					int nStartIdx = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST2_TBL[nIdx], 0);
					if (0 > nStartIdx) {
						continue;
					}

					nStartIdx += SET_H264_MULTI_ADDR_ST2_TBL[nIdx].Length + 2;
					int nParmLen = strSetData.IndexOf("\n", nStartIdx) - 2 - nStartIdx;
					string strParm = strSetData.Substring(nStartIdx, nParmLen);

					++cgiCount;
					iCGIhttpMethodList.Add(1);
					strCGINameList.Add(string.Format("/cgi-bin/set_h264_2"));
					strCGIParmList.Add(string.Format(CGI_MULTI_ADDR_TBL[nIdx] + "={0}", strParm));
					brebootList.Add(false);
				}
			}
			// Returns the number of requests appended, or 0 when bit 0 is clear or no key was
			// found.
			return cgiCount;
		}
		#endregion


		#region メンバー関数（周辺メソッド）
		/// <summary>
		/// CGIパラメータ生成（eSACamParamの列挙値を指定）
		/// </summary>
		/// <param name="kind">Type</param>
		/// <param name="ipAddr">IP Address</param>
		/// <param name="strCGIParm">cgiパラメータ文字列を格納するString型変数（参照型）</param>
		/// <returns></returns>
		protected int CreateCGIParm(CamCtrl.eCamParamKinds kind, IPAddress ipAddr, ref string strCGIParm)
		{
			// Returns 9 for a null address before any lookup, leaving strCGIParm untouched.
			string strParmName = null;
			if (null == ipAddr) {
				return 9;
			}
			strParmName = string.Empty;

			// CGIパラメータ名取得
			int ret = GetCGIParamName(kind, 0, ref strParmName);	// 数値とセットで引数を渡す必要なし
			if (0 != ret) {
				return ret;
			}

			// フォーマット指定なしのCGIパラメータは{0:d}というダミーパラメータを含むが置き換えが出来ないらしいので上記を切替え
			string strPropCameraVal = ConvertIp.ToString(ipAddr.GetAddressBytes());
			if (0 > strParmName.IndexOf("{0:d}")) {
				strCGIParm = string.Format(strParmName, strPropCameraVal);
			}
			else {
				char[] cSepIp = {'.'};

				string[] strSepIp = strPropCameraVal.Split(cSepIp);
				int nSepIpNum = strSepIp.Length;

				// With fewer than two parts, neither branch assigns strCGIParm, so it keeps its
				// incoming value while 0 is still returned.
				if (1 < nSepIpNum) {
					strCGIParm = string.Format(strParmName, 1, strSepIp[0]);
				}

				int nIdx = 1;
				if (1 < nSepIpNum) {
					for (; nIdx < nSepIpNum; ++nIdx) {
						int nTmpIdx = nIdx+1;
						strCGIParm = strCGIParm + "&" + string.Format(strParmName, nTmpIdx, strSepIp[nIdx]);
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// CGIパラメータ生成（PropCameraの文字列を指定）
		/// </summary>
		/// <param name="kind">Type</param>
		/// <param name="strPropCamVal">string</param>
		/// <param name="strCGIParm">cgiパラメータ文字列を格納するString型変数（参照型）</param>
		/// <returns></returns>
		protected int CreateCGIParm(CamCtrl.eCamParamKinds kind, string strPropCamVal, ref string strCGIParm)
		{
			// Template selection always uses value 0, while the converted device value comes from
			// the string passed in.
			string strParmName = null;
			strParmName = string.Empty;

			// CGIパラメータ名取得
			int ret = GetCGIParamName(kind, 0, ref strParmName);	// 数値とセットで引数を渡す必要なし
			if (0 != ret) {
				return ret;
			}

			string strDevVal = ConvertDevicePropertyToDeviceValue((int)kind, strPropCamVal);
			strCGIParm = string.Format(strParmName, strDevVal);
			return 0;
		}

		/// <summary>
		/// CGIパラメータ生成（PropCameraの数値を指定）
		/// </summary>
		/// <param name="kind">Type</param>
		/// <param name="nPropCamVal">int</param>
		/// <param name="strCGIParm">cgiパラメータ文字列を格納するString型変数（参照型）</param>
		/// <returns></returns>
		protected int CreateCGIParm(CamCtrl.eCamParamKinds kind, int nPropCamVal, ref string strCGIParm)
		{
			// The same integer both picks the template, when the entry is a per-value Hashtable,
			// and is the value converted for the device.
			string strParmName = null;
			strParmName = string.Empty;

			// CGIパラメータ名取得
			int ret = GetCGIParamName(kind, nPropCamVal, ref strParmName);
			if (0 != ret) {
				return ret;
			}
			string strDevVal = ConvertDevicePropertyToDeviceValue((int)kind, nPropCamVal);

			strCGIParm = string.Format(strParmName, strDevVal);
			return 0;
		}

		/// <summary>
		/// CGIパラメータ生成（PropCameraの数値を指定）
		/// </summary>
		/// <param name="kind">Type</param>
		/// <param name="nPropCamVal">int</param>
		/// <param name="strCGIParm">cgiパラメータ文字列を格納するString型変数（参照型）</param>
		/// <returns></returns>
		protected int CreateCGIParm(CamCtrl.eCamParamKinds kind, DeviceCtrl.eValueKinds vKind, int index, int nPropCamVal, ref string strCGIParm)
		{
			// The template is formatted with two arguments, {0} as the caller's index and {1} as
			// the device value. An eValIPv4 value is written as address text instead of being
			// converted through ConvertDevicePropertyToDeviceValue.
			string strParmName = null;
			strParmName = string.Empty;

			// CGIパラメータ名取得
			int ret = GetCGIParamName(kind, nPropCamVal, ref strParmName);
			if (0 != ret) {
				return ret;
			}
			string strDevVal;
			if (DeviceCtrl.eValueKinds.eValIPv4 == vKind) {
				strDevVal = ConvertIp.ToString(nPropCamVal);
			}
			else {
				strDevVal = ConvertDevicePropertyToDeviceValue((int)kind, nPropCamVal);
			}
			strCGIParm = string.Format(strParmName, index, strDevVal);
			return 0;
		}

		/// <summary>
		/// CGIパラメータ生成（PropCameraの数値を指定）
		/// </summary>
		/// <param name="kind">Type</param>
		/// <param name="nPropCamVal">int</param>
		/// <param name="strCGIParm">cgiパラメータ文字列を格納するString型変数（参照型）</param>
		/// <returns></returns>
		protected int CreateCGIParm(CamCtrl.eCamParamKinds kind, DeviceCtrl.eValueKinds vKind, int nPropCamVal, ref string strCGIParm)
		{
			// Same as the indexed overload but with only {0}, so it suits templates with a single
			// placeholder.
			string strParmName = null;
			strParmName = string.Empty;

			// CGIパラメータ名取得
			int ret = GetCGIParamName(kind, nPropCamVal, ref strParmName);
			if (0 != ret) {
				return ret;
			}
			string strDevVal;
			if (DeviceCtrl.eValueKinds.eValIPv4 == vKind) {
				strDevVal = ConvertIp.ToString(nPropCamVal);
			}
			else {
				strDevVal = ConvertDevicePropertyToDeviceValue((int)kind, nPropCamVal);
			}
			strCGIParm = string.Format(strParmName, strDevVal);
			return 0;
		}



		/// <summary>
		/// CGIパラメータ名を取得
		/// </summary>
		/// <param name="kind">eSACamParamを指定</param>
		/// <param name="strParmName">(出力)string</param>
		/// <returns></returns>
		protected int GetCGIParamName(CamCtrl.eCamParamKinds kind, ref string strParmName)
		{
			// Shorthand for the lookup with value 0. A per-value entry therefore resolves only
			// when it has a template under key 0.
			return GetCGIParamName(kind, 0, ref strParmName);
		}

		/// <summary>
		/// CGIパラメータ名を取得（PropCameraクラスの数値を指定する場合）
		/// </summary>
		/// <param name="kind">eSACamParamを指定</param>
		/// <param name="nPropCameraVal">マイナス値を指定した場合：managerテーブルが存在しない場合のCGI取得</param>
		/// <param name="strParmName">(出力)string</param>
		/// <returns></returns>
		protected int GetCGIParamName(CamCtrl.eCamParamKinds kind, int nPropCameraVal, ref string strParmName)
		{
			// manegerテーブルに未定義のものは無視
			if (false == m_UploadCgiParmNameTable.ContainsKey(kind)) {
				// Returns 2 for a kind with no entry, leaving strParmName as the caller set it.
				// Callers pass this code straight back up.
				return 2;
			}

			// An entry is either a Hashtable of templates keyed by property value or a single
			// template string used for every value. The test compares the exact runtime type, so
			// only a Hashtable instance takes this branch.
			if (typeof(Hashtable) == m_UploadCgiParmNameTable[kind].GetType()) {
				Hashtable tmpHash = (Hashtable)m_UploadCgiParmNameTable[kind];
				// Hashtable keys compare with Equals on boxed objects, so the per-value templates
				// must be stored under int keys to match the int passed here. A missing value
				// returns 2.
				if (false == tmpHash.ContainsKey(nPropCameraVal)) {
					// 定義していない値に対しても無視（バリデートチェックで適切な値かチェックしている前提）
					return 2;
				}
				strParmName = (string)tmpHash[nPropCameraVal];
			}
			else {
				strParmName = (string)m_UploadCgiParmNameTable[kind];
			}
			return 0;
		}


		/// <summary>
		/// 文字列リスト（CGIText型）をマージする
		/// </summary>
		/// <param name="strDestLst">マージ先のリスト</param>
		/// <param name="strLst">マージしたいリスト</param>
		protected void MergeStringList(List <CGIText> strDestLst, List <CGIText> strLst)
		{
			// A null list on either side makes the merge do nothing, with no error reported.
			if (null == strDestLst || null == strLst) {
				return;
			}

			// Items are appended in source order to the end of the destination, and existing
			// destination items stay in place.
			int nMaxIdx = strLst.Count;
			for (int nIdx = 0; nIdx < nMaxIdx; ++nIdx) {
				strDestLst.Add(strLst[nIdx]);
			}
		}
		#endregion

		#region メンバー関数（各クラス用テーブル作成、機器固有）

		#region 説明
		/// <summary>
		/// テーブル定義クラスのコンストラクタ内で行う始末
		/// ログ（Web）
		/// </summary>
		#endregion
		protected override void CreateLogInformation()
		{
			// SYSTEMログ(replace先へは転送しない)
			base.CreateLogInformation();

			// 機能固有ログ定義
			// 本機器には機能固有ログはない

			// 標準ログ(http)
			m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed
												, "/cgi-bin/get_syslog?list=top"
												, AcProtocol.StdProtocolCommon.ResponseTypes.CGI
												, "setup_syslog_page1.html"
												,eErrClasses.ErrClsDownloadLogGetSyslog)	// エラー返却用コード設定
					);
// CGIには3系統あるのでそのうちの一つ
			m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Range1
				                                ,"/cgi-bin/get_syslog?list=next&page={0}"
												,AcProtocol.StdProtocolCommon.ResponseTypes.CGI
												,"setup_syslog_page{0}.html"
												,1
												,40
												, CheckCGIResultSystemLog
												, eErrClasses.ErrClsDownloadLogGetSyslog)	// エラー返却用コード設定	
					);
// CGIには3系統あるのでそのうちの一つ
			m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed
												, "/cgi-bin/get_syslog?list=top"
												, AcProtocol.StdProtocolCommon.ResponseTypes.CGI
												, "setup_syslog_page1.html"
												,eErrClasses.ErrClsDownloadLogGetSyslog)	// エラー返却用コード設定
					);
// CGIには3系統あるのでそのうちの一つ
			m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed
												, "/cgi-bin/get_syslog?page=1"
												, AcProtocol.StdProtocolCommon.ResponseTypes.CGI
												,"setup_syslog_page.html"
												,eErrClasses.ErrClsDownloadLogGetSyslog)	// エラー返却用コード設定
					);



			// MELDログ、FATALログ
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder
												, "B:"
												, "log"
												, "B_Drive"));

			// FTP sources are the log folders on the A: and B: drives and the root of C:. A
			// separate File entry fetches .fatal.log from the root of C:.
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder
												, "A:"
												, "log"
												, "A_Drive"));
	
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder
												, "C:"
												, "."
												, "C_Drive"));

			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.File
												, "C:"
												, "."
												, ".fatal.log"
												, "C_Drive"));

		}
		#endregion


		#region メンバー関数（各クラス用テーブル作成、機器固有）
		/// <summary>
		/// テーブル定義クラスのコンストラクタ内で行う始末
		/// プロパティマシン→デバイス設定値変換テーブルの作成
		/// </summary>
		/// <remarks>生成後は不変のため、ポインタ渡しするようにする</remarks>

		protected virtual void CreateDeviceValTableNetworkBandwidth()
		{
		}
		
		/// <summary>
		/// The keys run in a different order from the device values: property 0 gives 1, 4 gives 2,
		/// 3 gives 3, 2 gives 4, and 1 gives 5. The highest device value therefore comes from
		/// property 1, not from the largest key.
		/// </summary>
		protected virtual void CreateDeviceValTableLineSpeed()
		{
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			valTable.Add(0, 1);	// 設定値：64	→装置設定値：1	（デバイスは1から）
			valTable.Add(4, 2);	// 設定値：128	→装置設定値：2
			valTable.Add(3, 3);	// 設定値：256	→装置設定値：3
			valTable.Add(2, 4);	// 設定値：512	→装置設定値：4
			valTable.Add(1, 5);	// 設定値：1024	→装置設定値：5

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmNetworkLineSpeed, valTable);
		}
		

		protected virtual void CreateDeviceValTableAlmEnable()
		{
			// Registers the common on/off table for this kind. The alarm notice, notice-self, MPEG
			// transmit and VMD alarm kinds all register that same table.
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAlmEnable, m_PropCam2DevValOnOffTbl);
		}
		
		protected virtual void CreateDeviceValTableAlmNoticeEnable()
		{
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAlmNoticeEnable, m_PropCam2DevValOnOffTbl);
		}

		protected virtual void CreateDeviceValTableAlmNoticeSelfEnable()
		{
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAlmNoticeSelfEnable, m_PropCam2DevValOnOffTbl);
		}
		
		#region Common - Image

		/// <summary>
		/// Registers nothing, so this kind has no entry in m_DeviceValTable unless an override adds
		/// one. The same holds for the other empty CreateDeviceValTable methods.
		/// </summary>
		protected virtual void CreateDeviceValTableImgCmnMaxImageSize()
		{
		}

		#endregion

	
		#region JPEG
		protected virtual void CreateDeviceValTableJpegInterval()
		{
			#region 説明
			/*
			 * キー           :プロパティ上の数値 ※PropCamera_Jpg_interval の数値
			 * バリュー       :装置上の数値       ※ディスプレイ表示の文字列
			 * 　注：シンタックスとして「デバイス数値」となっているが、実際は「ディスプレイ文字列」となっているため、メソッド内の変数定義としては「表示文字列」で明示的に表現する
			 */
			#endregion
			// intervalCgiVals取得
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※UploadTargetFlag[11] が真の場合（機種依存あり）
			 * バリュー       ：装置上の数値       ※以下は装置上の数値（イメージキャプチャのインターバル）
			 *  off:0
				0.1秒:0
				0.2秒:1
				0.33秒:2
				0.5秒:3
				1秒:4
				2秒:5
				3秒:6
				5秒:7
				6秒:8
				10秒:9 
				15秒:10
				30秒:11
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Keys 0 to 11 map to interval strings in seconds, from "0.1" to "30". The values are
			// text, so they go into the CGI exactly as written.
			valTable.Add(0, "0.1");
			valTable.Add(1, "0.2");
			valTable.Add(2, "0.33");
			valTable.Add(3, "0.5");
			valTable.Add(4, "1");
			valTable.Add(5, "2");
			valTable.Add(6, "3");
			valTable.Add(7, "5");
			valTable.Add(8, "6");
			valTable.Add(9, "10");
			valTable.Add(10, "15");
			valTable.Add(11, "30"); 
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmJpegInterval, valTable);
		}
		protected virtual void CreateDeviceValTableJpegResolution()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Jpg_resolution の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *  QVGA:0  
			　 VGA:1　※QVGA:320*240　
			　 VGA:640*480
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Values are the integer widths 320 and 640, not strings. Property 0 gives 320 and
			// property 1 gives 640.
			valTable.Add(0, 320);
			valTable.Add(1, 640);
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmJpegResolution, valTable);
		}
		protected virtual void CreateDeviceValTableJpegQuality()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Jpg_quality の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *   Lv.1:0  
			　 Lv.2:1  
			　 Lv.3:2  
			　 Lv.4:3  
			　 Lv.5:4
			　 Lv.6:5  
			　 Lv.7:6  
			　 Lv.8:7  
			　 Lv.9:8  
			　 Lv.10:9
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// An identity mapping over 0 to 9, so only values in that range have an entry.
			valTable.Add(0, 0);
			valTable.Add(1, 1);
			valTable.Add(2, 2);
			valTable.Add(3, 3); 
			valTable.Add(4, 4); 
			valTable.Add(5, 5); 
			valTable.Add(6, 6); 
			valTable.Add(7, 7); 
			valTable.Add(8, 8); 
			valTable.Add(9, 9); 

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmJpegQuality, valTable);
		}
		#endregion


		#region MPEG
		protected virtual void CreateDeviceValTableMpegVideoEncodingFormat()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Mpeg_videoEncodingFormat の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *     MPEG4:0 
			　   H.264:1
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();

			// The mapping is inverted: property 1 gives device 0 and property 0 gives device 1.
			valTable.Add(1, 0);	// MEPG-4
			valTable.Add(0, 1);	// H.264

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegVideoEncodingFormat, valTable);
		}
		protected virtual void CreateDeviceValTableMpegRtspMode()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Mpeg_rtspMode の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * Live:0  
			　 Buffered:1
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Identity mapping, so 0 and 1 pass through unchanged.
			valTable.Add(0, 0);
			valTable.Add(1, 1);
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegRtspMode, valTable);
		}
		protected virtual void CreateDeviceValTableMpegTransmit()
		{
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit, m_PropCam2DevValOnOffTbl);
		}
		protected virtual void CreateDeviceValTableMpegTransmissionPriority()
		{
		}
		protected virtual void CreateDeviceValTableMpegFramerate()
		{
		}
		protected virtual void CreateDeviceValTableMpegBandwidth()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Mpeg_bandWidth の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *  Mbps：単位（画質が「最低」「標準」「高」）
			 *  
			   64kbps:0 64:0    
			　 128kbps:1  128:1
			　 256kbps:2	256:2 
			　 384kbps:N/A
			　 512kbps:4	512:4  
			　 768kbps:N/A  
			　 1024kbps:6	1024:5  
			　 1536kbps:7	1536:7  
			　 2048kbps:8	2048:8  
			　 3072kbps:9	3072:9  
			　 4096kbps:10	4096:10 
			　 6144kbps:11	6144:11 
			　 9216kbps:N/A 
			　 12288kbps:N/A 
			　 17408kbps:13  
			　 24576kbps:N/A 
			　 unlimited:15
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Keys 3, 5, 12 and 14 are absent, so those property values have no device value. Keys
			// 13 and 15 map to "F_"-prefixed strings instead of plain numbers.
			valTable.Add(0, "64");
			valTable.Add(1, "128");
			valTable.Add(2, "256");
			valTable.Add(4, "512");
			valTable.Add(6, "1024");
			valTable.Add(7, "1536");
			valTable.Add(8, "2048");
			valTable.Add(9, "3072");
			valTable.Add(10, "4096");
			valTable.Add(11, "6144");
			valTable.Add(13, "F_4096");
			valTable.Add(15, "F_unlimited");
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegBandwidth, valTable);
		}
		protected virtual void CreateDeviceValTableMpegResolution()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Mpeg_resolution の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *  *QVGA:320*240
			　 VGA:640*480
			 */
			#endregion
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			valTable.Add(0, 320);
			valTable.Add(1, 640);
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegResolution, valTable);
		}
		protected virtual void CreateDeviceValTableMpegQuality()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Mpeg_quality の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 低:10 
			　 標準:11
			　 高:12
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// The keys start at 10, not 0, so property values 10 to 12 are the only ones that map.
			valTable.Add(10, "low");
			valTable.Add(11, "normal");
			valTable.Add(12, "fine");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegQuality, valTable);
		}
		protected virtual void CreateDeviceValTableMpegIvop()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Mpeg_ivop の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 0.2秒:0
			　 0.33秒:1
			　 0.5秒:2
			　 1秒:3
			　 2秒:4
			　 3秒:5
			　 4秒:6
			　 5秒:7
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Keys 0 to 7 map to interval strings in seconds, from "0.2" to "5".
			valTable.Add(0, "0.2");
			valTable.Add(1, "0.33");
			valTable.Add(2, "0.5");
			valTable.Add(3, "1");
			valTable.Add(4, "2");
			valTable.Add(5, "3");
			valTable.Add(6, "4");
			valTable.Add(7, "5");
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegIvop, valTable);
		}
		protected virtual void CreateDeviceValTableMpegDeliveryType()
		{
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Keys 0 to 2 map to the delivery strings written into the CGI.
			valTable.Add(0, "uni");
			valTable.Add(1, "uni_manual");
			valTable.Add(2, "multi");
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegDeliveryType, valTable);
		}
		#endregion

		
		#region JPEG
		protected virtual void CreateDeviceValTableJpegImageCaptureMode()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Jpeg_imageCaptureMode の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 130万画素：1.3m　　(QVGA または VGAが指定可能)
			 * 300万画素：3m　　　(HD が指定可能)
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// Two capture modes: property 0 gives "1.3m" and property 1 gives "3m".
			valTable.Add(0, "1.3m");
			valTable.Add(1, "3m");	

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, valTable);
		}
		#endregion

		
		#region Audio
		protected virtual void CreateDeviceValTableAudioEnable()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Audio_enable の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 無し:off 
			　 送信:in
			　 送受信:inout_full
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// The keys start at 1, so property value 0 has no audio mode entry.
			valTable.Add(1, "off");
			valTable.Add(2, "in");
			valTable.Add(3, "inout_full");	

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAudioEnable, valTable);
		}


		protected virtual void CreateDeviceValTableAudioBitrate()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Audio_bitrate の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *     　音声ビットレート(単位:kbps)
						   16kbps:0
						   32kbps:1
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// Property 0 gives "16" and property 1 gives "32".
			valTable.Add(0, "16");
			valTable.Add(1, "32");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAudioBitrate, valTable);
		}

		protected virtual void CreateDeviceValTableAudioSens()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Audio_sens の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *  感度
						 大:High
						 中:middle
						 小:Low
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// The order is reversed: 0 is "high" and 2 is "low".
			valTable.Add(2, "low");
			valTable.Add(1, "middle");
			valTable.Add(0, "high");	

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAudioSens, valTable);
		}

		protected virtual void CreateDeviceValTableAudioInterval()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Audio_interval の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 20ms:0 
			　 40ms:1
			　 80ms:2
			　 160ms:3
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// Values are integer milliseconds, from key 0 as 20 up to key 3 as 160.
			valTable.Add(0, 20);
			valTable.Add(1, 40);
			valTable.Add(2, 80);
			valTable.Add(3, 160);	

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmAudioInterval, valTable);
		}
		#endregion

		
		#region VMD
		protected virtual void CreateDeviceValTableVmdAlarm()
		{
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmVmdAlarm, m_PropCam2DevValOnOffTbl);
		}

		protected virtual void CreateDeviceValTableVmdArea()
		{
		}

		protected virtual void CreateDeviceValTableVmdState()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Vmd_state の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 *  
						  enable:1
						  disable:0
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Property 1 gives "enable" and property 0 gives "disable".
			valTable.Add(1, "enable");
			valTable.Add(0, "disable");
	
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmVmdState, valTable);
		}

		protected virtual void CreateDeviceValTableVmdKind()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Vmd_kind の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 移動体検知
						   detect
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// Only property 0 has an entry.
			valTable.Add(0, "detect");
	
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmVmdKind, valTable);
		}

		protected virtual void CreateDeviceValTableVmdDetectSensitive()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Vmd_detectSensitive の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * Mid:4
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// Only property 4 has an entry, mapped to "mid".
			valTable.Add(4, "mid");
	
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, valTable);
		}

		protected virtual void CreateDeviceValTableVmdAddInfo()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Vmd_addInfo の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 付与:1
			　 無し:0
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			
			// Values are the strings "1" and "0", matching their keys.
			valTable.Add(1, "1");
			valTable.Add(0, "0");
	
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmVmdAddInfo, valTable);
		}

		protected virtual void CreateDeviceValTableVmdNoticeType()
		{
		}
		#endregion


		#region DATE
		protected virtual void CreateDeviceValTableDateNtpPollingTime()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Date_ntpPollingTime の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * *1時間,2時間,6時間,12時間,24時間
			  1          1hour
			  2          2hour
			  3          6hour
			  4          12hour
			  5          24hour
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Keys 0 to 4 map to hour counts as text: 0 gives "1", 2 gives "6" and 4 gives "24".
			valTable.Add(0, "1");
			valTable.Add(1, "2");
			valTable.Add(2, "6");
			valTable.Add(3, "12");
			valTable.Add(4, "24");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmDateNtpPollingTime, valTable);
		}

		protected virtual void CreateDeviceValTableDateTimeZone()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Date_dateTimeZone の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * *1,2,3,4…  1,2 3 4…
			  1~：• （GMT-12:00）イーエニウェトク-クワジャリン
					• （GMT-11:00）サモア-米国
					• （GMT-10:00）米国アイリッシュ
					• （GMT-09:00）アラスカ
					• （GMT-08:00）米国 &カナダ
					• （GMT-07:00）アリゾナ
					• （GMT-06:00）メキシコシティ-スーペリアー-グァテマラ市
					• （GMT-05:00）カナダ中部-メキシコ-米国中部
					• （GMT-04:15）カラカス
					• （GMT-04:00）カナダ与米国東部
					• （GMT-03:30）北大西洋ニューファウンドランド
					• （GMT-03:00）アルゼンチン-ブラジル-米国
					• （GMT-02:00）ヨーロッパ -米国
					• （GMT-01:00）アゾレス諸島-カーボベルデ
					• （GMT-00:00）ロンドン-ダブリン-エジンバラ-リスボン-米国
					• （GMT+01:00）アムステルダム-ベルリン-ローマ-パリ-ストックホルム-ベオグラード-ポーランド-モンロビア-ウィーン-プラハ-ソフィア-ヘルシンキ-アテネ-カイロ-イスタンブール
					• （GMT+02:00）エルサレム
					• （GMT+03:00）モスクワ-聖ペテルブルク-イラク-サウジアラビア-ヨルダン
					• （GMT+03:30）テヘラン
					• （GMT+04:00）アブダビ-アゼルバイジャン-サマラ 
					• （GMT+04:30）カブール
					• （GMT+05:00）イェカテリンブルク-カウル
					• （GMT+05:30）ムンバイ-コルカタ-チェンナイ-ニューデリー
					• （GMT+06:00）スリジャヤワルダナプラ-オムスク
					• （GMT+06:45）カトマンズ
					• （GMT+07:00）バンコク-ジャカルタ-ノボシビルスク
					• （GMT+08:00）北京-香港-ソウル-台北-台湾
					• （GMT+09:00）ソウル-東京
					• （GMT+09:30）アデレード-ダーウィン
					• （GMT+10:00）ブリスベン-シドニー-ホバート-チェイラパピーク-ユクーツク
					• （GMT+11:00）サンタクルス諸島-ニューカリドニア-アムール
					• （GMT+12:00）オークランド-ウェリントン-フィジー-カムチャッカ-ウングレッド-ナルボロー-フィジー-マーシャル諸島-ツワル-ナウル
					• （GMT+13:00）ヌクアイーファ
					• （GMT+14:00）キリティマティ
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();

			// Keys 0 to 13 map to one more than the key, so key 9 gives "10". There is no key 14.
			// From key 15 up to 74 the value equals the key, so key 20 gives "20".
			valTable.Add(0, "1");
			valTable.Add(1, "2");
			valTable.Add(2, "3");
			valTable.Add(3, "4");
			valTable.Add(4, "5");
			valTable.Add(5, "6");
			valTable.Add(6, "7");
			valTable.Add(7, "8");
			valTable.Add(8, "9");
			valTable.Add(9, "10");

			valTable.Add(10, "11");
			valTable.Add(11, "12");
			valTable.Add(12, "13");
			valTable.Add(13, "14");
			valTable.Add(15, "15");
			valTable.Add(16, "16");
			valTable.Add(17, "17");
			valTable.Add(18, "18");
			valTable.Add(19, "19");
			valTable.Add(20, "20");

			valTable.Add(21, "21");
			valTable.Add(22, "22");
			valTable.Add(23, "23");
			valTable.Add(24, "24");
			valTable.Add(25, "25");
			valTable.Add(26, "26");
			valTable.Add(27, "27");
			valTable.Add(28, "28");
			valTable.Add(29, "29");
			valTable.Add(30, "30");

			valTable.Add(31, "31");
			valTable.Add(32, "32");
			valTable.Add(33, "33");
			valTable.Add(34, "34");
			valTable.Add(35, "35");
			valTable.Add(36, "36");
			valTable.Add(37, "37");
			valTable.Add(38, "38");
			valTable.Add(39, "39");
			valTable.Add(40, "40");

			valTable.Add(41, "41");
			valTable.Add(42, "42");
			valTable.Add(43, "43");
			valTable.Add(44, "44");
			valTable.Add(45, "45");
			valTable.Add(46, "46");
			valTable.Add(47, "47");
			valTable.Add(48, "48");
			valTable.Add(49, "49");
			valTable.Add(50, "50");

			valTable.Add(51, "51");
			valTable.Add(52, "52");
			valTable.Add(53, "53");
			valTable.Add(54, "54");
			valTable.Add(55, "55");
			valTable.Add(56, "56");
			valTable.Add(57, "57");
			valTable.Add(58, "58");
			valTable.Add(59, "59");
			valTable.Add(60, "60");

			valTable.Add(61, "61");
			valTable.Add(62, "62");
			valTable.Add(63, "63");
			valTable.Add(64, "64");
			valTable.Add(65, "65");
			valTable.Add(66, "66");
			valTable.Add(67, "67");
			valTable.Add(68, "68");
			valTable.Add(69, "69");
			valTable.Add(70, "70");

			valTable.Add(71, "71");
			valTable.Add(72, "72");
			valTable.Add(73, "73");
			valTable.Add(74, "74");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmDateDateTimeZone, valTable);
		}

		protected virtual void CreateDeviceValTableDateAdjustTime()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Date_adjustTime の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 0:off
			　 1:on
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Property 0 gives "0" and property 1 gives "1".
			valTable.Add(0, "0");
			valTable.Add(1, "1");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmDateAdjustTime, valTable);
		}

		protected virtual void CreateDeviceValTableDateTimeDisplay()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Date_dateTimeDisplay の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * 0：12 時間表示
			  1：24 時間表示
			  2：時刻表示を行わない
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Property 0 gives "12", 1 gives "24", and 2 gives "off".
			valTable.Add(0, "12");
			valTable.Add(1, "24");
			valTable.Add(2, "off");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmDateDateTimeDisplay, valTable);
			}

		protected virtual void CreateDeviceValTableDateDispFormat()
		{
			#region 説明
			/*
			 * キー           ：プロパティ上の数値 ※PropCamera_Date_dispFormat の数値
			 * バリュー       ：装置上の数値       ※以下は装置上の数値
			 * yyyy/mm/dd:4
			　 mm/dd/yyyy:5
			　 dd mmm yyyy:1
			 */
			#endregion

			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// The device codes are not in key order: property 0 gives "4", 1 gives "5", and 2
			// gives "1".
			valTable.Add(0, "4");
			valTable.Add(1, "5");
			valTable.Add(2, "1");

			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmDateDateDispFormat, valTable);
		}
		#endregion

		#region USER authentication
		protected virtual void CreateDeviceValTableUserAccessLevel()
		{
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			// Only the Administrator level has an entry, mapped to "1". Any other level has no
			// device value here.
			valTable.Add((int)PropCamera.eUserAccessLevel.Administrator, "1");
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmUserAccessLevel, valTable);
		}
		#endregion

		#region BASIC IP SETTING EASY MODE
		protected virtual void CreateBasicIpEasyValidTime()
		{
			// Writes into m_DeviceValTable like the CreateDeviceValTable methods. Property 0 gives
			// "20" and property 1 gives "unlimited".
			Dictionary<int, object> valTable = new Dictionary<int, object>();
			valTable.Add(0, "20");		// 20分
			valTable.Add(1, "unlimited");	// 無制限
			m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmBasicIpEasySettingValid, valTable);
		}
		#endregion
		#endregion

		#region メンバー関数（各クラス用テーブル作成、機器固有）
		/// <summary>
		/// Adds a line-speed request only when upload flag 8 is set, and returns 0 with the list
		/// unchanged otherwise. If CreateCGIParm fails, its code, such as 2, is returned and
		/// nothing is appended.
		/// </summary>
		protected virtual int CreateCgiTextLineSpeed(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// 回線速度設定
			if (true == deviceProperty.UploadTargetFlag[8]) {
				string strCGIParm = null;

				// The cast requires deviceProperty to be a PropCamera. Value 8 is read as an int,
				// and property value 4 pairs with device value 2 in the line speed table.
				PropCamera propCamera = (PropCamera)deviceProperty;
				int ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmNetworkLineSpeed, (int)propCamera.GetValue(8), ref strCGIParm);
				if (0 != ret) {
					return ret;
				}

				CGIText cgiData = new CGIText();
				// The request name comes from the network CGI kind, while the parameter string is
				// the formatted line-speed template.
				cgiData.CGIName = this.GetCgiName((int)CamCtrl.eCGIKinds.CGIKindsNetwork);
				cgiData.CGIParm = strCGIParm;

				strCGITexts.Add(cgiData);
			}
				return 0;
		}
		#endregion

	}
}
