using System.Net;

using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// The ping run of icmp_ping_x, started on a worker thread by UpDownLoadExe.start_icmp_ping
	/// and polled through CheckExe / CheckEnd.
	/// </summary>
	public partial class icmp_ping_x
	{
		/// <summary>
		/// CheckExe value of a ping that got no echo (the engine starts the count again).
		/// </summary>
		private const int EXE_PING_NO_ANSWER = 13;

		/// <summary>
		/// Pings Host once, waiting up to timeout ms for the echo: CheckExe gives 1 and CheckEnd
		/// Ok when it answers, CheckExe 13 when it does not (0 while the ping runs).
		/// </summary>
		public void Start()
		{
			exe_code = (int)eExeCode.recCamCtrlOk;
			IPAddress ipAddr;
			ProtocolIcmp icmp = new ProtocolIcmp();
			if (IPAddress.TryParse(Host, out ipAddr) && icmp.IsSuccess(icmp.Ping(ipAddr, timeout)))
			{
				end_code = (int)eExeCode.recCamCtrlOk;
				exe_code = (int)eExeCode.recCamCtrlEnd;
			}
			else
			{
				exe_code = EXE_PING_NO_ANSWER;
			}
		}
	}
}
