// The rest of the generated interop assembly Evritro.Interop (the Ingit GW ActiveX type library) that the fragment in
// gwxControlw64.cs names but does not declare: the source interface, its event provider, the keyboard-action enum and
// the coordinate-grid delegate; and the mouse-type enum that 024 (IngitMap) and AxGWControl (stubs/Ingit) use. Only
// the members those files name are declared, and there is no COM behind them.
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
