/*
 * Action kinds with explicit values: Login is 0, Logout is 1.
 */
namespace Scout.Plugins.Core.UserActions
{
	public enum UserActionType
	{
		Login = 0,
		Logout = 1
	}
}
