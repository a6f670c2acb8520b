/*
 * Pairs a navigation fix with its timestamp; both are set once, in the constructor.
 */
using System;

namespace Scout.Infrastructure.Geo
{
    public class NavigationInfo
    {
        public DateTime NavigationTimestamp { get; private set; }
        
        public Navigation Navigation { get; private set; }

        public NavigationInfo(DateTime navigationTimestamp, Navigation navigation)
        {
            NavigationTimestamp = navigationTimestamp;
            Navigation = navigation;
        }
    }
}
