using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Terminals.AutoUpdate;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Which firmware auto-update rule matches a terminal's bootloader, firmware and build
    /// number.
    /// </summary>
    public class TerminalAutoUpdatesDtoTests
    {
        [Fact]
        public void RuleWithoutConditions_MatchesAnyVersion()
        {
            // The reader gives null conditions for a rule the server sent without any.
            var updates = new TerminalAutoUpdatesDto
            {
                AutoUpdates = new[]
                {
                    new TerminalAutoUpdateDto
                    {
                        DeviceTypes = new[] { DeviceType.MT700Std },
                        Rules = new[] { new AutoUpdateRuleDto { Id = 1, VersionToUpdate = "3.12", Conditions = null } }
                    }
                }
            };

            AutoUpdateRuleDto rule;
            Assert.True(updates.IsNeedUpdateFirmware(DeviceType.MT700Std, 2, 3, 9, out rule));
            Assert.Equal(1, rule.Id);
        }

        [Fact]
        public void BootloaderEqualCondition_MatchesThatBootloader()
        {
            var condition = new AutoUpdateConditionDto { VersionType = VersionType.Bootloader, ConditionType = ConditionType.Equal, Version = "5" };

            Assert.True(condition.IsRight(5, 3, 9));
            Assert.False(condition.IsRight(6, 3, 9));
        }
    }
}
