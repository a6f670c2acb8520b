// Stands in for GMap.NET's LanguageType (language of provider requests) and MouseWheelZoomType (how the wheel
// zooms), with the members 023 uses.
namespace GMap.NET
{
    public enum LanguageType
    {
        English,
        Russian,
    }

    public enum MouseWheelZoomType
    {
        // Zooms around the point under the mouse without moving it to the centre.
        MousePositionWithoutCenter,
    }
}
