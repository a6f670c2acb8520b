/*
 * Hands out one cached time zone provider per UI culture name. Each provider is built while the
 * current thread's UI culture is switched to the requested culture, so culture-dependent text read
 * during construction matches it. The previous culture is then restored.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

namespace Scout.Infrastructure.TimeZone
{
    public static class ScoutTimeZoneController
    {
        public static IScoutTimeZoneProvider GetProvider(CultureInfo uiCulture)
        {
            if (uiCulture == null)
            {
                return null;
            }
            ScoutTimeZoneProvider result;
            // The cache is keyed by culture name, for example "ru-RU", so two CultureInfo objects
            // with the same name share one provider.
            if (Cache.TryGetValue(uiCulture.Name, out result))
            {
                return result;
            }
            
            var existingCurrentUiculture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            
            try
            {
                result = new ScoutTimeZoneProvider();
                Cache[uiCulture.Name] = result;
            }
            catch (Exception)
            {
                // On failure nothing is cached, the previous culture is restored and null is
                // returned, so a later call tries the construction again.
                Thread.CurrentThread.CurrentUICulture = existingCurrentUiculture;
                return null;
            }
            
            Thread.CurrentThread.CurrentUICulture = existingCurrentUiculture;
            return result;
        }

        private static readonly ConcurrentDictionary<string, ScoutTimeZoneProvider> Cache = new ConcurrentDictionary<string, ScoutTimeZoneProvider>();
    }
}
