/*
 * Read-only record of a stored access profile: the fields of a create request plus its id and its
 * creation and last-update audit data. The constructor sets every value once and stores it without
 * checks.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.AccessProfiles
{
    public class AccessProfileDto
    {
        /// <summary>
        /// Parameter order differs from property order: profileType comes after description, and
        /// jsonData after profileType. Name, description and jsonData are all strings, so passing
        /// them in the wrong order still compiles. The update fields are nullable, while
        /// createAccountId and createTime are required.
        /// </summary>
        public AccessProfileDto(int profileId, string name, bool availableForParentAdmin, string description,
            AccessProfileTypeDto profileType, string jsonData, int createAccountId, DateTime createTime,
            int? updateAccountId, DateTime? updateTime, int? ownerCompanyId)
        {
            ProfileId = profileId;
            Name = name;
            AvailableForParentAdmin = availableForParentAdmin;
            Description = description;
            JsonData = jsonData;
            CreateAccountId = createAccountId;
            CreateTime = createTime;
            UpdateAccountId = updateAccountId;
            UpdateTime = updateTime;
            ProfileType = profileType;
            OwnerCompanyId = ownerCompanyId;
        }

        public int ProfileId { get; private set; }

        public string Name { get; private set; }

        public bool AvailableForParentAdmin { get; private set; }

        public AccessProfileTypeDto ProfileType { get; private set; }

        public string Description { get; private set; }

        public string JsonData { get; private set; }

        public int CreateAccountId { get; private set; }

        public DateTime CreateTime { get; private set; }

        public int? UpdateAccountId { get; private set; }

        public DateTime? UpdateTime { get; private set; }

        public int? OwnerCompanyId { get; private set; }
    }
}
