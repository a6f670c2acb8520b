/*
 * Exposes a single read-only flag saying whether a licence can be bound.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public interface ILicensePreview
    {
        bool CanBeBound { get; }
    }
}
