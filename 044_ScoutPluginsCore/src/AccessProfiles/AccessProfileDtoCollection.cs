/*
 * Wraps a success flag and a read-only list of profiles so both travel together in one response.
 */
namespace Scout.Plugins.Core.AccessProfiles
{
	public class AccessProfileDtoCollection
	{
		public readonly bool IsSuccess;

		public readonly System.Collections.Generic.IReadOnlyList<AccessProfileDto> Profiles;

		public AccessProfileDtoCollection(bool isSuccess, System.Collections.Generic.IReadOnlyList<AccessProfileDto> profiles)
		{
			this.IsSuccess = isSuccess;
			this.Profiles = profiles;
		}
	}
}
