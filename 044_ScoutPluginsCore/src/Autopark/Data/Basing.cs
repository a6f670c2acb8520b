/*
 * Holds a basing record stored as ICustomData: the ID and name of a basing scope and of an owner
 * scope, an optional department ID, and a contact string. GetDepartment turns the raw DepartmentId
 * into an AutoparkDepartment, and Clone copies all seven properties.
 */
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Autopark.Data
{
	public class Basing : ICustomData
	{
		public int BasingId { get; set; }

		public int? OwnerScopeId { get; set; }

		public int? BasingScopeId { get; set; }

		public int? DepartmentId { get; set; }

		public string Contact { get; set; }

		public Basing()
		{
		}

		/// <summary>
		/// This constructor leaves Contact and DepartmentId unset, which is why Clone assigns them
		/// afterwards.
		/// </summary>
		public Basing(int id, int? basingScopeId, string basingScopeName, int? ownerScopeId, string ownerScopeName)
		{
			BasingId = id;
			BasingScopeId = basingScopeId;
			BasingScopeName = basingScopeName;
			OwnerScopeId = ownerScopeId;
			OwnerScopeName = ownerScopeName;
		}

		public string BasingScopeName { get; set; }

		public string OwnerScopeName { get; set; }

		public AutoparkDepartment? GetDepartment()
		{
			var departmentIdTmp = DepartmentId;

			// Returns null when DepartmentId is null, or when its value cast to byte is not a
			// defined AutoparkDepartment member.
			if (departmentIdTmp != null && AutoparkDepartment.IsDefined(typeof(AutoparkDepartment), (byte) departmentIdTmp.Value))
				return (AutoparkDepartment) (byte) departmentIdTmp.Value;

			return null;
		}

		ICustomData ICustomData.Clone()
		{
			return Clone();
		}

		public Basing Clone()
		{
			return new Basing(BasingId, BasingScopeId, BasingScopeName, OwnerScopeId, OwnerScopeName)
			{
				Contact = Contact,
				DepartmentId = DepartmentId
			};
		}
	}
}
