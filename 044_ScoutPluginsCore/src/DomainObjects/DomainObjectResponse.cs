/*
 * Returns a requested domain object together with a status and an error text.
 */
namespace Scout.Plugins.Core.DomainObjects
{
    public class DomainObjectResponse
    {
        public DomainObject DomainObject { get; set; }

        public DomainObjectStatus Status { get; set; }

        public string ErrorText { get; set; }
    }
}
