/*
 * Collects the tags that must be forwarded to the external notification service, plus prefilled
 * property values for some of them. Each Include call adds its tag to a set and returns the same
 * builder, so calls chain in any order. The hinged-equipment and short-overspeed calls also store
 * formatted values under keys made by CreatePropertyKey. Build hands out a fresh list of the tags
 * but the builder's own dictionary, so any Include call made after Build changes the dictionary
 * the caller already holds.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scout.Plugins.Core.Notifications.Core
{
    /// <summary>
    ///  Helper-класс для сборки списка обязательных тегов для внешнего нотификационного сервиса (ServiceNotification). 
    ///  Использовать _IncludeXXXYYY фукнции_ описанные здесь, для составления минимального списка тегов, которые гарантированно будут пересылаться к внешнему сервису.
    ///  Остальные теги пересылку не гарантируют. 
    ///  Usage: 
    ///     new ExternalNotificationTagBuilder()
    ///                                 .IncludeUnitTag()
    ///                                 .IncludeDriverTag()
    ///                                 .IncludeGeofenceTag()
    ///                                 .IncludeLocationTag()
    ///                                 .IncludeNavigationTag()
    ///                                 .IncludeAddressTag()
    ///                                 .Build(out var tags, out var prefilledValues);
    /// </summary>
    public class ExternalNotificationTagBuilder
    {
        /// <summary>
        /// Keyed by "tag|property" strings from CreatePropertyKey; including the same tag again
        /// overwrites the earlier value for that key instead of adding a second entry.
        /// </summary>
        private readonly Dictionary<string, string> _prefilledValues;
        /// <summary>
        /// A set, so including a tag twice leaves a single entry; the list produced from it in
        /// Build has no order that a caller can rely on.
        /// </summary>
        private readonly HashSet<string> _allRequiredTags;

        public ExternalNotificationTagBuilder()
        {
            _prefilledValues = new Dictionary<string, string>();
            _allRequiredTags = new HashSet<string>();
        }

        public ExternalNotificationTagBuilder IncludeUnitTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.UnitTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeDriverTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.DriverTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeGeofenceTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.GeofenceTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeAddressTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.AddressTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeNavigationTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.NavigationTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeLocationTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.LocationTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeEventMinDurationTag()
        {
            _allRequiredTags.Add(CoreNotificationTags.EventMinDurationTag);
            return this;
        }

        public ExternalNotificationTagBuilder IncludeHingedEquipmentTag(string equipmentName, double workSpeed)
        {
           // The tag is registered even when equipmentName is null; the value is stored as given.
           _allRequiredTags.Add(CoreNotificationTags.HingedEquipmentTag);

            // Prepare values for this tags
            var equipmentPropertyKey = CreatePropertyKey(CoreNotificationTags.HingedEquipmentTag, CoreNotificationTags.HingedEquipmentTagPropertyName);
            var workSpeedPropertyKey = CreatePropertyKey(CoreNotificationTags.HingedEquipmentTag, CoreNotificationTags.HingedEquipmentTagPropertyWorkSpeed);

            _prefilledValues[equipmentPropertyKey] = equipmentName;
            // The "0.0" format rounds to one decimal place using the current culture, so 12.345
            // becomes "12.3", or "12,3" under a comma-decimal culture.
            _prefilledValues[workSpeedPropertyKey] = $"{workSpeed:0.0}";

            return this;
        }

        public ExternalNotificationTagBuilder IncludeShortOverspeedTag(double maxSpeed)
        {
            _allRequiredTags.Add(CoreNotificationTags.ShortOverspeedTag);

            var maxSpeedPropertyKey = CreatePropertyKey(CoreNotificationTags.ShortOverspeedTag, CoreNotificationTags.ShortOverspeedTagPropertyMaxSpeed);
            // Same one-decimal, culture-dependent formatting as the work speed above, e.g. 90.06
            // becomes "90.1".
            _prefilledValues[maxSpeedPropertyKey] = $"{maxSpeed:0.0}";

            return this;
        }


        public void Build(out List<string> allRequiredTags, out Dictionary<string, string> prefilledTagValues)
        {
            // ToList copies the set, so later Include calls do not change this list.
            allRequiredTags = _allRequiredTags.ToList();
            prefilledTagValues = _prefilledValues;
        }

        /// <summary>
        /// Joins the two parts with a pipe, e.g. tag "A" and property "B" give "A|B"; a pipe inside
        /// either part would make the key ambiguous to split.
        /// </summary>
        public static string CreatePropertyKey(string tagName, string propertyName)
        {
            return $"{tagName}|{propertyName}";
        }
    }
}
