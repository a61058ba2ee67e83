/*
 * Contract for decoding HTML-encoded text into plain text.
 */
namespace Core.Services
{
	public interface IHttpService
	{
		string HtmlDecode (string html);
	}
}
