using System;
using System.IO;
using Scout.Platform.Foundation.Components;
using Scout.Platform.Foundation.Components.CustomConfigProvider;
using Scout.Platform.Foundation.Components.Diagnostics;
using Xunit;

namespace Scout.Tests.Platform
{
    /// <summary>
    /// Component diagnostics: the status aggregated from child components, the sizes and counts
    /// printed in monitoring, and the JSON config a component reads.
    /// </summary>
    public class SpfDiagnosticsTests
    {
        [Fact]
        public void ChildrenThatAllFailGiveAnError()
        {
            var context = new SpfComponentDiagnosticsContext();
            context.AggregateAndErrorIfAllError(
                SpfComponentStatus.CreateWithError(SpfComponentState.Started, "нет связи"),
                SpfComponentStatus.CreateWithError(SpfComponentState.Started, "нет диска"));

            Assert.True(context.HasError);

            var coded = new SpfComponentDiagnosticsContext<int>();
            coded.AggregateAndErrorIfAllError(new[]
            {
                new SpfComponentStatus<int>(SpfComponentState.Started, new SpfError<int>(1, "нет связи")),
                new SpfComponentStatus<int>(SpfComponentState.Started, new SpfError<int>(2, "нет диска"))
            });

            Assert.True(coded.HasError);
        }

        [Fact]
        public void CodedChildrenThatAllFailPassedOneByOneGiveAnError()
        {
            var coded = new SpfComponentDiagnosticsContext<int>();
            coded.AggregateAndErrorIfAllError(
                new SpfComponentStatus<int>(SpfComponentState.Started, new SpfError<int>(1, "нет связи")),
                new SpfComponentStatus<int>(SpfComponentState.Started, new SpfError<int>(2, "нет диска")));

            Assert.True(coded.HasError);
            Assert.Equal(1, coded.Status.ErrorInfo.ErrorCode);
        }

        [Fact]
        public void LargeSizesAndCountsPrintTheirScaledValue()
        {
            Assert.Equal(string.Format("{0:n2} Зб", 8m), SpfDiagnosticsFormatHelper.ByteCountToStringWithSuffix(8 * Math.Pow(1024, 7)));
            Assert.Equal("∞", SpfDiagnosticsFormatHelper.CountToStringWithSuffix(1e30));
        }

        [Fact]
        public void ConfigFileHoldingNullIsNotLoaded()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "null");
            var provider = new FluentConfigProvider<Settings>(path, TimeSpan.FromMinutes(1));
            try
            {
                Assert.False(provider.Start());
            }
            finally
            {
                provider.Stop();
                File.Delete(path);
            }
        }

        public class Settings
        {
            public int Period { get; set; }
        }
    }
}
