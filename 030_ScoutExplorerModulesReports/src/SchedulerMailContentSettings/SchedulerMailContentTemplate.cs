/*
 * Immutable scheduler mail template: an id and a name, plus a flag that chooses whether
 * CustomMailBody is used. The body is kept and serialized whatever the flag says.
 */
using System;

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    public class SchedulerMailContentTemplate
    {
        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public bool UseCustomMailBody { get; private set; }
        public string CustomMailBody { get; private set; }

        public SchedulerMailContentTemplate(Guid id, string name, bool useCustomMailBody, string customMailBody)
        {
            Id = id;
            Name = name;
            UseCustomMailBody = useCustomMailBody;
            CustomMailBody = customMailBody;
        }
    }
}
