// The rest of the generated interop assembly Evritro.Interop (the Ingit GW ActiveX type library) that the fragment in
// gwxControlw64.cs names but does not declare: the source interface, its event provider, the keyboard-action enum and
// the coordinate-grid delegate; and the mouse-type enum that 024 (IngitMap) and the AxGWControl stand-in (stubs/Ingit)
// use. Only what this tree names is here, and there is no COM behind it.
namespace Evritro.Interop
{
    // Source interface of the control's events; gwxControlw64.cs only names it in ComEventInterface.
    public interface _IGWControlEvents
    {
    }

    // Event provider of _IGWControlEvents; gwxControlw64.cs only names it in ComEventInterface.
    public sealed class _IGWControlEvents_EventProvider
    {
    }

    // Type of the KeyboardAction event's action; no member is read in this tree.
    public enum GWX_KeyboardAction
    {
    }

    // Delegate of the DrawCoordGrid event; nothing in this tree raises or handles it.
    public delegate void _IGWControlEvents_DrawCoordGridEventHandler();

    // What dragging with the left mouse button does.
    public enum GWX_MouseType
    {
        GWX_MT_Nothing,
        GWX_MT_Move,
    }
}
