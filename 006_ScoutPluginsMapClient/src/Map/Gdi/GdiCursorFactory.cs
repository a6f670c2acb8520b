/*
 * Maps a ScoutCursor to a Windows Forms cursor: Cross becomes the cross cursor, and every other
 * value falls back to the arrow.
 */
using System.Windows.Forms;
using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Plugins.Map.Client.Map.Gdi
{
    public static class GdiCursorFactory
    {
        public static Cursor GetCursor(ScoutCursor cursor)
        {
            if (cursor == ScoutCursor.Cross)
            {
                return Cursors.Cross;
            }
            return Cursors.Arrow;
        }
    }
}
