/*
 * Holds unit previews; the constructor starts with an empty array, not null.
 */
namespace Scout.Plugins.Core.Units
{
	public class UnitScopesPreviewDtoCollection
	{
		public UnitScopesPreviewDtoCollection()
		{
			UnitPreviews = new UnitScopesPreviewDto[0];
		}

		public UnitScopesPreviewDto[] UnitPreviews { get; set; }
	}
}
