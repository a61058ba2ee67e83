/*
 * Tells whether a message carries information or an error.
 */
namespace Core.Models
{
	public enum MessageType
	{
		Info,
		Error,
	}
}
