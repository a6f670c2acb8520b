/*
 * Settings item pairing a navigation source with a priority byte and a source-change timeout in
 * seconds.
 */
using System;

namespace Scout.Plugins.Core.NavigationValidation
{
    public class NavigationSourcePriorityItem
    {
        public NavigationSourceType NavigationSource { get; set; }

        public Int32 SourceChangeTimeoutSec { get; set; }

        public Byte Priority { get; set; }
    }
}
