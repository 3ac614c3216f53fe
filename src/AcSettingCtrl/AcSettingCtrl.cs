using System.Collections.Generic;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcSettingCtrl
{
	/// <summary>
	/// Sends a setting tool's CGI list to a camera: every CGI in order, the ones that fail
	/// kept by index (GetSendErrorCGI).
	/// </summary>
	public class AcSettingCtrl
	{
		/// <summary>Indexes in the last list sent of the CGIs that failed.</summary>
		private List<int> m_SendError = new List<int>();

		/// <summary>
		/// Sends the CGIs (POST: parameters as the form body; GET: "name?parameters").
		/// </summary>
		/// <returns>(5000, 5000), or the first failure: ErrClsCgiExec with the HTTP status (or cause).</returns>
		public int ExecCGIs(DeviceCtrl.HttpMethods method, ProtocolHttp http, List<CGIText> cgiTexts)
		{
			string response = string.Empty;
			return ExecCGIs(method, http, cgiTexts, ref response);
		}

		/// <summary>
		/// Sends the CGIs as ExecCGIs does and gives their answers one after another.
		/// </summary>
		public int ExecCGIs(DeviceCtrl.HttpMethods method, ProtocolHttp http, List<CGIText> cgiTexts, ref string responseData)
		{
			int nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			StringBuilder responses = new StringBuilder();
			m_SendError = new List<int>();
			for (int i = 0; i < cgiTexts.Count; i++)
			{
				CGIText cgiText = cgiTexts[i];
				int httpStatus = 0;
				string response = string.Empty;
				int ret;
				if (DeviceCtrl.HttpMethods.Post == method)
				{
					ret = http.HttpPost(cgiText.CGIName, string.Empty, cgiText.CGIParm, ref httpStatus, ref response);
				}
				else
				{
					string uri = string.IsNullOrEmpty(cgiText.CGIParm) ? cgiText.CGIName : cgiText.CGIName + "?" + cgiText.CGIParm;
					ret = http.HttpGet(uri, ref httpStatus, ref response);
				}
				responses.Append(response);
				if (!http.IsSuccess(ret))
				{
					SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0} cgi:{1} httpState:{2}", http.UriText, cgiText.CGIName, httpStatus));
					m_SendError.Add(i);
					if (DeviceCtrl.IsSuccess(nRet))
					{
						nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.ErrClsCgiExec, DeviceCtrl.GetDllErrDetail(ret));
					}
				}
			}
			responseData = responses.ToString();
			return nRet;
		}

		/// <summary>
		/// Indexes of the CGIs of the last send that failed.
		/// </summary>
		public void GetSendErrorCGI(ref List<int> sendError)
		{
			sendError = new List<int>(m_SendError);
		}
	}
}
