/*
 * Finds the first rule whose conditions all accept the device's bootloader, firmware and build
 * numbers, searching in list order across the rule sets that list the device type, and reports
 * whether that rule names a version to update to.
 */
using System.Linq;

namespace Scout.Plugins.Core.Terminals.AutoUpdate.Dto
{
	public class TerminalAutoUpdatesDto
	{
        public TerminalAutoUpdateDto[] AutoUpdates { get; set; }

        public bool IsNeedUpdateFirmware(DeviceType deviceType, byte bootloader, byte firmware, byte buildNumber, out AutoUpdateRuleDto autoUpdateRule)
		{
			autoUpdateRule = null;

			if (AutoUpdates != null)
			{
				foreach (var item in AutoUpdates)
				{
					if (item.DeviceTypes.Contains(deviceType))
					{
						foreach (var rule in item.Rules)
						{
							var rulePassed = true;
							if (rule.Conditions != null)
							foreach (var condition in rule.Conditions)
							{
								// &= does not short-circuit, so every condition's IsRight runs
								// even after one has failed.
								rulePassed &= condition.IsRight(bootloader, firmware, buildNumber);
							}

							if (rulePassed)
							{
								autoUpdateRule = rule;

								// A matching rule with an empty version still ends the search, and
								// the method returns false.
								return !string.IsNullOrEmpty(autoUpdateRule?.VersionToUpdate);
							}
						}
					}
				}
			}
				
			// With no match, the out value is a rule with an empty version rather than null.
			autoUpdateRule = new AutoUpdateRuleDto { VersionToUpdate = string.Empty };
			return false;
		}
	}
}
