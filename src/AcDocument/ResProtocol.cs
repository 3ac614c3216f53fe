using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Reads the data file ResProtocol.xml shipped beside the program: per camera model, the
	/// EEPROM records that cam_evr reads, each a block of consecutive records of one size.
	/// </summary>
	internal static class ResProtocol
	{
		/// <summary>
		/// File name of the data file.
		/// </summary>
		public const string FileName = "ResProtocol.xml";

		/// <summary>
		/// Record blocks by model name, read once.
		/// </summary>
		private static Dictionary<string, CamEvrBlock> m_CamEvrBlocks;

		/// <summary>
		/// Guards the first read.
		/// </summary>
		private static readonly object m_Lock = new object();

		/// <summary>
		/// A block of consecutive EEPROM records.
		/// </summary>
		private class CamEvrBlock
		{
			/// <summary>Address of record 0.</summary>
			public int Start;
			/// <summary>Size of each record, in bytes.</summary>
			public int Size;
			/// <summary>Number of records.</summary>
			public int Count;
		}

		/// <summary>
		/// Address and size of an EEPROM record of a model, as hex texts ("0213", "0E").
		/// </summary>
		/// <param name="strModel">Model name of the record table; null gives false.</param>
		/// <param name="nIndex">Record index.</param>
		/// <param name="strAddress">Receives the address (four hex digits).</param>
		/// <param name="strSize">Receives the size (two hex digits).</param>
		/// <returns>False when the model or the record is not in the file.</returns>
		public static bool GetCamEvrRecord(string strModel, int nIndex, ref string strAddress, ref string strSize)
		{
			CamEvrBlock block;
			if (null == strModel || !Load().TryGetValue(strModel, out block) || nIndex < 0 || nIndex >= block.Count)
			{
				return false;
			}
			strAddress = (block.Start + nIndex * block.Size).ToString("X4", CultureInfo.InvariantCulture);
			strSize = block.Size.ToString("X2", CultureInfo.InvariantCulture);
			return true;
		}

		/// <summary>
		/// The record blocks, read from the data file on first use.
		/// </summary>
		private static Dictionary<string, CamEvrBlock> Load()
		{
			lock (m_Lock)
			{
				if (null != m_CamEvrBlocks)
				{
					return m_CamEvrBlocks;
				}
				Dictionary<string, CamEvrBlock> blocks = new Dictionary<string, CamEvrBlock>();
				XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));
				foreach (XElement element in doc.Root.Elements("CamEvr"))
				{
					CamEvrBlock block = new CamEvrBlock();
					block.Start = int.Parse((string)element.Attribute("add"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					block.Size = int.Parse((string)element.Attribute("size"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					block.Count = int.Parse((string)element.Attribute("count"), CultureInfo.InvariantCulture);
					blocks[(string)element.Attribute("model")] = block;
				}
				m_CamEvrBlocks = blocks;
				return blocks;
			}
		}
	}
}
