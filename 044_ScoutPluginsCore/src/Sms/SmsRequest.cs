/*
 * Carries an SMS's recipient numbers, message text and chosen provider.
 */
namespace Scout.Plugins.Core.Sms
{
    public class SmsRequest
    {
        public string[] PhoneNumbers { get; set; }

        public string Message { get; set; }

        public SmsProvider SmsProvider { get; set; }
    }
}
