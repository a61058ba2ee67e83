/*
 * Message model that Json.NET writes and reads with Type as the enum's name instead of its number.
 */
using Newtonsoft.Json;

namespace Core.Models
{
	public class Message
	{
		public string Text { get; set; }
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public MessageType Type { get; set; }
	}
}
