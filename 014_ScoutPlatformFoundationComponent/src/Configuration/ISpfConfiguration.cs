/*
 * Declares a store of named parameters with typed getters and setters. Getters for value types
 * return nullable results, so a parameter may have no value, while setters take plain values, and
 * Save is a call of its own.
 */
using System;

namespace Scout.Platform.Foundation.Components.Configuration
{
    public interface ISpfConfiguration
    {
        object GetObjectParam(string name);
        string GetStringParam(string name);
        int? GetInt32Param(string name);
        /// <summary>
        /// Both date getters return DateTime?, so only the member chosen, not the result type,
        /// tells a date from a date-time.
        /// </summary>
        DateTime? GetDateUtcParam(string name);
        DateTime? GetDateTimeUtcParam(string name);
        TimeSpan? GetTimeSpanParam(string name);
        bool? GetBoolParam(string name);

        void SetObjectParam(string name, object value);
        void SetStringParam(string name, string value);
        void SetInt32Param(string name, int value);
        void SetTimeSpanParam(string name, TimeSpan value);
        void SetDateUtcParam(string name, DateTime value);
        void SetDateTimeUtcParam(string name, DateTime value);
        void SetBoolParam(string name, bool value); 

        void Save();
    }
}
