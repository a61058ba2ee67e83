using System;

namespace Core.Services
{
	/// <summary>
	/// Location contract: initialize, read a Location, receive updates through an event, check
	/// whether the service is available, and measure the distance between two Locations.
	/// </summary>
	public interface ILocationService
    {
        void Init();
        Location GetLocation();
        event EventHandler<Location> OnLocationUpdated;
        bool IsServiceAvailable { get; }
        double getDistanceBetween(Location loc1, Location loc2);
    }
}
