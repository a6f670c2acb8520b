/*
 * Holds the string keys for notification properties, grouped by subject into nested classes. Each
 * key is its class's prefix joined to a suffix, so Unit.Id is "unit_id" and Event.BeginUtc is
 * "event_begin_utc". The fields are static readonly rather than const, so code in other assemblies
 * reads the values at run time instead of keeping copies compiled into it.
 */
namespace Scout.Plugins.Core.Notifications.Core
{
    public static class CoreNotificationProperties
    {
        public static class Unit
        {
            /// <summary>
            /// Every key in Unit shares this prefix, so changing it renames all eight keys, for
            /// example Unit.Vin from "unit_vin".
            /// </summary>
            private const string Prefix = "unit_";

            public static readonly string Id = Prefix + "id";
            public static readonly string Name = Prefix + "name";
            public static readonly string StateNumber = Prefix + "state_number";
            public static readonly string Vin = Prefix + "vin";
            public static readonly string GarageNumber = Prefix + "garage_number";
            public static readonly string Description = Prefix + "description";

            /// <summary>
            /// The terminal keys use "device" in the string, so TerminalType is "unit_device_type"
            /// and TerminalSerial is "unit_device_serial".
            /// </summary>
            public static readonly string TerminalType = Prefix + "device_type";
            public static readonly string TerminalSerial = Prefix + "device_serial";
        }

        public static class Content
        {
            private const string Prefix = "content_";

            public static readonly string Title = Prefix + "title";
            public static readonly string Text = Prefix + "text";
        }

        public static class Driver
        {
            private const string Prefix = "driver_";
            public static readonly string Id = Prefix + "id";
            public static readonly string PhoneNumber = Prefix + "phone_number";
            public static readonly string FullName = Prefix + "full_name";
            public static readonly string Email = Prefix + "email";
        }

        public static class Event
        {
            private const string Prefix = "event_";
            /// <summary>
            /// These keys end in "_utc", as in "event_generation_utc" for GenerationUtc.
            /// </summary>
            public static readonly string BeginUtc = Prefix + "begin_utc";
            public static readonly string EndUtc = Prefix + "end_utc";
            public static readonly string GenerationUtc = Prefix + "generation_utc";
        }

        public static class Trigger
        {
            private const string Prefix = "trigger_";

            public static readonly string Id = Prefix + "id";
            public static readonly string Name = Prefix + "name";
            public static readonly string Type = Prefix + "type";
            public static readonly string TypeName = Prefix + "type_name";
        }

        public static class Geofence
        {
            private const string Prefix = "geofence_";
            public static readonly string Id = Prefix + "id";
            public static readonly string Name = Prefix + "name";
        }

        public static class Navigation
        {
            private const string Prefix = "navigation_";

            public static readonly string Longitude = Prefix + "longitude";
            public static readonly string Latitude = Prefix + "latitude";
        }

        public static class Address
        {
            private const string Prefix = "address_";

            /// <summary>
            /// Address holds one key, "address_text", while Content.Text is "content_text", so the
            /// prefix is what keeps the two apart.
            /// </summary>
            public static readonly string Text = Prefix + "text";
        }

        public static class Distance
        {
            private const string Prefix = "distance_";
            public static readonly string Path = Prefix + "path";
        }

        public static class Duration
        {
            private const string Prefix = "duration_";
            /// <summary>
            /// Duration has a single key, "duration_min", as Distance has a single key,
            /// "distance_path".
            /// </summary>
            public static readonly string Min = Prefix + "min";
        }
    }
}
