/*
 * Result of a full online data call: a success flag, optional error text and a list of
 * FullOnlineDataDto, one per unit. Data may be null, so check IsSuccess and Data before reading
 * it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.FullOnlineData
{
    public class FullOnlineDataResponse
    {
        [UsedImplicitly]
        public bool IsSuccess { get; private set; }
        [UsedImplicitly]
        public string ErrorText { get; private set; }
        
        [CanBeNull]
        public IReadOnlyList<FullOnlineDataDto> Data { get; private set; }

        public FullOnlineDataResponse(bool isSuccess, IReadOnlyList<FullOnlineDataDto> data, [CanBeNull]string errorText = null)
        {
            IsSuccess = isSuccess;
            Data = data;
            ErrorText = errorText;
        }
    }
}
