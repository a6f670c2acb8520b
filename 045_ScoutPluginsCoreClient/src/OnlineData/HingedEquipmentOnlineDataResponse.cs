/*
 * Result of a hinged equipment online data request: a success flag, a map from terminal id to an
 * equipment string, and an error text that is null unless one is passed.
 */
using System.Collections.Generic;


namespace Scout.Plugins.Core.Client.OnlineData
{
    public sealed class HingedEquipmentOnlineDataResponse
    {
        public readonly bool IsSuccess;
        public readonly string ErrorText;
        public readonly IReadOnlyDictionary<int, string> EquipmentByTerminalId;

        /// <summary>
        /// No combination of arguments is checked, so a failed response may still carry a map.
        /// </summary>
        public HingedEquipmentOnlineDataResponse(bool isSuccess, IReadOnlyDictionary<int, string> equipmentByTerminalId, string errorText = null)
        {
            this.IsSuccess = isSuccess;
            this.ErrorText = errorText;
            this.EquipmentByTerminalId = equipmentByTerminalId;            
        }
    }
}
