/*
 * Wrapper around a UserActionDto array that UserActionWriter serializes.
 */
namespace Scout.Plugins.Core.UserActions
{
	public class UserActionDtoCollection
	{
		public UserActionDtoCollection()
		{
			// Starts out as an empty array rather than null, though the public setter can still
			// assign null.
			UserActions = new UserActionDto[0];
		}
		public UserActionDto[] UserActions { get; set; }
	}
}
