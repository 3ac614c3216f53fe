namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Settings of the SC384 camera; its EEPROM records are the "SC384" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSC384 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SC384"; }
		}
	}

	/// <summary>
	/// Settings of the SC385 camera; its EEPROM records are the "SC385" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSC385 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SC385"; }
		}
	}

	/// <summary>
	/// Settings of the SF132 camera; its EEPROM records are the "SF132" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSF132 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SF132"; }
		}
	}

	/// <summary>
	/// Settings of the SF135 camera; its EEPROM records are the "SF135" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSF135 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SF135"; }
		}
	}

	/// <summary>
	/// Settings of the SP304 camera; its EEPROM records are the "SP304" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSP304 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SP304"; }
		}
	}

	/// <summary>
	/// Settings of the SP509 camera; its EEPROM records are the "SP509" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSP509 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SP509"; }
		}
	}

	/// <summary>
	/// Settings of the SW152 camera; its EEPROM records are the "SW152" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW152 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW152"; }
		}
	}

	/// <summary>
	/// Settings of the SW155 camera; its EEPROM records are the "SW155" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW155 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW155"; }
		}
	}

	/// <summary>
	/// Settings of the SW158 camera; its EEPROM records are the "SW158" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW158 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW158"; }
		}
	}

	/// <summary>
	/// Settings of the SW175 camera; its EEPROM records are the "SW175" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW175 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW175"; }
		}
	}

	/// <summary>
	/// Settings of the SW316L camera; its EEPROM records are the "SW316L" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW316L : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW316L"; }
		}
	}

	/// <summary>
	/// Settings of the SW395 camera; its EEPROM records are the "SW395" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW395 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW395"; }
		}
	}

	/// <summary>
	/// Settings of the SW396 camera; its EEPROM records are the "SW396" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW396 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW396"; }
		}
	}

	/// <summary>
	/// Settings of the SW458 camera; its EEPROM records are the "SW458" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW458 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW458"; }
		}
	}

	/// <summary>
	/// Settings of the SW598 camera; its EEPROM records are the "SW598" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraSW598 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "SW598"; }
		}
	}

	/// <summary>
	/// Settings of the VP104 camera; its EEPROM records are the "VP104" table of ResProtocol.xml.
	/// </summary>
	public class PropCameraVP104 : PropCamera
	{
		/// <summary>
		/// Name of the model's EEPROM record table.
		/// </summary>
		protected override string CamEvrTableName
		{
			get { return "VP104"; }
		}
	}
}
