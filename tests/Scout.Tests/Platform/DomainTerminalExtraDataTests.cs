using Scout.Platform.Domain.Units.ExtraData;
using Xunit;

namespace Scout.Tests.Platform
{
    /// <summary>
    /// A terminal's configuration access is a set of flags; a combination is read back as stored,
    /// both from the editor and from the saved view.
    /// </summary>
    public class DomainTerminalExtraDataTests
    {
        [Fact]
        public void ConfigurationAccessType_KeepsACombinationOfFlags()
        {
            var access = DomainTerminalConfigAccessType.Reader | DomainTerminalConfigAccessType.Editor;
            var editor = new DomainTerminalExtraDataEditor(7) { ConfigurationAccessType = access };

            Assert.Equal(access, editor.ConfigurationAccessType);
            Assert.Equal(access, editor.Save().ToView().ConfigurationAccessType);
        }
    }
}
