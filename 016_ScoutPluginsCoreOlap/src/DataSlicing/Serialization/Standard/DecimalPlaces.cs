/*
 * Named counts of decimal places, where each member's value equals its count, so Two is 2.
 */
namespace Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard
{
    public enum DecimalPlaces
    {
        Zero,
        One,
        Two,
        Three,
        Four,
        Five,
        Six
    }
}
