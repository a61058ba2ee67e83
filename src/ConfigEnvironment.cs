namespace Core
{
	/// <summary>
	/// The backend an app talks to; BaseConfig.SetEnvironment applies it.
	/// </summary>
	public enum ConfigEnvironment
	{
		Development,
		Production,
	}
}
