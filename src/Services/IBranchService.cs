/*
 * Contract with one operation, Logout.
 */
namespace Core.Services
{
	public interface IBranchService
	{
		void Logout ();
	}
}
