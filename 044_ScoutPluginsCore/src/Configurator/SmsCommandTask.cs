/*
 * Stored SMS command task from the SMS task query: command text, creator and creation time,
 * ConfigurationState, collected answers and a byte TryCount, which its type limits to 255.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
    public class SmsCommandTask
    {
        public Guid Id { get; set; }
        public string CommandText { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Comment { get; set; }
        public string CreatorLogin { get; set; }
        public int CreatorAccountId { get; set; }
        public DateTime LastChangedUtc { get; set; }
        public ConfigurationState ConfigurationState { get; set; }
        public string[] Answers { get; set; }
        public byte TryCount { get; set; }
    }
}
