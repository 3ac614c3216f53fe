namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Settings of the GXE500 video encoder; the channel is the encoder input the settings are for.
	/// </summary>
	public class PropCameraGXE500 : PropCamera
	{
		/// <summary>
		/// Model number of the GXE500, whose settings are for channel 1.
		/// </summary>
		private const int MODEL_GXE500 = 86;

		/// <summary>
		/// Model number whose channel is 1 in the encoder models after the GXE500's (channel = model - this).
		/// </summary>
		private const int MODEL_CHANNEL_BASE = 81;

		/// <summary>
		/// Encoder channel (1 to 4) of the settings.
		/// </summary>
		public int ChNo { get; set; }

		/// <summary>
		/// Defines the camera properties with their defaults and the channel of the model.
		/// </summary>
		public override void DefaultInitial()
		{
			base.DefaultInitial();
			ChNo = (MODEL_GXE500 == ModelNo) ? 1 : ModelNo - MODEL_CHANNEL_BASE;
		}
	}

	/// <summary>
	/// Settings of an NT304 / NT314 encoder or one of its channel cameras (latest CGI).
	/// </summary>
	public class SaPropCameraNT304Latest : PropCamera
	{
		/// <summary>
		/// Encoder channel (1 to 4) of the settings.
		/// </summary>
		public int ChNo { get; set; }

		/// <summary>
		/// Defines the camera properties with their defaults and the channel of the model:
		/// models 12 to 15 are NT304 channels 1 to 4, 17 to 20 NT314 channels 1 to 4; 16 and 21
		/// (the single-unit models) use channel 1.
		/// </summary>
		public override void DefaultInitial()
		{
			base.DefaultInitial();
			if (12 <= ModelNo && ModelNo <= 15)
			{
				ChNo = ModelNo - 12 + 1;
			}
			else if (17 <= ModelNo && ModelNo <= 20)
			{
				ChNo = ModelNo - 17 + 1;
			}
			else
			{
				ChNo = 1;
			}
		}
	}
}
