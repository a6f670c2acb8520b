/*
 * One auto-update rule: an id, a target version and the conditions that select it.
 */
namespace Scout.Plugins.Core.Terminals.AutoUpdate.Dto
{
	public class AutoUpdateRuleDto
	{	
		public int Id { get; set; }
		public string VersionToUpdate { get; set; }
		public AutoUpdateConditionDto[] Conditions { get; set; }
	}
}
