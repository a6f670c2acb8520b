namespace Scout.Infrastructure.Authorization
{
    /// <summary>
    /// Plain value holder; both fields are fixed at construction and may be null.
    /// </summary>
    public class AccountAdditionalInfoDto
    {
        public string BlockingDescription { get; private set; }

        public string PhoneNumber { get; private set; }

        /// <summary>
        /// Messenger name of the account; the account dialogs pass it beside the phone number.
        /// </summary>
        public string TelegramUsername { get; private set; }

        public AccountAdditionalInfoDto(string blockingDescription, string phoneNumber)
        {
            BlockingDescription = blockingDescription;
            PhoneNumber = phoneNumber;
        }

        public AccountAdditionalInfoDto(string blockingDescription, string phoneNumber, string telegramUsername)
            : this(blockingDescription, phoneNumber)
        {
            TelegramUsername = telegramUsername;
        }
    }
}
