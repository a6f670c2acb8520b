/*
 * Immutable result of a unit license binding action, echoing the binding Guid, license name and
 * unit id, with optional error text and a nullable error code.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class UnitLicenseBindingActionResponse
    {
        public Guid BindingId { get; private set; }
        public string LicenseName { get; private set; }
        public int UnitId { get; private set; }
        public string ErrorText { get; private set; }
        public BindingActionErrorCode? ErrorCode { get; private set; }

        /// <summary>
        /// Parameter order puts unitId before licenseName, the reverse of the request constructor.
        /// </summary>
        public UnitLicenseBindingActionResponse(Guid bindingId, int unitId, string licenseName, string errorText, BindingActionErrorCode? errorCode)
        {
            BindingId = bindingId;
            LicenseName = licenseName;
            UnitId = unitId;
            ErrorText = errorText;
            ErrorCode = errorCode;
        }
    }
}
