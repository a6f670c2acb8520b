/*
 * Holds bordered text plus an optional status image, which is null when absent.
 */
namespace Scout.Explorer.Modules.Units.Layer.Data {
    using System.Windows;
    using Scout.Infrastructure.Client.Drawing;
    using Scout.Plugins.Map.Client.Drawing;

    internal struct UnitSignatureInfo {
        public BorderedTextInfo Text;
        public ImageInfo? StatusImage;
    }
}
