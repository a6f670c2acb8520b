/*
 * Contract that maps a virtual user account id to a template account id.
 */
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Scopes
{
    public interface ITemplatedAccountRepository
    {
        ObjectIdResponse GetTemplateAccountIdForVirtual(ObjectIdRequest virtualUserAccountId);
    }
}
