namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// HD600 firmware v1.0x, and the base of HD600 v2.2x and the HD700: the setup file is read
	/// as hd600set.bin and sent as hd600save.bin (the subclasses name theirs).
	/// </summary>
	public class RecCtrlHD600v10x : RecCtrl
	{
		/// <summary>
		/// Creates the control with the HD600 setup file names.
		/// </summary>
		public RecCtrlHD600v10x()
		{
			m_CurSetupFileName = "hd600set.bin";
			m_NewSetupFileName = "hd600save.bin";
		}
	}
}
