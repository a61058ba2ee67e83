/*
 * Contract for requesting and checking ePermission values, each call reporting its outcome as a
 * bool.
 */
namespace Core.Helpers
{
	public interface IPermissionService
	{
		bool RequestPermissions (params ePermission[] permissions);
		bool HasPermission (ePermission permissions);
	}
}
