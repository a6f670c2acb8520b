/*
 * Immutable request describing one binding action for a named license on a unit identified by an
 * integer id, tagged with a binding Guid; all values are set once in the constructor.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class UnitLicenseBindingActionRequest
    {
        public Guid BindingId { get; private set; }
        public string LicenseName { get; private set; }
        public int UnitId { get; private set; }
        public BindingActionType ActionType { get; private set; }

        public UnitLicenseBindingActionRequest(Guid bindingId, string licenseName, int unitId, BindingActionType actionType)
        {
            BindingId = bindingId;
            UnitId = unitId;
            LicenseName = licenseName;
            ActionType = actionType;
        }
    }
}
