/*
 * Carries a geozone group and the list of groups over data-contract serialization. Clone copies
 * each member one by one, and the list marks both of its members as required.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.GeoZones
{
	[DataContract(Namespace = "Scout.GeoZones")]
	public class GeozoneGroupDto
    {
		[DataMember(Order = 10)]
		public int Id { get; set; }

		[DataMember(Order = 20)]
		public int CompanyId { get; set; }

		[DataMember(Order = 30)]
		public string Name { get; set; }

		[DataMember(Order = 40, IsRequired = false)]
		public string Description { get; set; }
        
		/// <summary>
		/// The explicit Name fixes the serialized element name independently of the property name.
		/// </summary>
		[DataMember(Order = 50, Name = "Color")]
        public ScoutColor Color { get; set; }

		[DataMember(Order = 60)]
		public int GeozoneCount { get; set; }

        /// <summary>
        /// Представляет уровень доступа в виде битовой маски.
        /// </summary>
        [DataMember(Order = 70)]
        public PositionRole Role { get; set; }

        /// <summary>
        /// Every member is copied as a single assignment, so the two objects share any reference
        /// held by a member.
        /// </summary>
        public GeozoneGroupDto Clone()
        {
            return new GeozoneGroupDto
            {
                Id = Id,
                CompanyId = CompanyId,
                Name = Name,
                Description = Description,
                Color = Color,
                GeozoneCount = GeozoneCount,
                Role = Role
            };
        }
    }

	[DataContract(Namespace = "Scout.GeoZones")]
	public class GeozoneGroupCollection
    {
		/// <summary>
		/// Both members are required, so a message missing either one fails to deserialize.
		/// </summary>
		[DataMember(IsRequired = true, Order = 10)]
		public bool CanAddGroups { get; set; }

		[DataMember(IsRequired = true, Order = 20)]
		public GeozoneGroupDto[] Groups { get; set; }
    }
}
