/*
 * Holds one fixed latitude and longitude pair, set at construction, as an ILocation.
 */
namespace Core.Services
{
	public class Location : ILocation
	{
		public Location(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }
	}
}
