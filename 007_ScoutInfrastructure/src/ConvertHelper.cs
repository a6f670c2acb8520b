/*
 * Converts numbers, dates and time spans to and from text. Doubles are read with Russian number
 * rules first and English ones second. Dates and time spans go through matching Format and Parse
 * pairs keyed by DateTimeFormat or TimeSpanFormat, and a value of either enum not handled in a
 * switch falls back to the general .NET conversion.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Scout.Infrastructure
{
    public static class ConvertHelper
    {
        static readonly CultureInfo RuCulture = new CultureInfo( "ru-RU" );
        static readonly CultureInfo EnCulture = new CultureInfo( "en-US" );

        public static Double ParseToDouble( string text )
        {
            double d;
            // Throws InvalidCastException, not FormatException, when neither culture accepts the
            // text, null included.
            if( !TryParseToDouble( text, out d ) ) { throw new InvalidCastException(); }
            return d;
        }

        public static bool TryParseToDouble( string text, out Double d )
        {
            // ru-RU uses a comma as decimal separator, so "1,5" and even "1,500" give 1.5 here;
            // "1.5" is rejected by ru-RU and reaches the en-US attempt, giving 1.5.
            if( Double.TryParse( text, NumberStyles.Any, RuCulture, out d ) ) { return true; }
            if( Double.TryParse( text, NumberStyles.Any, EnCulture, out d ) ) { return true; }

            return false;
        }

        public static string FormatDateTime( DateTime dateTime, DateTimeFormat format )
        {
            switch( format )
            {
                case DateTimeFormat.Date:
                    return dateTime.ToString( "dd.MM.yyyy" );

                case DateTimeFormat.DateTimeMinutes:
                    return dateTime.ToString( "dd.MM.yyyy HH:mm" );

                case DateTimeFormat.DateTimeSeconds:
                    return dateTime.ToString( "dd.MM.yyyy HH:mm:ss" );

                case DateTimeFormat.TimeMinutes:
                    return dateTime.ToString( "HH:mm" );

                case DateTimeFormat.TimeSeconds:
                    return dateTime.ToString( "HH:mm:ss" );
            }

            return dateTime.ToString( CultureInfo.InvariantCulture );
        }

        public static DateTime ParseDateTime( string dateTime, DateTimeFormat format )
        {
            switch( format )
            {
                case DateTimeFormat.Date:
                    // ParseExact throws FormatException unless the text matches the pattern
                    // exactly, so a single-digit day or month fails the two-digit dd and MM.
                    return DateTime.ParseExact( dateTime, "dd.MM.yyyy", CultureInfo.CurrentCulture );

                case DateTimeFormat.DateTimeMinutes:
                    return DateTime.ParseExact( dateTime, "dd.MM.yyyy HH:mm", CultureInfo.CurrentCulture );

                case DateTimeFormat.DateTimeSeconds:
                    return DateTime.ParseExact( dateTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentCulture );

                case DateTimeFormat.TimeMinutes:
                    return DateTime.ParseExact( dateTime, "HH:mm", CultureInfo.CurrentCulture );

                case DateTimeFormat.TimeSeconds:
                    return DateTime.ParseExact( dateTime, "HH:mm:ss", CultureInfo.CurrentCulture );
            }

            return DateTime.Parse( dateTime );
        }

        public static string FormatTimeSpan( TimeSpan timeSpan, TimeSpanFormat format = TimeSpanFormat.ForStore)
        {
            var days = timeSpan.Days;

            switch( format )
            {
                case TimeSpanFormat.TimeMinutes:
                    // Days are shown only when positive: 2 h 5 min gives "02:05" and 1 day 2 h 5
                    // min gives "1.02:05"; Hours stays below 24 because Days carries the rest.
                    return days <= 0 ?
                        $"{timeSpan.Hours:00}:{timeSpan.Minutes:00}" :
                        string.Format( "{0}.{1:00}:{2:00}", days, timeSpan.Hours, timeSpan.Minutes );

                case TimeSpanFormat.TimeSeconds:
                    return days <= 0 ?
                        $"{timeSpan.Hours:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}" :
                        $"{days}.{timeSpan.Hours:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";

                case TimeSpanFormat.TotalHours:
                    // Total hours to one decimal in the current culture, e.g. 90 minutes gives 1.5
                    // with that culture's decimal separator.
                    return $"{timeSpan.TotalHours:0.0}";

                case TimeSpanFormat.ForStore:
                    // Constant format, e.g. 1 day 2 h gives "1.02:00:00"; ParseTimeSpan reads it
                    // back with the same format and culture.
                    return timeSpan.ToString( "c", CultureInfo.InvariantCulture );

                case TimeSpanFormat.NormalizedIso8601:
                    return XmlConvert.ToString( timeSpan );
            }

            return timeSpan.ToString();
        }

        public static TimeSpan ParseTimeSpan( string timeSpan, TimeSpanFormat format = TimeSpanFormat.ForStore )
        {
            if( format == TimeSpanFormat.ForStore )
            {
                return TimeSpan.ParseExact( timeSpan, "c", CultureInfo.InvariantCulture );
            }

            if( format == TimeSpanFormat.NormalizedIso8601 )
            {
                return XmlConvert.ToTimeSpan( timeSpan );
            }

            if( format == TimeSpanFormat.TimeMinutes )
            {
                // Appends seconds so the minutes-only text from FormatTimeSpan reads as hh:mm:ss,
                // e.g. "1.02:05" becomes "1.02:05:00", which is 1 day 2 h 5 min.
                return TimeSpan.Parse( timeSpan + ":00" );
            }

            return TimeSpan.Parse( timeSpan );
        }
    }
}
