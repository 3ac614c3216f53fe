using System.Collections.Generic;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Transfer buffers of the legacy engine: per camera slot, the camera type, the version and the
	/// property parts (PropCamera.SetupInf0 to 5) of a model family's setup structure.
	/// </summary>
	internal static class SetupTransferBuffer
	{
		/// <summary>
		/// Contents of one slot's buffer.
		/// </summary>
		private class Slot
		{
			/// <summary>Camera type.</summary>
			public string CamType;
			/// <summary>Firmware version.</summary>
			public string Version;
			/// <summary>Property parts.</summary>
			public Dictionary<int, object[]>[] Parts;
		}

		/// <summary>
		/// Buffers by family and slot.
		/// </summary>
		private static readonly Dictionary<string, Slot> m_Slots = new Dictionary<string, Slot>();

		/// <summary>
		/// Copies the type, version and parts into the family's buffer of slot n.
		/// </summary>
		public static void Store(string family, int n, string camType, string version, Dictionary<int, object[]>[] parts)
		{
			Slot slot = new Slot();
			slot.CamType = camType;
			slot.Version = version;
			slot.Parts = new Dictionary<int, object[]>[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				slot.Parts[i] = Copy(parts[i]);
			}
			lock (m_Slots)
			{
				m_Slots[family + "/" + n] = slot;
			}
		}

		/// <summary>
		/// Copies the family's buffer of slot n out; false (nothing changed) when the slot holds none.
		/// </summary>
		public static bool Load(string family, int n, ref string camType, ref string version, Dictionary<int, object[]>[] parts)
		{
			Slot slot;
			lock (m_Slots)
			{
				if (!m_Slots.TryGetValue(family + "/" + n, out slot))
				{
					return false;
				}
			}
			camType = slot.CamType;
			version = slot.Version;
			for (int i = 0; i < parts.Length && i < slot.Parts.Length; i++)
			{
				parts[i] = Copy(slot.Parts[i]);
			}
			return true;
		}

		/// <summary>
		/// A copy of a part, each item array on its own; null stays null.
		/// </summary>
		private static Dictionary<int, object[]> Copy(Dictionary<int, object[]> part)
		{
			if (null == part)
			{
				return null;
			}
			Dictionary<int, object[]> copy = new Dictionary<int, object[]>();
			foreach (KeyValuePair<int, object[]> item in part)
			{
				copy[item.Key] = (object[])item.Value.Clone();
			}
			return copy;
		}
	}

	/// <summary>
	/// Setup structure of the 100 family: 4 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access100Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, ref Dictionary<int, object[]> setupInf3, int n)
		{
			SetupTransferBuffer.Store("100", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2, setupInf3 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, ref Dictionary<int, object[]> setupInf3, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2, setupInf3 };
			if (SetupTransferBuffer.Load("100", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
				setupInf2 = parts[2];
				setupInf3 = parts[3];
			}
		}
	}

	/// <summary>
	/// Setup structure of the 202 family: 6 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access202Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, ref Dictionary<int, object[]> setupInf3, ref Dictionary<int, object[]> setupInf4, ref Dictionary<int, object[]> setupInf5, int n)
		{
			SetupTransferBuffer.Store("202", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2, setupInf3, setupInf4, setupInf5 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, ref Dictionary<int, object[]> setupInf3, ref Dictionary<int, object[]> setupInf4, ref Dictionary<int, object[]> setupInf5, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2, setupInf3, setupInf4, setupInf5 };
			if (SetupTransferBuffer.Load("202", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
				setupInf2 = parts[2];
				setupInf3 = parts[3];
				setupInf4 = parts[4];
				setupInf5 = parts[5];
			}
		}
	}

	/// <summary>
	/// Setup structure of the 244 family: 2 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access244Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, int n)
		{
			SetupTransferBuffer.Store("244", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1 };
			if (SetupTransferBuffer.Load("244", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
			}
		}
	}

	/// <summary>
	/// Setup structure of the 282 family: 2 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access282Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, int n)
		{
			SetupTransferBuffer.Store("282", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1 };
			if (SetupTransferBuffer.Load("282", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
			}
		}
	}

	/// <summary>
	/// Setup structure of the 302 family: 3 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access302Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, int n)
		{
			SetupTransferBuffer.Store("302", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2 };
			if (SetupTransferBuffer.Load("302", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
				setupInf2 = parts[2];
			}
		}
	}

	/// <summary>
	/// Setup structure of the 304 family: 3 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access304Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, int n)
		{
			SetupTransferBuffer.Store("304", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2 };
			if (SetupTransferBuffer.Load("304", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
				setupInf2 = parts[2];
			}
		}
	}

	/// <summary>
	/// Setup structure of the 950 family: 3 property parts in the slot's transfer buffer.
	/// </summary>
	public class Access950Struct
	{
		/// <summary>
		/// Copies the camera type, version and property parts of a camera into slot n's buffer.
		/// </summary>
		public static void CopyToBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, int n)
		{
			SetupTransferBuffer.Store("950", n, camType, version, new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2 });
		}

		/// <summary>
		/// Copies slot n's buffer into the camera type, version and property parts; nothing changes
		/// when the slot's buffer is empty.
		/// </summary>
		public static void CopyFromBuffAll(ref string camType, ref string version, ref Dictionary<int, object[]> setupInf0, ref Dictionary<int, object[]> setupInf1, ref Dictionary<int, object[]> setupInf2, int n)
		{
			Dictionary<int, object[]>[] parts = new Dictionary<int, object[]>[] { setupInf0, setupInf1, setupInf2 };
			if (SetupTransferBuffer.Load("950", n, ref camType, ref version, parts))
			{
				setupInf0 = parts[0];
				setupInf1 = parts[1];
				setupInf2 = parts[2];
			}
		}
	}
}
