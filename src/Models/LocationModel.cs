/*
 * Models a postal-code lookup result: a found flag plus coordinates, city and region, which can be
 * turned into a Services.Location.
 */
namespace Core.Models
{
	public class PostalCodeLocation
	{
		public double Lat { get; set; }
		public double Lng { get; set; }
		public string City { get; set; }
		public string Region { get; set; }
	}

	public class LocationModel
	{
		public bool Found { get; set; }
		public PostalCodeLocation Location { get; set; }
		
		public Services.Location GetLocation()
		{
			if (Location == null)
				return null;

			return new Services.Location (Location.Lat, Location.Lng);
		}
		public bool IsValid { get
            {
				// A latitude of exactly 0 counts as not valid, so a point on the equator fails
				// this check even when Found is true.
				return this.Found && this.Location != null && this.Location.Lat != 0;
			}
		}
	}
}
