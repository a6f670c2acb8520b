/*
 * Mutable carrier for one driving-safety profile during migration. SdMigrationReader fills it with
 * an object initializer, and SdMigrationWriter writes it property by property. The declaration
 * order here does not fix the stream layout: the stream places CompanyId third, right after Name,
 * and the reader and writer alone define the order. Both refer to properties by name, including
 * BrackingsCoef and SeatBeltRegimeWeigth, so renaming a property means editing all three.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Migration
{
	public sealed class SdSafetyProfileMigrationDto
	{
		public int Id { get; set; }
		public string Name { get; set; }

		public double AllowedSpeed { get; set; }
		public double CriticalSpeed { get; set; }

		public int AllowedSpeedOverdraftCoef { get; set; }
		public int CriticalSpeedOverdraftCoef { get; set; }
		public int AccelerationsCoef { get; set; }
		public int BrackingsCoef { get; set; }

		public int SpeedRegimeWeight { get; set; }
		public int CriticalSpeedRegimeWeight { get; set; }
		public int AccelerationsRegimeWeight { get; set; }
		public int BrackingsRegimeWeight { get; set; }

		public int GoodMinimum { get; set; }
		public int SatisfactorilyMinimum { get; set; }

		public int CompanyId { get; set; }

		public int SeatBeltCoef { get; set; }
		public int BeamsCoef { get; set; }

		public int SeatBeltRegimeWeigth { get; set; }
		public int BeamsRegimeWeight { get; set; }

		public int EngineRevolutionsCoef { get; set; }
		public int EngineRevolutionsRegimeWeight { get; set; }

		public int RotationsLeftCoef { get; set; }
		public int RotationsRightCoef { get; set; }
		public int RotationsLeftRegimeWeight { get; set; }
		public int RotationsRightRegimeWeight { get; set; }

		/// <summary>
		/// Kept as seconds in a double, unlike the TimeSpan used by
		/// SdSafetyProfileFilterSettingsDefault.MinDefianceDuration.
		/// </summary>
		public double DefianceMinDurationSec { get; set; }

		public double AnalysisMinMileageKm { get; set; }
		public double AnalysisSharpBrakings100Km { get; set; }
		public double AnalysisSharpAccelerations100Km { get; set; }
		public double AnalysisSharpLeftTurns100Km { get; set; }
		public double AnalysisSharpRightTurns100Km { get; set; }

		/// <summary>
		/// The six flags are streamed right after the five analysis doubles, in the order declared
		/// here.
		/// </summary>
		public bool MarkAnalysisIsOn { get; set; }
		public bool MinMileageAnalysisIsOn { get; set; }
		public bool SharpBrakingsAnalysisIsOn { get; set; }
		public bool SharpAccelerationsAnalysisIsOn { get; set; }
		public bool SharpLeftTurnsAnalysisIsOn { get; set; }
		public bool SharpRightTurnsAnalysisIsOn { get; set; }

		public DateTime TimestampUtc { get; set; }
		public string Scopes { get; set; }
	}
}
