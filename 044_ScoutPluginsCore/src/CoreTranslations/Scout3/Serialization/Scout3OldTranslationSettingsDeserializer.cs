/*
 * Parses a legacy settings string of semicolon-separated key=value pairs into a channel
 * configuration and a protocol configuration. The recognized keys are uri, p, b and e, matched
 * without regard to letter case. Other keys pass the format checks and are then ignored. Any
 * format error throws inside the loop, is logged through LogManager.ExceptionLog, and becomes a
 * false result.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using System;
    using System.Runtime.Serialization;

    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;

    [Obsolete]
    public static class Scout3OldTranslationSettingsDeserializer
    {
        public static bool Deserialize(
            string oldConfiguration, out Scout3TranslationChannelConfiguration channelConfiguration, out Scout3TranslationProtocolConfiguration protocolConfiguration)
        {
            // Both outputs are assigned before any check, so callers always receive non-null
            // objects. After a false result, those objects may hold defaults or values set by
            // pairs parsed before the failing one.
            channelConfiguration = new Scout3TranslationChannelConfiguration();
            protocolConfiguration = new Scout3TranslationProtocolConfiguration();

            // Null, empty or whitespace-only input returns false without logging.
            if (String.IsNullOrWhiteSpace(oldConfiguration))
            {
                return false;
            }

            try
            {
                foreach (var pair in oldConfiguration.Split(';'))
                {
                    // An empty segment, such as one produced by a trailing ';' or by ';;', counts
                    // as a format error.
                    if (String.IsNullOrEmpty(pair))
                    {
                        throw new SerializationException();
                    }

                    // Splits at the first '=' only, so a value may itself contain '='. Pairs such
                    // as "p=" or "=5" fail the check below.
                    var kv = pair.Split(new[] { '=' }, 2);
                    if (kv.Length < 2)
                    {
                        throw new SerializationException();
                    }

                    var key = kv[0];
                    var value = kv[1];

                    if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(value))
                    {
                        throw new SerializationException();
                    }

                    key = key.ToLower();

                    if (key == "uri")
                    {
                        // For "uri=host:8080" this gives Host "host" and Port 8080. A value with
                        // no ':' is skipped and leaves Host null. "host:80:1" fails because "80:1"
                        // is not an integer.
                        var uri = value.Split(new[] { ':' }, 2);
                        if (uri.Length < 2)
                        {
                            continue;
                        }

                        var host = uri[0];
                        var portStr = uri[1];

                        if (String.IsNullOrEmpty(host) || String.IsNullOrEmpty(portStr))
                        {
                            throw new SerializationException();
                        }

                        channelConfiguration.Host = host;

                        var port = 0;
                        if (Int32.TryParse(portStr, out port))
                        {
                            channelConfiguration.Port = port;
                        }
                        else
                        {
                            throw new SerializationException();
                        }
                    }

                    if (key == "p")
                    {
                        var ms = 0;
                        if (Int32.TryParse(value, out ms))
                        {
                            // The value is in milliseconds, and negatives are clamped to zero.
                            // "p=-5" gives TimeSpan.Zero, and "p=1500" gives 1.5 seconds.
                            protocolConfiguration.TranslationPeriod = TimeSpan.FromMilliseconds(Math.Max(0, ms));
                        }
                        else
                        {
                            throw new SerializationException();
                        }
                    }

                    if (key == "b")
                    {
                        var bufferSize = 0;
                        if (Int32.TryParse(value, out bufferSize))
                        {
                            // Negative buffer sizes are also clamped to 0.
                            protocolConfiguration.TranslationMaxBufferSize = Math.Max(0, bufferSize);
                        }
                        else
                        {
                            throw new SerializationException();
                        }
                    }

                    if (key == "e")
                    {
                        bool external;
                        // Boolean.TryParse accepts "true" or "false" in any letter case. Values
                        // such as "1" or "yes" are format errors.
                        if (Boolean.TryParse(value, out external))
                        {
                            protocolConfiguration.IsExternalServers = external;
                        }
                        else
                        {
                            throw new SerializationException();
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.Error(ex);
                return false;
            }
        }
    }
}
