/*
 * Carries a mouse action together with its integer X and Y coordinates to event handlers.
 */
using System;

namespace Scout.Plugins.Map.Client.Map
{
    public class MouseActionEventArgs : EventArgs
    {
        public MouseActionType Action { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public MouseActionEventArgs(MouseActionType action, int x, int y)
        {
            Action = action;
            X = x;
            Y = y;
        }
    }
}
