/*
 * One created terminal: the serial it came from, its new terminal id and a unit id that may be
 * null. All three fields are readonly and set once by the constructor.
 */
using System;

namespace Scout.Plugins.Core.Terminals
{
    public class CreateTerminalsResponseItem
    {
        public readonly string SerialId;
        public readonly int TerminalId;
        public readonly Nullable<int> UnitId;

        public CreateTerminalsResponseItem(string serialId, int terminalId, Nullable<int> unitId)
        {
            SerialId = serialId;
            TerminalId = terminalId;
            UnitId = unitId;
        }
    }
}
