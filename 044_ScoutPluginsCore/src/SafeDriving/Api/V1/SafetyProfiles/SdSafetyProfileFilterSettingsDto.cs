/*
 * Holds a safety profile's filter setting, a minimum defiance duration as a TimeSpan, with a
 * shared Default built from SdSafetyProfileFilterSettingsDefault.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using System;

    using Defaults;

    public class SdSafetyProfileFilterSettingsDto
    {
        public TimeSpan MinDefianceDuration { get; private set; }

        public SdSafetyProfileFilterSettingsDto(TimeSpan minDefianceDuration)
        {
            this.MinDefianceDuration = minDefianceDuration;
        }

        /// <summary>
        /// Created once for the type and handed to every caller that uses Default.
        /// </summary>
        public static readonly SdSafetyProfileFilterSettingsDto Default =
            new SdSafetyProfileFilterSettingsDto(
                SdSafetyProfileFilterSettingsDefault.MinDefianceDuration);
    }
}
