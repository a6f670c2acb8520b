/*
 * Result of a unit online-data query: a success flag, the per-unit records, and an error text that
 * stays null unless the constructor is given one.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System.Collections.Generic;

    public class UnitOnlineDataResponse
    {
        public bool IsSuccess { get; private set; }

        public string ErrorText { get; private set; }

        public IReadOnlyList<UnitOnlineDataDto> Data { get; private set; }

        public UnitOnlineDataResponse(bool isSuccess, IReadOnlyList<UnitOnlineDataDto> data, string errorText = null)
        {
            IsSuccess = isSuccess;
            Data = data;
            ErrorText = errorText;
        }
    }
}
