/*
 * Contract for getting, saving and deleting typed values by key within a serviceId scope.
 */
namespace Core
{
	public interface IAccountStore
	{
		T Get<T>(string key, string serviceId);

		void Save<T>(string key, T account, string serviceId);

		void Delete(string key, string serviceId);
	}
}
