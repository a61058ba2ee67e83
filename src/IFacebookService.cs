/*
 * Contract for sharing a ShareItem asynchronously, with a Task that yields a ShareResult.
 */
using System.Threading.Tasks;

namespace Core
{
	public interface IFacebookService
	{

		Task<ShareResult> Share(ShareItem shareItem);

	}
}
