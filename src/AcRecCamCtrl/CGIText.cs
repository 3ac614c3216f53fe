namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// One CGI to send to a device: name, parameters, method and how often to repeat it while the
	/// device's reply says NG.
	/// </summary>
	public class CGIText
	{
		/// <summary>
		/// An empty CGI (the fields are set one by one).
		/// </summary>
		public CGIText()
		{
			CGIName = string.Empty;
			CGIParm = string.Empty;
		}

		/// <summary>
		/// A CGI with its name and parameters.
		/// </summary>
		public CGIText(string cgiName, string cgiParm)
		{
			CGIName = cgiName;
			CGIParm = cgiParm;
		}

		/// <summary>
		/// Path of the CGI, e.g. "/cgi-bin/set_server".
		/// </summary>
		public string CGIName { get; set; }

		/// <summary>
		/// Parameters, e.g. "ftpserver=1".
		/// </summary>
		public string CGIParm { get; set; }

		/// <summary>
		/// HTTP method (DeviceCtrl.HttpMethods: GET 0, POST 1).
		/// </summary>
		public int CGIhttpMethod { get; set; }

		/// <summary>
		/// Kind of the CGI (the model class's CGI kinds).
		/// </summary>
		public int CGIType { get; set; }

		/// <summary>
		/// Repeats while the device answers NG.
		/// </summary>
		public int CGIRetryCnt { get; set; }

		/// <summary>
		/// Pause (ms) before a repeat.
		/// </summary>
		public int CGIRetryInterval { get; set; }
	}
}
