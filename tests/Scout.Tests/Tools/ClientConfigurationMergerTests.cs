using System;
using System.IO;
using Xunit;

namespace Scout.Tests.Tools
{
    // The merge itself is not run here: under Mono its save fails; these are the paths that end
    // before any file is opened.
    public class ClientConfigurationMergerTests : IDisposable
    {
        private const string Merger = "Scout.ClientConfigurationMerger.exe";
        private readonly string _sourcePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
        private readonly string _destinationPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");

        public ClientConfigurationMergerTests()
        {
            File.WriteAllText(_sourcePath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration />");
        }

        public void Dispose()
        {
            File.Delete(_sourcePath);
            File.Delete(_destinationPath);
        }

        [Fact]
        public void WrongArgumentCountExitsWithOne()
        {
            Assert.Equal(1, ToolProcess.Run(Merger, _sourcePath));
        }

        [Fact]
        public void MissingDestinationExitsWithTwoAndIsNotCreated()
        {
            Assert.Equal(2, ToolProcess.Run(Merger, _sourcePath, _destinationPath));
            Assert.False(File.Exists(_destinationPath));
        }
    }
}
