/*
 * Carries the id of an existing profile together with its new name, description, JSON data and
 * parent-admin flag. It sets no profile type or owner company.
 */
namespace Scout.Plugins.Core.AccessProfiles
{
	public class AccessProfileUpdateRequest
	{
		public int ProfileId { get; private set; }

		public string Name { get; private set; }

		public bool AvailableForParentAdmin { get; private set; }

		public string Description { get; private set; }

		public string JsonData { get; private set; }

		public AccessProfileUpdateRequest(int profileId, string name, bool availableForParentAdmin, string description, string jsonData)
		{
			this.ProfileId = profileId;
			this.Name = name;
			this.AvailableForParentAdmin = availableForParentAdmin;
			this.Description = description;
			this.JsonData = jsonData;
		}
	}
}
