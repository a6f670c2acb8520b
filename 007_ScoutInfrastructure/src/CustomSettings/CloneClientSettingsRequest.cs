/*
 * Request to copy the client settings of one account to another, both identified by account id.
 */
namespace Scout.Infrastructure.CustomSettings
{
    public class CloneClientSettingsRequest
    {
        public int SourceAccountId { get; set; }
        public int DestinationAccountId { get; set; }

        public CloneClientSettingsRequest(int sourceAccountId, int destinationAccountId)
        {
            SourceAccountId = sourceAccountId;
            DestinationAccountId = destinationAccountId;
        }
    }
}
