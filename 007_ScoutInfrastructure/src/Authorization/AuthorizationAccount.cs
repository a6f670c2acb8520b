/*
 * Carries one account's identity, enabled flag, login, display name, description and account type
 * as an immutable record; every value is fixed by the constructor, and the private setters allow
 * no later change.
 */
namespace Scout.Infrastructure.Authorization
{
    public class AuthorizationAccount
    {
        public AuthorizationAccount(int id, bool isEnabled, string login, string name, string description, AccountType accountType)
        {
            Id = id;
            IsEnabled = isEnabled;
            Login = login;
            Name = name;
            Description = description;
            AccountType = accountType;
        }

        public int Id { get; private set; }
        public bool IsEnabled { get; private set; }
        public string Login { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public AccountType AccountType { get; private set; }
    }
}
