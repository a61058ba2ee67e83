/*
 * Read-only latitude and longitude pair for a point.
 */
namespace Core.Services
{
	public interface ILocation
	{
		double Latitude { get; }
		double Longitude { get; }
	}
}
