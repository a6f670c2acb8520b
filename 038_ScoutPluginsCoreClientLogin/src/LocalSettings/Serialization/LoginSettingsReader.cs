/*
 * Rebuilds a LoginLocalSettings from a deserialization stream by reading its six fields in the
 * fixed order Login, Password, DontAskPassword, RecentConnections, TimeZoneOlsonId, Culture, which
 * must match LoginSettingsWriter exactly.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Login.LocalSettings.Serialization
{
    internal class LoginSettingsReader : ICustomReader<LoginLocalSettings>
    {
        public LoginLocalSettings Read(DeserializationStream stream)
        {
            var loginLocalSettings = new LoginLocalSettings();

            loginLocalSettings.Login = stream.ReadString();
            loginLocalSettings.Password = stream.ReadString();
            loginLocalSettings.DontAskPassword = stream.ReadBoolean();
            // Each array element is read with ReadString, matching the writer's Write call for
            // each element.
            loginLocalSettings.RecentConnections = stream.ReadArray(stream.ReadString);
            loginLocalSettings.TimeZoneOlsonId = stream.ReadString();
            loginLocalSettings.Culture = stream.ReadString();

            return loginLocalSettings;
        }
    }
}
