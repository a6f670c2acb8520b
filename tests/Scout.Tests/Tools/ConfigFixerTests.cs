using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Scout.Tests.Tools
{
    public class ConfigFixerTests : IDisposable
    {
        private static readonly XNamespace AsmV1 = "urn:schemas-microsoft-com:asm.v1";
        private readonly string _configPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");

        public void Dispose()
        {
            File.Delete(_configPath);
        }

        [Fact]
        public void WritesRedirectAndReplacesItOnRerun()
        {
            File.WriteAllText(_configPath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings /></configuration>");
            // A real signed assembly: xunit's own, as a file with an absolute path.
            var assemblyPath = typeof(FactAttribute).Assembly.Location;
            var expected = AssemblyName.GetAssemblyName(assemblyPath);

            Assert.Equal(0, ToolProcess.Run("ConfigFixer.exe", _configPath, assemblyPath));
            Assert.Equal(0, ToolProcess.Run("ConfigFixer.exe", _configPath, assemblyPath));

            var entries = XDocument.Load(_configPath).Descendants(AsmV1 + "dependentAssembly").ToList();
            var entry = Assert.Single(entries);
            var identity = entry.Element(AsmV1 + "assemblyIdentity");
            var redirect = entry.Element(AsmV1 + "bindingRedirect");
            Assert.Equal(expected.Name, (string)identity.Attribute("name"));
            Assert.Equal(string.Concat(expected.GetPublicKeyToken().Select(b => b.ToString("x2"))), (string)identity.Attribute("publicKeyToken"));
            Assert.Equal("neutral", (string)identity.Attribute("culture"));
            Assert.Equal("0.0.0.0-65535.65535.65535.65535", (string)redirect.Attribute("oldVersion"));
            Assert.Equal(expected.Version.ToString(), (string)redirect.Attribute("newVersion"));
        }

        [Fact]
        public void MissingConfigExitsWithOne()
        {
            Assert.Equal(1, ToolProcess.Run("ConfigFixer.exe", _configPath, typeof(FactAttribute).Assembly.Location));
        }
    }
}
