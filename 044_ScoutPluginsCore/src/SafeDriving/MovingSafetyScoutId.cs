using System;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.SafeDriving
{
	/// <summary>
	/// Сервис.
	/// Методы для работы с идентификаторами пакетов плагина.
	/// </summary>
	public static class MovingSafetyScoutId
	{
		/// <summary>
		/// Версия пакета.
		/// (Для совред используется версия Scout.Infrastructure.dll.)
		/// </summary>
		public static readonly ScoutVersion Version = VersionHelper.CurrentAssemblyVersion;

		/// <summary>
		/// Идентификатор плагина.
		/// </summary>
		public static readonly ScoutId ExtensionId = new ScoutId(new Guid("6C4B6D6A-5472-4D70-B33D-F4D33D2A1A61"), Version);

		/// <summary>
		/// Идентификатор пакета CoreSvsPackage.
		/// </summary>
		public static readonly ScoutId AppServerPackageId = new ScoutId(new Guid("AF986192-D10A-465B-8F5B-BBCB819EDE50"), Version);

		/// <summary>
		/// Идентификатор пакета для Сервер-консоли.
		/// </summary>
		public static readonly ScoutId ConsolePackageId = new ScoutId(new Guid("91111F02-54DE-498F-81EA-A632636D659C"), Version);

		/// <summary>
		/// Идентификатор пакета для Студии.
		/// </summary>
		public static readonly ScoutId StudioPackageId = new ScoutId(new Guid("D1AE0083-7FBB-4BF9-9D6E-AF6E87DA0FFD"), Version);

		/// <summary>
		/// Идентификатор пакета для Silverlight-версии Студии.
		/// </summary>
		public static readonly ScoutId SilverstudioPackageId = new ScoutId(new Guid("A63BB08F-2150-40AA-9533-8016C0D409F7"), Version);

		/// <summary>
		/// Идентификатор пакета для Агентской версии.
		/// </summary>
		public static readonly ScoutId AgentPackageId = new ScoutId(new Guid("D39B8941-2F31-4E61-828E-BB99CA84565F"), Version);
	}
}
