/*
 * Action outcome codes with explicit values 0, 1 and 2.
 */
namespace Scout.Plugins.Core.UserActions
{
	public enum UserActionResult
	{
		Succeed = 0,
		Partial = 1,
		Failure = 2
	}
}
