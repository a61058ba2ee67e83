/*
 * Contract exposing one read-only flag, IsReady, that tells callers whether the implementer is
 * ready.
 */
namespace Core.Helpers
{
	public interface IReadyNotifier
	{
		bool IsReady { get; }
	}
}
