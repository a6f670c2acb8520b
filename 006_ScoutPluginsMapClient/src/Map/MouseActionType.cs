using System;

namespace Scout.Plugins.Map.Client.Map
{
    /// <summary>
    /// Обозначает действия мыши, которые будут перехватываться классом MapController
    /// </summary>
    [Flags]
    public enum MouseActionType
    {
        /// <summary>
        /// Flags that can be combined; each value is a separate bit from 1 to 64.
        /// </summary>
        LeftButtonDown = 1,
        RightButtonDown = 1 << 1,
        LeftButtonUp = 1 << 2,
        RightButtonUp = 1 << 3,
        MouseMove = 1 << 4,
        LeftButtonDoubleCilck = 1 << 5,
        RightButtonDoubleCilck = 1 << 6,
        Wheel = 1 << 7
    }
}
