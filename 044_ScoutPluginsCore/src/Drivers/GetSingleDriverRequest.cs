/*
 * Request carrying the token data used to look up a single driver.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class GetSingleDriverRequest
    {
        public GetSingleDriverRequest(string tokenData)
        {
            this.TokenData = tokenData;
        }

        public string TokenData { get; private set; }
    }
}
