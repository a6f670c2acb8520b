/*
 * Names four compass quadrants, numbered 0 to 3 from north-west to south-east.
 */
namespace Scout.Explorer.Modules.Units.Grouping {
    public enum Quarter {
        NorthWest = 0, NorthEast = 1, SouthWest = 2, SouthEast = 3
    }
}
