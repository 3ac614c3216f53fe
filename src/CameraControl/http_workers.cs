using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// HTTP request of the legacy engine, run by Start on a worker thread of UpDownLoadExe and
	/// polled by its steps: CheckExe 0 while it runs, 1 when answered with 2xx, 7 on failure;
	/// CheckEnd 9000 (HttpWorkerMarker.MAGIC_WORD) once sent; CheckHttpState the HTTP status
	/// (or the cause of a failure); ssAckData the answer's body.
	/// </summary>
	public abstract class http_worker : IDisposable
	{
		/// <summary>CheckExe of a request answered with 2xx.</summary>
		protected const int EXE_DONE = 1;
		/// <summary>CheckExe of a failed request.</summary>
		protected const int EXE_ERROR = 7;

		/// <summary>Path of the request.</summary>
		protected string m_Path;
		/// <summary>Host address.</summary>
		protected string m_Host;
		/// <summary>User.</summary>
		protected string m_User;
		/// <summary>Password.</summary>
		protected string m_Pass;
		/// <summary>HTTP port.</summary>
		protected ushort m_Port;
		/// <summary>State polled by CheckExe.</summary>
		protected volatile int m_Exe;
		/// <summary>Value polled by CheckEnd.</summary>
		protected volatile int m_End = -1;
		/// <summary>HTTP status, or cause of a failure.</summary>
		protected volatile int m_HttpState;
		/// <summary>Body of the answer.</summary>
		protected string m_Ack = string.Empty;
		/// <summary>True once Stop was called: a late answer is not reported.</summary>
		protected volatile bool m_Stopped;

		/// <summary>Send and receive time-out (ms).</summary>
		public int HttpTimeout = 60 * 1000;
		/// <summary>Pause (ms) before a repeat.</summary>
		public int HttpRetryInterval;
		/// <summary>Repeats of a request that got no reply.</summary>
		public int HttpRetryCnt;

		/// <summary>
		/// A request of path to host:port with a user and password.
		/// </summary>
		protected http_worker(string path, string host, string user, string pass, ushort port)
		{
			m_Path = path;
			m_Host = host;
			m_User = user;
			m_Pass = pass;
			m_Port = port;
		}

		/// <summary>
		/// Sends the request(s) and records the outcome.
		/// </summary>
		public void Start()
		{
			m_Exe = 0;
			try
			{
				Run();
			}
			catch (Exception ex)
			{
				AcCommon.SharedInstance.AppLog.Write(GetType().Name + " " + m_Path + ": " + ex.Message);
				Finish(false);
			}
		}

		/// <summary>
		/// The requests of the worker; each goes through Send.
		/// </summary>
		protected abstract void Run();

		/// <summary>
		/// Sends one GET (body null) or POST; false when it failed (state and status recorded).
		/// </summary>
		protected bool Send(string body)
		{
			ProtocolHttp http = new ProtocolHttp(m_Host, m_Port, m_User, m_Pass);
			http.TimeoutSend = HttpTimeout;
			http.TimeoutRecv = HttpTimeout;
			http.RetryCnt = HttpRetryCnt;
			http.RetryInterval = HttpRetryInterval;
			int status = 0;
			string ack = string.Empty;
			m_End = HttpWorkerMarker.MAGIC_WORD;
			int ret = (null == body) ? http.HttpGet(m_Path, ref status, ref ack) : http.HttpPost(m_Path, string.Empty, body, ref status, ref ack);
			m_Ack = ack ?? string.Empty;
			m_HttpState = (0 != status) ? status : AcRecCamCtrl.DeviceCtrl.GetDllErrDetail(ret);
			return http.IsSuccess(ret);
		}

		/// <summary>
		/// Reports the outcome unless Stop was called.
		/// </summary>
		protected void Finish(bool bSuccess)
		{
			if (!m_Stopped)
			{
				m_Exe = bSuccess ? EXE_DONE : EXE_ERROR;
			}
		}

		/// <summary>Ends the polling of this request; a late answer is dropped.</summary>
		public void Stop()
		{
			m_Stopped = true;
		}

		/// <summary>Same as Stop.</summary>
		public void Dispose()
		{
			Stop();
		}

		/// <summary>0 running, 1 answered with 2xx, 7 failed.</summary>
		public int CheckExe()
		{
			return m_Exe;
		}

		/// <summary>9000 once the request was sent; -1 before.</summary>
		public virtual int CheckEnd()
		{
			return m_End;
		}

		/// <summary>HTTP status of the answer, or the cause of a failure.</summary>
		public int CheckHttpState()
		{
			return m_HttpState;
		}

		/// <summary>Body of the answer.</summary>
		public string ssAckData()
		{
			return m_Ack;
		}
	}

	/// <summary>
	/// GET of a page.
	/// </summary>
	public class http_GET_xx : http_worker
	{
		/// <summary>GET of path from host:port.</summary>
		public http_GET_xx(string path, string host, string user, string pass, ushort port)
			: base(path, host, user, pass, port)
		{
		}

		/// <summary>Sends the GET.</summary>
		protected override void Run()
		{
			Finish(Send(null));
		}
	}

	/// <summary>
	/// POST of a form body.
	/// </summary>
	public class http_POST_x : http_worker
	{
		/// <summary>The form body.</summary>
		private readonly string m_Body;

		/// <summary>POST of body to path on host:port.</summary>
		public http_POST_x(string path, string host, string user, string pass, string body, ushort port)
			: base(path, host, user, pass, port)
		{
			m_Body = body;
		}

		/// <summary>Sends the POST.</summary>
		protected override void Run()
		{
			Finish(Send(m_Body));
		}
	}

	/// <summary>
	/// POSTs of a camera slot's EEPROM records to cam_evr ("mode=we&amp;add=&amp;size=&amp;data="), the
	/// address and size of record n taken from the cam_evr page the download read it from.
	/// CheckEnd counts the records sent.
	/// </summary>
	public class http_POST_e1 : http_worker
	{
		/// <summary>Camera slot.</summary>
		protected readonly int m_Slot;
		/// <summary>cam_evr write mode.</summary>
		protected string m_WriteMode = "we";
		/// <summary>Records sent.</summary>
		private volatile int m_Sent;

		/// <summary>POSTs of slot's records to path on host:port.</summary>
		public http_POST_e1(string path, string host, string user, string pass, int slot, ushort port)
			: base(path, host, user, pass, port)
		{
			m_Slot = slot;
		}

		/// <summary>Records sent so far.</summary>
		public override int CheckEnd()
		{
			return m_Sent;
		}

		/// <summary>Sends each record; stops at the first failure.</summary>
		protected override void Run()
		{
			int camInf = SaCamStdafx2.ether_cam[m_Slot].cam_inf;
			CamSysData data = CamSysData.ForCamInf(camInf);
			if (null != data)
			{
				foreach (KeyValuePair<int, string> record in data.EEPRecords(m_Slot))
				{
					Match m = Regex.Match(ReadCommand(camInf, record.Key), "add=([0-9A-Fa-f]+)&size=([0-9A-Fa-f]+)");
					if (!Send(string.Format("mode={0}&add={1}&size={2}&data={3}", m_WriteMode, m.Groups[1].Value, m.Groups[2].Value, record.Value)))
					{
						Finish(false);
						return;
					}
					m_Sent++;
				}
			}
			Finish(true);
		}

		/// <summary>
		/// The cam_evr page record no of a family was read from.
		/// </summary>
		private static string ReadCommand(int camInf, int no)
		{
			switch (camInf)
			{
				case 10: return SaNP502cfg.CAM_EVR_502_CMD[no];
				case 8: return SaNF302cfg.CAM_EVR_302_CMD[no];
				case 6: return Ns950Settings.get_CAM_EVR_950_CMD(no);
				default: return Ns202Config.CAM_EVR_CMD[no];
			}
		}
	}

	/// <summary>
	/// The second cam_evr write of a slot: its records written with mode "wm".
	/// </summary>
	public class http_POST_e2 : http_POST_e1
	{
		/// <summary>POSTs of slot's records to path on host:port (slot2 is the same slot).</summary>
		public http_POST_e2(string path, string host, string user, string pass, int slot, ushort port, int slot2)
			: base(path, host, user, pass, slot, port)
		{
			m_WriteMode = "wm";
		}
	}
}
