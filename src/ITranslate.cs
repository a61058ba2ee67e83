/*
 * Contract that looks up a localized string by its key.
 */
namespace Core
{
	public interface ITranslate
	{
		string GetLocalizedString(string key);
	}
}
