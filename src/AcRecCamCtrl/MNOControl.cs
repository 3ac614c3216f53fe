using System;
using System.Collections.Generic;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl.MNOSwitch;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// *******************************************************************
	/// <Core Name="MNOControl">
	/// <Name>Managed network switch control base class</Name>
	/// <Task>Reads the switch's MAC address table over telnet</Task>
	/// </Core>
	/// <Summary>
	/// GetMacAddressTable logs in over telnet, runs "show mac address-table" and hands the text
	/// to the model class's AnalyzeShowMacAddressString.
	/// </Summary>
	/// *******************************************************************
	public abstract class MNOControl : DeviceCtrl
	{
		#region Constants
		/// <summary>
		/// CLI command that lists the MAC address table.
		/// </summary>
		private const string SHOW_MAC_ADDRESS_COMMAND = "show mac address-table\r\n";

		/// <summary>
		/// Time (ms) for the table to come after the command.
		/// </summary>
		private const int SHOW_MAC_ADDRESS_TIMEOUT = 30 * 1000;
		#endregion

		#region MAC address table
		/// <summary>
		/// Reads the switch's MAC address table: which MAC address sits on which port.
		/// </summary>
		/// <param name="iPAddr">Address of the switch.</param>
		/// <param name="nTelnetPortNo">Telnet port of the switch.</param>
		/// <param name="strUserName">User name.</param>
		/// <param name="strPassword">Password.</param>
		/// <param name="macList">The rows read (replaced when the text was read).</param>
		/// <returns>DLL return code: success, the telnet client's code, or the parser's.</returns>
		public int GetMacAddressTable(IPAddress iPAddr, int nTelnetPortNo, string strUserName, string strPassword,
		                              ref List<MacAddressInformation> macList)
		{
			m_IPAddress = iPAddr;
			string macAddressText = string.Empty;
			using (ProtocolTelnet telnet = new ProtocolTelnet(iPAddr.ToString(), nTelnetPortNo, strUserName, strPassword, ProtocolTelnet.OptionCharset.ASCII))
			{
				int ret = telnet.Login();
				if (!telnet.IsSuccess(ret))
				{
					WriteAppLog(string.Format("telnet login failed: class={0} detail={1}", GetDllErrClass(ret), GetDllErrDetail(ret)));
					return ret;
				}
				ret = telnet.ExecuteCommand(SHOW_MAC_ADDRESS_COMMAND, SHOW_MAC_ADDRESS_TIMEOUT, ref macAddressText);
				if (!telnet.IsSuccess(ret))
				{
					WriteAppLog(string.Format("{0} failed: class={1} detail={2}", SHOW_MAC_ADDRESS_COMMAND.Trim(), GetDllErrClass(ret), GetDllErrDetail(ret)));
					return ret;
				}
			}
			return AnalyzeShowMacAddressString(macAddressText, ref macList);
		}

		/// <summary>
		/// Reads the rows (MAC address, port) out of the "show mac" text of the model.
		/// </summary>
		protected abstract int AnalyzeShowMacAddressString(string macAddressText, ref List<MacAddressInformation> macList);
		#endregion
	}
}
