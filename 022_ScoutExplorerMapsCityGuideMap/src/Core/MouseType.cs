/*
 * Integer codes for kinds of mouse action; Null is zero, so it is the enum's default value.
 */
namespace Scout.Explorer.Maps.CityGuideMap.Core {
    public enum MouseType : int {
        Null = 0,
        Move = 1,
        Up = 2,
        UpDown = 3,
        Down = 4,
        DownUp = 5,
        Rotate = 6,
        Center = 7,
        Locate = 8,
    }
}
