/*
 * Adds a pin title, subtitle, image and a selection action to an ILocation point for map display.
 */
using System;
using Core.Services;

namespace Core.Models
{
	public interface IMapLocationInfo : ILocation
	{
		string PinTitle { get; }
		string PinSubTitle { get; }
		Action OnSelected { get; }
    string PinImage { get; }
	}
}
