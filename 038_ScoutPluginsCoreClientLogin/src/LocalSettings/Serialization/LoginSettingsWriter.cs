/*
 * Writes the six LoginLocalSettings fields in the order LoginSettingsReader reads them back. The
 * password goes into the stream as a plain string and is encrypted only afterwards, by
 * LocalSettingsManager.Protect.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Login.LocalSettings.Serialization
{
    internal class LoginSettingsWriter : ICustomWriter<LoginLocalSettings>
    {
        public void Write(SerializationStream stream, LoginLocalSettings data)
        {
            stream.Write(data.Login);
            stream.Write(data.Password);
            stream.Write(data.DontAskPassword);
            stream.WriteArray(data.RecentConnections, stream.Write);
            stream.Write(data.TimeZoneOlsonId);
            stream.Write(data.Culture);
        }
    }
}
