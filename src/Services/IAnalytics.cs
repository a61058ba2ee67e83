namespace Core.Services
{
	public interface IAnalytics
	{
		/// <summary>
		/// Records that a screen was shown.
		/// </summary>
		void SendView(string screenName);
	}
}
