/*
 * Immutable input for creating an access profile. The constructor sets every property once: name,
 * description, profile type, parent-admin availability, JSON data held as a plain string and an
 * optional owner company id.
 */
namespace Scout.Plugins.Core.AccessProfiles
{
    public class AccessProfileCreateRequest
    {
        /// <summary>
        /// Values are stored as given with no checks, so null strings pass through unchanged.
        /// </summary>
        public AccessProfileCreateRequest(string name, AccessProfileTypeDto profileType, bool availableForParentAdmin,
            string description, string jsonData, int? ownerCompanyId)
        {
            Name = name;
            AvailableForParentAdmin = availableForParentAdmin;
            Description = description;
            JsonData = jsonData;
            ProfileType = profileType;
            OwnerCompanyId = ownerCompanyId;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public AccessProfileTypeDto ProfileType { get; private set; }

        public bool AvailableForParentAdmin { get; private set; }

        public string JsonData { get; private set; }

        public int? OwnerCompanyId { get; private set; }
    }
}
