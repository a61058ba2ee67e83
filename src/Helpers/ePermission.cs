namespace Core.Helpers
{
	/// <summary>
	/// Platform permissions an app asks for.
	/// </summary>
	public enum ePermission
	{
		Location,
		Camera,
		Microphone,
	}
}
