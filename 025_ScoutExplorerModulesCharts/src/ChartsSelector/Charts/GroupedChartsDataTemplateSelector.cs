/*
 * Chooses the tree template by item type: chart groups use GroupTemplate and charts use
 * ChartTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Charts.ChartsSelector.Charts
{
	public class GroupedChartsDataTemplateSelector : DataTemplateSelector
	{
		public HierarchicalDataTemplate GroupTemplate { get; set; }
		public HierarchicalDataTemplate ChartTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is ChartGroupViewModel)
			{
				return GroupTemplate;
			}
			if (item is ChartViewModel)
			{
				return ChartTemplate;
			}
			// Other items go to the base selector, which returns null so WPF's default template
			// lookup applies.
			return base.SelectTemplate(item, container);
		}
	}
}
