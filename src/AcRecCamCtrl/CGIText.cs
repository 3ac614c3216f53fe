namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// One CGI request of an upload: the CGI path, its parameter text, the HTTP method and the retry rule.
	/// </summary>
	public class CGIText
	{
		/// <summary>
		/// CGI path, e.g. "/cgi-bin/set_basic".
		/// </summary>
		public string CGIName { get; set; }

		/// <summary>
		/// Parameter text sent with the CGI, e.g. "title=Gate&amp;lang=1".
		/// </summary>
		public string CGIParm { get; set; }

		/// <summary>
		/// CGI kind of the request (a DeviceCtrl.CgiType value).
		/// </summary>
		public int CGIType { get; set; }

		/// <summary>
		/// HTTP method of the request (0: GET, 1: POST).
		/// </summary>
		public int CGIhttpMethod { get; set; }

		/// <summary>
		/// Times the request is tried again after a failure.
		/// </summary>
		public int CGIRetryCnt { get; set; }

		/// <summary>
		/// Wait between two tries, in milliseconds.
		/// </summary>
		public int CGIRetryInterval { get; set; }

		/// <summary>
		/// An empty CGI text; the caller fills in the members.
		/// </summary>
		public CGIText()
		{
			CGIName = string.Empty;
			CGIParm = string.Empty;
		}

		/// <summary>
		/// A CGI text of a CGI path and its parameter text.
		/// </summary>
		/// <param name="strCGIName">CGI path.</param>
		/// <param name="strCGIParm">Parameter text.</param>
		public CGIText(string strCGIName, string strCGIParm)
		{
			CGIName = strCGIName;
			CGIParm = strCGIParm;
		}
	}
}
