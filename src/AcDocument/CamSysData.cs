using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// System data of one camera family in the legacy engine, one record per camera slot (slot
	/// SaCamStdafx2.CAMERA_MAX the work slot). A record is the camera's setup file: its
	/// setdata lines (TAG,"value"), kept in order, and the lines it does not parse.
	/// </summary>
	public class CamSysData
	{
		/// <summary>
		/// A setdata line: TAG,"value".
		/// </summary>
		private static readonly Regex m_TagLine = new Regex("^([A-Za-z][A-Za-z0-9_]*),\"([^\"]*)\"$");

		/// <summary>
		/// Lines of each slot's setup file; a setdata line is kept as its tag and value.
		/// </summary>
		private readonly List<KeyValuePair<string, string>>[] m_Records = new List<KeyValuePair<string, string>>[SaCamStdafx2.CAMERA_MAX + 2];

		/// <summary>
		/// The family stores by the display type (cam_inf) of their cameras.
		/// </summary>
		private static readonly Dictionary<int, CamSysData> m_ByCamInf = new Dictionary<int, CamSysData>();

		/// <summary>
		/// Creates the records, all empty, of the family with display type camInf.
		/// </summary>
		public CamSysData(int camInf)
		{
			Clear();
			lock (m_ByCamInf)
			{
				m_ByCamInf[camInf] = this;
			}
		}

		/// <summary>
		/// The store of the family with display type camInf; null for a family without one.
		/// </summary>
		public static CamSysData ForCamInf(int camInf)
		{
			foreach (Type family in new Type[] { typeof(Ns202CameraExtensions), typeof(CamNT304Ext), typeof(CamNS244Ext), typeof(CamNF284Ext), typeof(CamNP1000Ext), typeof(CamNP502Ext), typeof(Ns950Settings) })
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(family.TypeHandle);
			}
			CamSysData data;
			lock (m_ByCamInf)
			{
				return m_ByCamInf.TryGetValue(camInf, out data) ? data : null;
			}
		}

		/// <summary>
		/// Slot c's EEPROM records: record number and hex data.
		/// </summary>
		public List<KeyValuePair<int, string>> EEPRecords(int c)
		{
			List<KeyValuePair<int, string>> records = new List<KeyValuePair<int, string>>();
			foreach (KeyValuePair<string, string> line in m_Records[c])
			{
				int no;
				if (null != line.Key && line.Key.StartsWith("EEP", StringComparison.Ordinal)
					&& int.TryParse(line.Key.Substring(3), NumberStyles.Integer, CultureInfo.InvariantCulture, out no))
				{
					records.Add(new KeyValuePair<int, string>(no, line.Value));
				}
			}
			return records;
		}

		/// <summary>
		/// Empties every slot's record.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < m_Records.Length; i++)
			{
				m_Records[i] = new List<KeyValuePair<string, string>>();
			}
		}

		/// <summary>
		/// Reads slot c's record from a setup file.
		/// </summary>
		public void Load(string path, int c)
		{
			List<KeyValuePair<string, string>> record = new List<KeyValuePair<string, string>>();
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				Match m = m_TagLine.Match(line);
				record.Add(m.Success ? new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value)
				                     : new KeyValuePair<string, string>(null, line));
			}
			m_Records[c] = record;
			SaCamStdafx2.ssFileWrite(c, "Load_tp_sysData(" + path + ") " + record.Count + " lines");
		}

		/// <summary>
		/// Writes slot c's record to a setup file.
		/// </summary>
		/// <returns>Sum of the bytes written (the file's checksum).</returns>
		public int Save(string path, int c)
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> line in m_Records[c])
			{
				text.Append(null == line.Key ? line.Value : line.Key + ",\"" + line.Value + "\"").Append("\r\n");
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
			File.WriteAllBytes(path, bytes);
			int nSum = 0;
			foreach (byte b in bytes)
			{
				nSum += b;
			}
			return nSum;
		}

		/// <summary>
		/// Copies slot src's record to slot dst.
		/// </summary>
		public void Copy(int dst, int src)
		{
			m_Records[dst] = new List<KeyValuePair<string, string>>(m_Records[src]);
		}

		/// <summary>
		/// Value of a tag in slot c's record; empty when absent.
		/// </summary>
		public string Get(int c, string tag)
		{
			foreach (KeyValuePair<string, string> line in m_Records[c])
			{
				if (tag == line.Key)
				{
					return line.Value;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Number in a tag of slot c's record; 0 when absent or not a number.
		/// </summary>
		public int GetInt(int c, string tag)
		{
			int value;
			return int.TryParse(Get(c, tag), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>
		/// Sets a tag of slot c's record, adding it when absent.
		/// </summary>
		public void Put(int c, string tag, object value)
		{
			List<KeyValuePair<string, string>> record = m_Records[c];
			KeyValuePair<string, string> line = new KeyValuePair<string, string>(tag, Convert.ToString(value, CultureInfo.InvariantCulture));
			int i = record.FindIndex(delegate(KeyValuePair<string, string> item) { return tag == item.Key; });
			if (i < 0)
			{
				record.Add(line);
			}
			else
			{
				record[i] = line;
			}
		}

		/// <summary>
		/// Sets slot c's MAC address (tag MAC, hex bytes joined by '-').
		/// </summary>
		public void PutMac(int c, byte[] mac)
		{
			Put(c, "MAC", BitConverter.ToString(mac));
		}

		/// <summary>
		/// A CGI parameter "name=value" from a tag of slot c's record.
		/// </summary>
		public string Param(int c, string name, string tag)
		{
			return name + "=" + Uri.EscapeDataString(Get(c, tag));
		}

		/// <summary>
		/// Keeps EEPROM record no of slot c (tag EEP&lt;no&gt;) from the hex text a cam_evr page gives.
		/// </summary>
		/// <returns>False when the text is not hex bytes.</returns>
		public bool PutEEP(int c, int no, string hex)
		{
			if (string.IsNullOrEmpty(hex) || 0 != hex.Length % 2 || !Regex.IsMatch(hex, "^[0-9A-Fa-f]+$"))
			{
				return false;
			}
			Put(c, "EEP" + no.ToString(CultureInfo.InvariantCulture), hex);
			return true;
		}

		/// <summary>
		/// Copies slot c's SNMP settings (tags SYSCONTACT, COMMUNITY, SYSNAME, SYSLOCATION) into a
		/// native table with entries of entrySize bytes, as SJIS or UTF-8 NUL-terminated text.
		/// </summary>
		public void PutNative(int c, IntPtr table, int entrySize, int offset, int size, string tag, Encoding encoding)
		{
			byte[] field = new byte[size];
			byte[] text = encoding.GetBytes(Get(c, tag));
			Array.Copy(text, field, Math.Min(text.Length, size - 1));
			Marshal.Copy(field, 0, new IntPtr(table.ToInt64() + (long)c * entrySize + offset), size);
		}
	}

	/// <summary>
	/// System data of the NS202, NS202A and NW484 cameras, and the checks of their user input.
	/// </summary>
	public static class Ns202CameraExtensions
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(3);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_202;

		/// <summary>Empties all records.</summary>
		public static void Clear_tp_sysData_202() { m_Data.Clear(); }
		/// <summary>Reads slot c's record from a setup file.</summary>
		public static void Load_tp_sysData_202(string path, int c, int camInf) { m_Data.Load(path, c); }
		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_202(string path, int c, int camInf) { ulCheckSum_202 = m_Data.Save(path, c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys202(int dst, int src) { m_Data.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_202(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_giSpeed_202(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_202(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_giSpeed_202(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_202(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD202_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_202(int c) { return m_Data.GetInt(c, "BANDWIDTH"); }
		/// <summary>image_adjust parameter of slot c's black-and-white setting.</summary>
		public static string get_black_white(int c) { return m_Data.Param(c, "black_white", "BW"); }
		/// <summary>Keeps an NS202 EEPROM record.</summary>
		public static bool set_EEP_data_202(int c, int no, string hex) { return m_Data.PutEEP(c, no, hex); }
		/// <summary>Keeps an NW484 EEPROM record.</summary>
		public static bool set_EEP_data_484(int c, int no, string hex) { return m_Data.PutEEP(c, no, hex); }

		/// <summary>True for an HTTP port the camera takes (1 to 65535).</summary>
		public static bool chk_ulHttpPortNo_202(int port) { return 0 < port && port <= 65535; }
		/// <summary>True for a user name the camera takes (1 to 32 printable ASCII characters).</summary>
		public static bool chk_sUserName_202(string text) { return IsPrintable(text, 32); }
		/// <summary>True for a password the camera takes (1 to 32 printable ASCII characters).</summary>
		public static bool chk_sPassword_202(string text) { return IsPrintable(text, 32); }

		/// <summary>True for 1 to max printable ASCII characters.</summary>
		private static bool IsPrintable(string text, int max)
		{
			return !string.IsNullOrEmpty(text) && text.Length <= max && Regex.IsMatch(text, "^[\\x21-\\x7E]+$");
		}
	}

	/// <summary>
	/// System data of the NT304/314 cameras.
	/// </summary>
	public static class CamNT304Ext
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(12);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_304;

		/// <summary>Empties all records.</summary>
		public static void Clear_tp_sysData_304() { m_Data.Clear(); }
		/// <summary>Reads slot c's record from a setup file.</summary>
		public static void Load_tp_sysData_304(string path, int c, int camInf) { m_Data.Load(path, c); }
		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_304(string path, int c, int camInf) { ulCheckSum_304 = m_Data.Save(path, c); }
		/// <summary>Reads slot c's other files' record (folder + "etc.cfg").</summary>
		public static void Load_tp_sysData_304_ETC(string folder, int c, int camInf) { if (File.Exists(folder + "etc.cfg")) { m_EtcData.Load(folder + "etc.cfg", c); } }
		/// <summary>Writes slot c's other files' record (folder + "etc.cfg").</summary>
		public static void Save_tp_sysData_304_ETC(string folder, int c, int camInf) { m_EtcData.Save(folder + "etc.cfg", c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys304(int dst, int src) { m_Data.Copy(dst, src); m_EtcData.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_304(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_giSpeed_304(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets the line speed slot c's camera reports.</summary>
		public static void put_ucCrspSpeed_304(int c, int value) { m_Data.Put(c, "CRSPSPEED", value); }
		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_304(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Sets slot c's DHCP setting.</summary>
		public static void put_ucDhcp_304(int c, int value) { m_Data.Put(c, "DHCP", value); }
		/// <summary>Sets slot c's HTTP port.</summary>
		public static void put_ulHttpPortNo_304(int c, int value) { m_Data.Put(c, "HTTPPORT", value); }
		/// <summary>Sets slot c's IP address.</summary>
		public static void put_sIpAddressE_304(int c, uint value) { m_Data.Put(c, "IPADDRESS", value); }
		/// <summary>Sets slot c's subnet mask.</summary>
		public static void put_sSubnetMaskE_304(int c, uint value) { m_Data.Put(c, "SUBNETMASK", value); }
		/// <summary>Sets slot c's default gateway.</summary>
		public static void put_sDefaultGatewayE_304(int c, uint value) { m_Data.Put(c, "GATEWAY", value); }
		/// <summary>Sets slot c's FTP server setting.</summary>
		public static void set_sysD304_uhFtpserver(int c, ushort value) { m_Data.Put(c, "FTPSERVER", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_giSpeed_304(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_304(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD304_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_304(int c) { return m_Data.GetInt(c, "BANDWIDTH"); }
		/// <summary>Slot c's SNMP community.</summary>
		public static string get_sCommunityE_304(int c) { return m_Data.Get(c, "COMMUNITY"); }
		/// <summary>Slot c's SNMP contact.</summary>
		public static string get_sSyscontactE_304(int c) { return m_Data.Get(c, "SYSCONTACT"); }
		/// <summary>Slot c's SNMP location.</summary>
		public static string get_sSyslocationE_304(int c) { return m_Data.Get(c, "SYSLOCATION"); }
		/// <summary>Slot c's SNMP name.</summary>
		public static string get_sSysnameE_304(int c) { return m_Data.Get(c, "SYSNAME"); }

		/// <summary>The records of the other setup files.</summary>
		private static readonly CamSysData m_EtcData = new CamSysData(-12);
	}

	/// <summary>
	/// System data of the NP244 cameras.
	/// </summary>
	public static class CamNS244Ext
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(1);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_244;

		/// <summary>Empties all records.</summary>
		public static void Clear_tp_sysData_244() { m_Data.Clear(); }
		/// <summary>Reads slot c's record from a setup file.</summary>
		public static void Load_tp_sysData_244(string path, int c, int camInf) { m_Data.Load(path, c); }
		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_244(string path, int c, int camInf) { ulCheckSum_244 = m_Data.Save(path, c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys244(int dst, int src) { m_Data.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_244(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_giSpeed_244(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_244(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_giSpeed_244(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_244(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD244_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_244(int c) { return m_Data.GetInt(c, "BANDWIDTH"); }
	}

	/// <summary>
	/// System data of the NF284 cameras.
	/// </summary>
	public static class CamNF284Ext
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(0);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_284;

		/// <summary>Empties all records.</summary>
		public static void Clear_tp_sysData_284() { m_Data.Clear(); }
		/// <summary>Reads slot c's record from a setup file.</summary>
		public static void Load_tp_sysData_284(string path, int c, int camInf = 0) { m_Data.Load(path, c); }
		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_284(string path, int c) { ulCheckSum_284 = m_Data.Save(path, c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys284(int dst, int src) { m_Data.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_284(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_giSpeed_284(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_284(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_giSpeed_284(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_284(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD284_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_284(int c) { return m_Data.GetInt(c, "BANDWIDTH"); }
	}

	/// <summary>
	/// System data of the NP1000 cameras, with the native SNMP tables the set_snmp step reads.
	/// </summary>
	public static unsafe class CamNP1000Ext
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(2);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_100;
		/// <summary>Size of an entry of the version 1 table.</summary>
		private const int VER1_SIZE = 0x194;
		/// <summary>Size of an entry of the version 2 table.</summary>
		private const int VER2_SIZE = 0x184;
		/// <summary>Version 1 table (SJIS), one entry per slot.</summary>
		private static readonly IntPtr m_Ver1 = Marshal.AllocHGlobal(VER1_SIZE * (SaCamStdafx2.CAMERA_MAX + 1));
		/// <summary>Version 2 table (UTF-8 location), one entry per slot.</summary>
		private static readonly IntPtr m_Ver2 = Marshal.AllocHGlobal(VER2_SIZE * (SaCamStdafx2.CAMERA_MAX + 1));

		/// <summary>Empties all records.</summary>
		public static void Clear_tp_sysData_100() { m_Data.Clear(); }

		/// <summary>
		/// Reads slot c's record from a setup file and fills its SNMP table entries.
		/// </summary>
		public static void Load_tp_sysData_100(string path, int c, int camInf)
		{
			m_Data.Load(path, c);
			Encoding sjis = Encoding.GetEncoding(932);
			m_Data.PutNative(c, m_Ver1, VER1_SIZE, 0x10, 0x100, "SYSCONTACT", sjis);
			m_Data.PutNative(c, m_Ver1, VER1_SIZE, 0x110, 0x21, "COMMUNITY", sjis);
			m_Data.PutNative(c, m_Ver1, VER1_SIZE, 0x131, 0x21, "SYSNAME", sjis);
			m_Data.PutNative(c, m_Ver1, VER1_SIZE, 0x152, 0x41, "SYSLOCATION", sjis);
			m_Data.PutNative(c, m_Ver2, VER2_SIZE, 0, 0x181, "SYSLOCATION", Encoding.UTF8);
		}

		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_100(string path, int c, int camInf) { ulCheckSum_100 = m_Data.Save(path, c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys100(int dst, int src) { m_Data.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_Z_MAC_100(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_Z_giSpeed_100(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets slot c's time adjustment.</summary>
		public static void put_ubTimeAdjust_100(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_Z_giSpeed_100(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_100(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD100_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>The version 1 SNMP table.</summary>
		public static byte* ptr_sy1I100() { return (byte*)m_Ver1; }
		/// <summary>The version 2 SNMP table.</summary>
		public static byte* ptr_sy2I100() { return (byte*)m_Ver2; }
	}

	/// <summary>
	/// System data of the NP502 cameras, and the CGI parameters its upload steps send.
	/// </summary>
	public static class CamNP502Ext
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(10);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_502;

		/// <summary>Reads slot c's record from a setup file.</summary>
		public static void Load_tp_sysData_502(string path, int c, int camInf) { m_Data.Load(path, c); }
		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_502(string path, int c, int camInf) { ulCheckSum_502 = m_Data.Save(path, c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys502(int dst, int src) { m_Data.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_502(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_giSpeed_502(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_502(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_giSpeed_502(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_502(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD502_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_502(int c) { return m_Data.GetInt(c, "BANDWIDTH"); }
		/// <summary>Keeps an EEPROM record.</summary>
		public static bool set_EEP_data_502(int c, int no, string hex) { return m_Data.PutEEP(c, no, hex); }
		/// <summary>set_basic parameters: the camera title.</summary>
		public static string get_set_basic(int c) { return m_Data.Param(c, "cam_title", "TITLE"); }
		/// <summary>image_adjust parameters, first part: white balance.</summary>
		public static string get_image_adjust1(int c) { return m_Data.Param(c, "whitebalance", "WHITEBAL"); }
		/// <summary>image_adjust parameters, second part: black and white.</summary>
		public static string get_image_adjust2(int c) { return m_Data.Param(c, "black_white", "BW"); }
		/// <summary>privacymode parameters.</summary>
		public static string get_privacymode(int c) { return m_Data.Param(c, "privacy", "PRIVACY"); }
		/// <summary>back_focus parameters.</summary>
		public static string get_back_focus(int c) { return m_Data.Param(c, "backfocus", "BACKFOCUS"); }
		/// <summary>set_vmdarea parameters.</summary>
		public static string get_set_vmdarea(int c) { return m_Data.Param(c, "vmd_area", "VMDAREA"); }
		/// <summary>xml_alm parameters.</summary>
		public static string get_xml_alm(int c) { return m_Data.Param(c, "xml_alm", "XMLALM"); }
	}

	/// <summary>
	/// System data of the NS950 cameras, and the cam_evr pages its steps read.
	/// </summary>
	public static class Ns950Settings
	{
		/// <summary>The records.</summary>
		private static readonly CamSysData m_Data = new CamSysData(6);
		/// <summary>Checksum of the setup file last saved.</summary>
		public static int ulCheckSum_950;
		/// <summary>cam_evr pages read.</summary>
		private static readonly string[] CAM_EVR_950_CMD = { "/cgi-bin/cam_evr?mode=re&add=E003&size=0E" };

		/// <summary>Reads slot c's record from a setup file.</summary>
		public static void Load_tp_sysData_950(string path, int c, int camInf) { m_Data.Load(path, c); }
		/// <summary>Writes slot c's record to a setup file.</summary>
		public static void Save_tp_sysData_950(string path, int c, int camInf) { ulCheckSum_950 = m_Data.Save(path, c); }
		/// <summary>Copies slot src's record to slot dst.</summary>
		public static void copy_sys950(int dst, int src) { m_Data.Copy(dst, src); }
		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_950(int c, byte[] mac) { m_Data.PutMac(c, mac); }
		/// <summary>Sets slot c's line speed.</summary>
		public static void put_giSpeed_950(int c, int value) { m_Data.Put(c, "SPEED", value); }
		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_950(int c, int value) { m_Data.Put(c, "TIMEREGULATION", value); }
		/// <summary>Slot c's line speed.</summary>
		public static int get_giSpeed_950(int c) { return m_Data.GetInt(c, "SPEED"); }
		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_950(int c) { return m_Data.GetInt(c, "CRSPSPEED"); }
		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD950_uhFtpserver(int c) { return m_Data.GetInt(c, "FTPSERVER"); }
		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_950(int c) { return m_Data.GetInt(c, "BANDWIDTH"); }
		/// <summary>Keeps an EEPROM record.</summary>
		public static bool set_EEP_data_950(int c, int no, string hex) { return m_Data.PutEEP(c, no, hex); }
		/// <summary>image_adjust parameters: black and white.</summary>
		public static string get_black_white_950(int c) { return m_Data.Param(c, "black_white", "BW"); }
		/// <summary>cam_evr page no.</summary>
		public static string get_CAM_EVR_950_CMD(int no) { return CAM_EVR_950_CMD[no]; }
		/// <summary>Index of the page read after page no (negative: the last).</summary>
		public static int get_CAM_EVR_950_TBL(int c, int no) { return no + 1 < CAM_EVR_950_CMD.Length ? no + 1 : -1; }
	}

	/// <summary>
	/// A settings file (setdata lines TAG,"value") to upload to a camera in SEPA mode: its
	/// values go into the work slot (SaCamStdafx2.CAMERA_MAX) of the camera family's system data.
	/// </summary>
	public class SetupCsv : IDisposable
	{
		/// <summary>The settings file.</summary>
		private readonly string m_Path;
		/// <summary>Model number of the camera.</summary>
		private readonly int m_ModelNo;

		/// <summary>
		/// The settings file path for a camera of model modelNo and version version (x100).
		/// </summary>
		public SetupCsv(string path, int modelNo, int version)
		{
			m_Path = path;
			m_ModelNo = modelNo;
		}

		/// <summary>
		/// Puts the file's settings into the work slot of the family's system data.
		/// </summary>
		/// <returns>The number of settings taken; -1 when the file is missing or the family keeps none.</returns>
		public int load_exec_upload_SEPA()
		{
			CamSysData data = CamSysData.ForCamInf(CamInf(m_ModelNo));
			if (null == data || !File.Exists(m_Path))
			{
				return -1;
			}
			int nCount = 0;
			foreach (string line in File.ReadAllLines(m_Path, Encoding.UTF8))
			{
				Match m = Regex.Match(line, "^([A-Za-z][A-Za-z0-9_]*),\"([^\"]*)\"$");
				if (m.Success)
				{
					data.Put(SaCamStdafx2.CAMERA_MAX, m.Groups[1].Value, m.Groups[2].Value);
					nCount++;
				}
			}
			return nCount;
		}

		/// <summary>
		/// Display type (cam_inf) of a legacy model number.
		/// </summary>
		private static int CamInf(int modelNo)
		{
			if (3 <= modelNo && modelNo <= 5) return 3;
			if (6 <= modelNo && modelNo <= 7) return 6;
			if (8 <= modelNo && modelNo <= 9) return 8;
			if (12 <= modelNo && modelNo <= 21) return 12;
			return modelNo;
		}

		/// <summary>Nothing to release; kept for the callers' using pattern.</summary>
		public void Dispose()
		{
		}
	}
}
