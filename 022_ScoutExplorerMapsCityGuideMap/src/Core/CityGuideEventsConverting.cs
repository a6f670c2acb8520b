/*
 * Extension methods turn the ActiveX mouse down, up and move event objects into WinForms
 * MouseEventArgs. The coordinates are cast to int, the click count is always 1, and the shift
 * value is passed in the wheel-delta slot.
 */
using System.Windows.Forms;
using AxCityGuideControlLib;

namespace Scout.Explorer.Maps.CityGuideMap.Core
{
    internal static class CityGuideEventsConverting
    {
        internal static MouseEventArgs ToEventArgs(this _DCityGuideControlEvents_MouseDownEvent e)
        {
            var button = FromShort(e.button);
            return new MouseEventArgs(button, 1, (int)e.x, (int)e.y, e.shift);
        }

        internal static MouseEventArgs ToEventArgs(this _DCityGuideControlEvents_MouseUpEvent e)
        {
            var button = FromShort(e.button);
            return new MouseEventArgs(button, 1, (int)e.x, (int)e.y, e.shift);
        }

        internal static MouseEventArgs ToEventArgs(this _DCityGuideControlEvents_MouseMoveEvent e)
        {
            var button = FromShort(e.button);
            return new MouseEventArgs(button, 1, (int)e.x, (int)e.y, e.shift);
        }

        /// <summary>
        /// Code 1 maps to Left and 2 to Right. Any other code, including 0 during a move with no
        /// button pressed, also becomes Left.
        /// </summary>
        private static MouseButtons FromShort(short value)
        {
            switch (value)
            {
                case (short)(1):
                    return MouseButtons.Left;
                case (short)(2):
                    return MouseButtons.Right;
                default:
                    return MouseButtons.Left;

            }
        }
    }
}
