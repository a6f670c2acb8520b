/*
 * Reply to the sensor customs call, shaped like FullOnlineDataResponse: a success flag, optional
 * error text and a list of UnitOnlineDataSensorCustomsDto. Data may be null, so check it before
 * use.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.OnlineData
{
    public class UnitOnlineDataSensorCustomsResponse
    {
        [UsedImplicitly]
        public bool IsSuccess { get; private set; }
        [UsedImplicitly]
        public string ErrorText { get; private set; }
        
        [CanBeNull]
        public IReadOnlyList<UnitOnlineDataSensorCustomsDto> Data { get; private set; }

        public UnitOnlineDataSensorCustomsResponse(bool isSuccess, IReadOnlyList<UnitOnlineDataSensorCustomsDto> data, [CanBeNull]string errorText = null)
        {
            IsSuccess = isSuccess;
            Data = data;
            ErrorText = errorText;
        }
    }
}
