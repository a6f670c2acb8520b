/*
 * Result of a scope-units query: either a success carrying data, or a failure carrying a message.
 */
namespace Scout.Plugins.Core.Units
{
    public class ScopeUnitIdsResponse
    {
        public ScopeUnitIdsResponse(ScopeUnitIds[] scopeUnits)
        {
            IsSuccessfully = true;
            ScopeUnits = scopeUnits;
        }

        public ScopeUnitIdsResponse(string errorMessage)
        {
            IsSuccessfully = false;
            ErrorMessage = errorMessage;
            // Failure still yields a non-null, empty ScopeUnits array.
            ScopeUnits = new ScopeUnitIds[0];
        }

        public bool IsSuccessfully { get; }

        public string ErrorMessage { get; }

        public ScopeUnitIds[] ScopeUnits { get; }
    }
}
