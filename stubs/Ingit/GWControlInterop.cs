// Stands in for the parts of the Ingit GW ActiveX type library (namespace Evritro.Interop) that the tree uses but
// does not declare itself: 019 (Evritro.Interop, gwxControlw64.cs) names the source interface, its event provider,
// the keyboard-action enum and the coordinate-grid delegate; 024 (IngitMap) names the mouse-action and mouse-type
// enums. There is no COM here.
namespace Evritro.Interop
{
    // Source interface of the control's events; 019 only names it in ComEventInterface.
    public interface _IGWControlEvents
    {
    }

    // Event provider of _IGWControlEvents; 019 only names it in ComEventInterface.
    public sealed class _IGWControlEvents_EventProvider
    {
    }

    // Type of the KeyboardAction event's action; no member is read in this tree.
    public enum GWX_KeyboardAction
    {
    }

    // Delegate of the DrawCoordGrid event; nothing in this tree raises or handles it.
    public delegate void _IGWControlEvents_DrawCoordGridEventHandler();

    // What a mouse event reports; the values follow the button flags in 019's copy of this enum.
    public enum tagGWX_MouseAction
    {
        GWX_MA_LDown = 1,
        GWX_MA_RDown = 2,
        GWX_MA_LUp = 4,
        GWX_MA_RUp = 8,
        GWX_MA_Move = 16,
    }

    // What dragging with the left mouse button does.
    public enum GWX_MouseType
    {
        GWX_MT_Nothing,
        GWX_MT_Move,
    }
}
