using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	/// <summary>
	/// Статистика по безопасному вождению: настройки.
	/// </summary>
	public class RmsStatisticsSettings : IStatisticsSettings, IEquatable<IStatisticsSettings>, IEquatable<RmsStatisticsSettings>
	{
		/// <summary>
		/// Идентификатор профиля отчета.
		/// </summary>
		public int? ReportProfileId { get; set; }

		/// <summary>
		/// Identifier for safe driving profile.
		/// </summary>
		public int DrivingSafetyProfileId { get; set; }
		
		/// <summary>
		///  Идентификатор объекта наблюдения.
		/// </summary>
		public int UnitId { get; private set; }

		/// <summary>
		/// Учитывать ли исключаемые периоды.
		/// </summary>
		public bool UseExclusionPeriods { get; private set; }

		/// <summary>
		/// Identifiers for speed profiles.
		/// </summary>
		public IReadOnlyList<int> SpeedProfilesIds { get; set; }

		/// <summary>
		/// Создать объект класса <see cref="RmsStatisticsSettings"/>.
		/// </summary>
		/// <param name="reportProfileId">ID отчетного профиля для создания статистики.</param>
		/// <param name="unitId">ID объекта наблюдения, для которого будет производиться создание статистики.</param>
		/// <param name="drivingSafetyProfileId">Идентификатор профиля БДД.</param>
		/// <param name="speedProfileIds">Идентификаторы профилей скорости.</param>
		[System.Obsolete]
		public RmsStatisticsSettings(int? reportProfileId, int drivingSafetyProfileId, IReadOnlyList<int> speedProfileIds, int unitId)
			: this(reportProfileId, drivingSafetyProfileId, speedProfileIds, unitId, false)
		{

		}

		/// <summary>
		/// Создать объект класса <see cref="RmsStatisticsSettings"/>.
		/// </summary>
		/// <param name="reportProfileId">ID отчетного профиля для создания статистики.</param>
		/// <param name="unitId">ID объекта наблюдения, для которого будет производиться создание статистики.</param>
		/// <param name="drivingSafetyProfileId">Идентификатор профиля БДД.</param>
		/// <param name="speedProfileIds">Идентификаторы профилей скорости.</param>
		/// <param name="useExclusionPeriods">Учитывать исключения</param>
		public RmsStatisticsSettings(int? reportProfileId, int drivingSafetyProfileId, IReadOnlyList<int> speedProfileIds, int unitId, bool useExclusionPeriods)
		{
			ReportProfileId = reportProfileId;
			DrivingSafetyProfileId = drivingSafetyProfileId;
			SpeedProfilesIds = speedProfileIds;
			UnitId = unitId;
			UseExclusionPeriods = useExclusionPeriods;
		}

		public bool Equals(RmsStatisticsSettings other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Speed profile ids are compared as sets: order and duplicates are ignored.
			return ReportProfileId.Equals(other.ReportProfileId)
				&& DrivingSafetyProfileId.Equals(other.DrivingSafetyProfileId)
				&& ListsAreEqual(SpeedProfilesIds, other.SpeedProfilesIds)
				&& UnitId.Equals(other.UnitId)
				&& UseExclusionPeriods.Equals(other.UseExclusionPeriods);
		}

		private bool ListsAreEqual(IReadOnlyList<int> list1, IReadOnlyList<int> list2)
		{
			// Two null lists are equal; null against an empty list is not.
			if (list1 == null && list2 == null)
				return true;

			if (list1 == null || list2 == null)
				return false;

			var set1 = new HashSet<int>(list1);
			return set1.SetEquals(list2);
		}

		/// <summary>
		/// Settings of another type are never equal.
		/// </summary>
		public bool Equals(IStatisticsSettings other)
		{
			return Equals(other as RmsStatisticsSettings);
		}
	}
}
