/*
 * Result of a terminal creation: the created terminals with their ids, and the serials that
 * failed. Both lists are held by reference in readonly fields, so later changes to a mutable list
 * remain visible.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Terminals
{
    public class CreateTerminalsResponse
    {
        public readonly IReadOnlyList<CreateTerminalsResponseItem> SuccessTerminals;
        public readonly IReadOnlyList<string> FailureTerminalsSerialIds;
        public CreateTerminalsResponse(IReadOnlyList<CreateTerminalsResponseItem> successTerminals,
            IReadOnlyList<string> failureTerminalsSerialIds)
        {
            SuccessTerminals = successTerminals;
            FailureTerminalsSerialIds = failureTerminalsSerialIds;
        }
    }
}
