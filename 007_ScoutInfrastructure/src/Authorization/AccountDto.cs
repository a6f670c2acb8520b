/*
 * Account record with a typed view over its integer user type, and a copy method that leaves out
 * the password unless asked to copy it.
 */
using System;

namespace Scout.Infrastructure.Authorization
{
    public class AccountDto
    {
        public int AccountId { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Description { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsEnabled { get; set; }
        public string Name { get; set; }
        public int UserType { get; set; }
        public int CompanyId { get; set; }

        /// <summary>
        /// Reads and writes UserType through a byte, so only the low eight bits survive: a UserType
        /// of 258 reads back as (AccountType)2.
        /// </summary>
        public AccountType AccountType
        {
            get { return (AccountType)(byte)UserType; }
            set { UserType = (byte)value; }
        }

        /// <summary>
        /// Copies every field. Password is carried over only when clonePassword is true and is null
        /// otherwise.
        /// </summary>
        public AccountDto Clone(bool clonePassword = false)
        {
            return new AccountDto
            {
                AccountId = AccountId,
                CompanyId = CompanyId,
                CreationDate = CreationDate,
                Description = Description,
                IsEnabled = IsEnabled,
                Login = Login,
                Name = Name,
                Password = clonePassword ? Password : null,
                UserType = UserType
            };
        }
    }
}
