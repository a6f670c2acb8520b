/*
 * Carries one geozone over data-contract serialization, and GeozoneArea reads it as a shape.
 * Member order is fixed by the Order values, which leave gaps between them. Clone gives the copy
 * its own Locations array, while every other member is copied as is.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.GeoZones
{
	[DataContract(Namespace = "Scout.GeoZones")]
	public class GeozoneDto
	{
		[DataMember(Order = 10)]
		public int Id { get; set; }

		[DataMember(Order = 20)]
		public int GroupId { get; set; }

		[DataMember(Order = 30)]
		public GeozoneType Type { get; set; }

		[DataMember(Order = 40)]
	    public string Name { get; set; }

		[DataMember(Order = 45)]
	    public string Description { get; set; }

        [DataMember(Order = 47)]
        public string Address { get; set; }

		[DataMember(Order = 50)]
		public Location[] Locations { get; set; }

		[DataMember(Order = 60)]
		public double? Thickness { get; set; }

        [DataMember(Order = 70)]
        public Area? OuterArea { get; set; }

        [DataMember(Order = 80)]
        public bool IsVisible { get; set; }

        [DataMember(Order = 85)]
        public bool UseInGeocoding { get; set; }

        [DataMember(Order = 90)]
        public Infrastructure.ScoutColor Color { get; set; }

        public GeozoneDto Clone()
        {
            // A null Locations becomes an empty array in the copy, so the clone never has null
            // locations.
            var locations = Locations ?? new Location[0];
            var locationsCopy = new Location[locations.Length];
            // The copy is a new array, so resizing or replacing entries in it does not affect the
            // source array.
            System.Array.Copy(locations, locationsCopy, locations.Length);
            return new GeozoneDto
            {
                Id = Id,
                GroupId = GroupId,
                Type = Type,
                Thickness = Thickness,
                Name = Name,
                Description = Description,
                Locations = locationsCopy,
                OuterArea = OuterArea,
                IsVisible = IsVisible,
                UseInGeocoding = UseInGeocoding,
                Color = Color,
                Address = Address
            };
        }
	}



	[DataContract(Namespace = "Scout.GeoZones")]
	public class GeozoneCollection
	{	
		/// <summary>
		/// IsRequired makes deserialization fail when the Geozones element is absent.
		/// </summary>
		[DataMember(IsRequired = true, Order = 10)]
		public GeozoneDto[] Geozones { get; set; }
	}
}
