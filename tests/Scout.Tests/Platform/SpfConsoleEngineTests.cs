using System;
using System.IO;
using Scout.Platform.Foundation.Components;
using Scout.Platform.Foundation.Components.Console;
using Xunit;

namespace Scout.Tests.Platform
{
    /// <summary>
    /// A service console: modules register commands, and a typed line runs one of them.
    /// </summary>
    public class SpfConsoleEngineTests
    {
        [Fact]
        public void CommandRunsWithItsNormalisedParametersAndFailuresComeBackAsText()
        {
            var engine = new SpfConsoleEngine("Scout");
            var module = engine.CreateModule(" Cache ", "Кэш");
            module.RegisterCommand("Reload", (args, input, output) => string.Join("+", args), "");
            module.RegisterCommand("fail", (args, input, output) => new SpfError("нет связи"), "");
            module.RegisterCommand("crash", (args, input, output) => throw new InvalidOperationException(), "");

            // The first token is the command word itself.
            Assert.Equal("units+all", engine.RunCommand(TextReader.Null, TextWriter.Null, "CACHE", " reload ", "reload", " Units ", "", "ALL"));
            Assert.Equal("нет связи", engine.RunCommand(TextReader.Null, TextWriter.Null, "cache", "fail"));
            Assert.StartsWith("Error:", engine.RunCommand(TextReader.Null, TextWriter.Null, "cache", "crash"));
            Assert.StartsWith("Error:", engine.RunCommand(TextReader.Null, TextWriter.Null, "cache", "unknown"));
            Assert.StartsWith("Error:", engine.RunCommand(TextReader.Null, TextWriter.Null, "other", "reload"));
        }
    }
}
