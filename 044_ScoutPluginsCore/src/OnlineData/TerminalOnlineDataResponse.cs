/*
 * Result of a terminal online-data query: a success flag, the per-terminal records, and an error
 * text that stays null unless the constructor is given one.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System.Collections.Generic;

    public class TerminalOnlineDataResponse
    {
        public bool IsSuccess { get; private set; }

        public string ErrorText { get; private set; }

        public IReadOnlyList<TerminalOnlineDataDto> Data { get; private set; }

        public TerminalOnlineDataResponse(bool isSuccess, IReadOnlyList<TerminalOnlineDataDto> data, string errorText = null)
        {
            IsSuccess = isSuccess;
            Data = data;
            ErrorText = errorText;
        }
    }
}
