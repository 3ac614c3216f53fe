using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// System data of the NF302 cameras in the legacy engine, one record per camera slot (slot
	/// SaCamStdafx2.CAMERA_MAX the work slot), read from and written to the setup file as
	/// "name=value" lines.
	/// </summary>
	public static class CamNF302Ext
	{
		/// <summary>
		/// One slot's system data.
		/// </summary>
		private class SysData302
		{
			/// <summary>MAC address.</summary>
			public byte[] MAC = new byte[6];
			/// <summary>Line speed setting.</summary>
			public int giSpeed;
			/// <summary>Line speed the camera reports (2 to 5).</summary>
			public int ucCrspSpeed;
			/// <summary>Time regulation on/off.</summary>
			public int ucTimeRegulation;
			/// <summary>FTP server on/off.</summary>
			public int uhFtpserver;
			/// <summary>Bandwidth.</summary>
			public int iBandWidth;
			/// <summary>Camera id display setting.</summary>
			public int camid_display;
			/// <summary>EEPROM records by number (bytes).</summary>
			public Dictionary<int, byte[]> EEP = new Dictionary<int, byte[]>();

			/// <summary>A copy of the record.</summary>
			public SysData302 Clone()
			{
				SysData302 copy = (SysData302)MemberwiseClone();
				copy.MAC = (byte[])MAC.Clone();
				copy.EEP = new Dictionary<int, byte[]>();
				foreach (KeyValuePair<int, byte[]> item in EEP)
				{
					copy.EEP[item.Key] = (byte[])item.Value.Clone();
				}
				return copy;
			}
		}

		/// <summary>
		/// Records by slot.
		/// </summary>
		private static readonly SysData302[] m_SysData = NewRecords();

		/// <summary>
		/// Checksum of the system data last saved.
		/// </summary>
		public static int ulCheckSum_302;

		/// <summary>
		/// Empty records, one per slot and the work slot.
		/// </summary>
		private static SysData302[] NewRecords()
		{
			SysData302[] records = new SysData302[SaCamStdafx2.CAMERA_MAX + 1];
			for (int i = 0; i < records.Length; i++)
			{
				records[i] = new SysData302();
			}
			return records;
		}

		#region File
		/// <summary>
		/// Reads slot c's system data from a setup file.
		/// </summary>
		/// <param name="path">Setup file.</param>
		/// <param name="c">Slot.</param>
		/// <param name="camInf">Display type of the camera (8 for NF302), logged.</param>
		public static void Load_tp_sysData_302(string path, int c, int camInf)
		{
			SysData302 data = new SysData302();
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				int nEqual = line.IndexOf('=');
				if (nEqual <= 0)
				{
					continue;
				}
				string name = line.Substring(0, nEqual);
				string value = line.Substring(nEqual + 1);
				switch (name)
				{
					case "MAC": data.MAC = FromHex(value); break;
					case "giSpeed": data.giSpeed = ToInt(value); break;
					case "ucCrspSpeed": data.ucCrspSpeed = ToInt(value); break;
					case "ucTimeRegulation": data.ucTimeRegulation = ToInt(value); break;
					case "uhFtpserver": data.uhFtpserver = ToInt(value); break;
					case "iBandWidth": data.iBandWidth = ToInt(value); break;
					case "camid_display": data.camid_display = ToInt(value); break;
					default:
						if (name.StartsWith("EEP", StringComparison.Ordinal))
						{
							data.EEP[ToInt(name.Substring(3))] = FromHex(value);
						}
						break;
				}
			}
			m_SysData[c] = data;
			SaCamStdafx2.ssFileWrite(c, "Load_tp_sysData_302(" + path + ") cam_inf=" + camInf);
		}

		/// <summary>
		/// Writes slot c's system data to a setup file, with its checksum (kept in ulCheckSum_302).
		/// </summary>
		/// <param name="path">Setup file.</param>
		/// <param name="c">Slot.</param>
		/// <param name="camInf">Display type of the camera (8 for NF302).</param>
		public static void Save_tp_sysData_302(string path, int c, int camInf)
		{
			SysData302 data = m_SysData[c];
			StringBuilder text = new StringBuilder();
			text.Append("cam_inf=").Append(camInf).Append("\r\n");
			text.Append("MAC=").Append(ToHex(data.MAC)).Append("\r\n");
			text.Append("giSpeed=").Append(data.giSpeed).Append("\r\n");
			text.Append("ucCrspSpeed=").Append(data.ucCrspSpeed).Append("\r\n");
			text.Append("ucTimeRegulation=").Append(data.ucTimeRegulation).Append("\r\n");
			text.Append("uhFtpserver=").Append(data.uhFtpserver).Append("\r\n");
			text.Append("iBandWidth=").Append(data.iBandWidth).Append("\r\n");
			text.Append("camid_display=").Append(data.camid_display).Append("\r\n");
			foreach (KeyValuePair<int, byte[]> item in data.EEP)
			{
				text.Append("EEP").Append(item.Key).Append('=').Append(ToHex(item.Value)).Append("\r\n");
			}
			int nSum = 0;
			foreach (byte b in Encoding.UTF8.GetBytes(text.ToString()))
			{
				nSum += b;
			}
			ulCheckSum_302 = nSum;
			text.Append("checksum=").Append(nSum).Append("\r\n");
			File.WriteAllText(path, text.ToString(), Encoding.UTF8);
		}
		#endregion

		#region Records
		/// <summary>
		/// Copies slot src's system data to slot dst (e.g. the work slot to a camera slot).
		/// </summary>
		public static void copy_sys302(int dst, int src)
		{
			m_SysData[dst] = m_SysData[src].Clone();
		}

		/// <summary>Sets slot c's MAC address.</summary>
		public static void put_MAC_302(int c, byte[] mac)
		{
			m_SysData[c].MAC = (byte[])mac.Clone();
		}

		/// <summary>Sets slot c's line speed setting.</summary>
		public static void put_giSpeed_302(int c, int speed)
		{
			m_SysData[c].giSpeed = speed;
		}

		/// <summary>Sets slot c's time regulation.</summary>
		public static void put_ucTimeRegulation_302(int c, int value)
		{
			m_SysData[c].ucTimeRegulation = value;
		}

		/// <summary>Slot c's line speed setting.</summary>
		public static int get_giSpeed_302(int c)
		{
			return m_SysData[c].giSpeed;
		}

		/// <summary>Line speed slot c's camera reports.</summary>
		public static int get_ucCrspSpeed_302(int c)
		{
			return m_SysData[c].ucCrspSpeed;
		}

		/// <summary>Slot c's FTP server setting (0: off).</summary>
		public static int get_sysD302_uhFtpserver(int c)
		{
			return m_SysData[c].uhFtpserver;
		}

		/// <summary>Slot c's bandwidth.</summary>
		public static int get_iBandWidth_302(int c)
		{
			return m_SysData[c].iBandWidth;
		}

		/// <summary>
		/// set_basic parameter of slot c's camera id display, e.g. "camid_display=1".
		/// </summary>
		public static string get_camid_display(int c)
		{
			return "camid_display=" + m_SysData[c].camid_display.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Keeps EEPROM record no of slot c from the hex text a cam_evr page gives.
		/// </summary>
		/// <returns>False when the text is not hex bytes.</returns>
		public static bool set_EEP_data_302(int c, int no, string hex)
		{
			if (null == hex || 0 != hex.Length % 2)
			{
				return false;
			}
			foreach (char ch in hex)
			{
				if (!Uri.IsHexDigit(ch))
				{
					return false;
				}
			}
			m_SysData[c].EEP[no] = FromHex(hex);
			return true;
		}
		#endregion

		#region Conversion
		/// <summary>A decimal text as a number.</summary>
		private static int ToInt(string value)
		{
			return int.Parse(value.Trim(), CultureInfo.InvariantCulture);
		}

		/// <summary>Bytes of a hex text.</summary>
		private static byte[] FromHex(string hex)
		{
			hex = hex.Trim();
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return bytes;
		}

		/// <summary>Hex text of bytes.</summary>
		private static string ToHex(byte[] bytes)
		{
			StringBuilder text = new StringBuilder();
			foreach (byte b in bytes)
			{
				text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}
		#endregion
	}
}
