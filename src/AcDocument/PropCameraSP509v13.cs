namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Settings of the SP509 camera from firmware 1.3 on; its EEPROM records are the "SP509v13"
	/// table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSP509v13 : PropCamera
	{
		/// <summary>
		/// First firmware version this class is for (1.30, as major * 100 + minor).
		/// </summary>
		public const int FirstVersion = 130;

		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SP509v13"; }
		}
	}
}
