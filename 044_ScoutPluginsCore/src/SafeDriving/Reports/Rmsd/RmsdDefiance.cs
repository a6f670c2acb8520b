namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	/// <summary>
	/// Class <c>RmsdDefiance</c> defines one defiance data in report
	/// </summary>
	public class RmsdDefiance
	{
		#region Public properties
		
		/// <summary>
		/// Defiance name.
		/// </summary>
		public string DefianceName { get; set; }

		/// <summary>
		/// Defiance type.
		/// </summary>
		public int DefianceType { get; set; }
		
		/// <summary>
		/// Speed profile name.
		/// </summary>
		public string Profile { get; set; }

		/// <summary>
		/// Address, where the defiance has happened.
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// Current object (device, driver or trailer).
		/// </summary>	
		public string SessionObject { get; set; }

		/// <summary>
		/// Date of defiance beginning.
		/// </summary>
		public string DateTimeBegin { get; set; }
		
		/// <summary>
		/// Duration.
		/// </summary>
		public string Duration { get; set; }
		
		/// <summary>
		/// Max value of current parameter during the defiance. For speed overdraft it'll be max speed.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Defiance's id. For subsequent show on a map.
		/// </summary>
		public string DefianceId { get; set; }
		#endregion
	}
}
