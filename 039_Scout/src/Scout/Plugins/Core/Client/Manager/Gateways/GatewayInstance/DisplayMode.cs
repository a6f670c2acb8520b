/*
 * Four display modes with fixed values, with Text as the zero default.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    public enum DisplayMode
    {
        Text = 0,
        Icon = 1,
        TextAndIcon = 2,
        Disabled = 3
    }
}
