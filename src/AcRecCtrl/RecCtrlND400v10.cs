using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// ND400 firmware v1.0x: the base of the ND400 version classes (v1.2x to v4.1x). It holds the
	/// tables from the admin console's codes to the ND400's (camera models, compression and
	/// recording rates), which each later version extends, and the recorder properties and
	/// setup file classes of the version.
	/// </summary>
	public class RecCtrlND400v10 : RecCtrlND400
	{
		/// <summary>Camera model number to the ND400's camera code.</summary>
		protected Dictionary<int, int> m_tblCamModel = new Dictionary<int, int>();
		/// <summary>Compression to the ND400's compression code.</summary>
		protected Dictionary<int, int> m_tblCamCompress = new Dictionary<int, int>();
		/// <summary>Live rate code to its rate.</summary>
		protected Dictionary<int, int> m_tblLiveRate = new Dictionary<int, int>();
		/// <summary>Manual/schedule recording rate code to its rate.</summary>
		protected Dictionary<int, int> m_tblManSchRate = new Dictionary<int, int>();
		/// <summary>Post-event recording rate code to its rate.</summary>
		protected Dictionary<int, int> m_tblPostRate = new Dictionary<int, int>();
		/// <summary>Emergency recording rate code to its rate.</summary>
		protected Dictionary<int, int> m_tblEmeRate = new Dictionary<int, int>();

		/// <summary>
		/// The recorder properties of the version.
		/// </summary>
		protected virtual RecProperties CreateRecorderProperty()
		{
			return new RecProperties();
		}

		/// <summary>
		/// Converts the admin console's recorder settings into the version's recorder
		/// properties: (5005, 5002) when either is missing.
		/// </summary>
		protected virtual int ConvertRecProperties(PropRecorder propRec, RecProperties recProp)
		{
			return (null == propRec || null == recProp) ? MakeDllRetCode(5005, 5002) : MakeDllRetCode(DLL_OK, DLL_OK);
		}
	}
}
