// Stands in for the event classes the ActiveX wrapper of the Ingit GW control passes to its MouseAction and
// SelfDraw handlers (used by 024, IngitMap).
using Evritro.Interop;

namespace Evritro
{
    public class _IGWControlEvents_MouseActionEvent
    {
        public tagGWX_MouseAction action;
        public int x;
        public int y;
        // Set to 1 by a handler that has dealt with the action, so the control skips its own handling.
        public int bHandled;

        public _IGWControlEvents_MouseActionEvent(tagGWX_MouseAction action, int x, int y)
        {
            this.action = action;
            this.x = x;
            this.y = y;
        }
    }

    public class _IGWControlEvents_SelfDrawEvent
    {
        // Device context the handler draws on.
        public int hDC;

        public _IGWControlEvents_SelfDrawEvent(int hDC)
        {
            this.hDC = hDC;
        }
    }
}
