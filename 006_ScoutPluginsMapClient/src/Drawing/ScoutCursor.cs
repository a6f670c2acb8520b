/*
 * Cursor kinds that can be passed to IMap.CaptureMouse when taking mouse capture.
 */
namespace Scout.Plugins.Map.Client.Drawing
{
    public enum ScoutCursor
    {
        Default = 0,
        Arrow = 1,
        Cross = 2,
        Draw = 3,
        HitTest = 4,
        Move = 5,
        GeozoneEdition = 6,
    }
}
