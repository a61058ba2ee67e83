/*
 * Key-based property store for whole objects and typed values with a default, plus bool, int,
 * string and double reads and deletion by key.
 */
namespace Core.Services
{
	public interface IAppPropertyStore
	{
        void SaveObject<T>(string key, T Value) where T : class;
		T GetObject<T>(string key) where T : class;
		void Delete(string key);
		T GetValueOrDefault<T>(string key, T defaultValue = default(T));
		void Save<T> (string key, T Value);
		bool GetBool (string key);
		int GetInt(string key);
		string GetString(string key);
		double GetDouble(string key);
    }
}
