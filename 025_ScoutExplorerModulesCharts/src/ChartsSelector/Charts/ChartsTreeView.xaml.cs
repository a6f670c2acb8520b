/*
 * Displays chart groups in a tree inside a WPF user control. A GroupedCharts dependency property
 * accepts any sequence of groups, and its change callback copies that sequence into a new
 * ObservableCollection used as the tree's ItemsSource. The callback runs only when the property
 * value changes, not for the registered default.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Charts.ChartsSelector.Charts
{
	/// <summary>
	/// Interaction logic for ChartsTreeView.xaml
	/// </summary>
	public partial class ChartsTreeView : UserControl
	{
		public static readonly DependencyProperty GroupedChartsProperty = DependencyProperty.Register(
			"GroupedCharts",
			typeof(IEnumerable<ChartGroupViewModel>),
			typeof(ChartsTreeView),
			new PropertyMetadata(new List<ChartGroupViewModel>(), GroupedUnitsChanged));

		public ChartsTreeView()
		{
			this.InitializeComponent();
		}

		public IEnumerable<ChartGroupViewModel> GroupedCharts
		{
			get { return GetValue(GroupedChartsProperty) as IEnumerable<ChartGroupViewModel>; }
			set { SetValue(GroupedChartsProperty, value); }
		}

		private static void GroupedUnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ChartsTreeView treeView = d as ChartsTreeView;
			if (treeView == null)
				return;

			ObservableCollection<ChartGroupViewModel> newCollection = new ObservableCollection<ChartGroupViewModel>();
			// A null value is treated as an empty list, so the tree is cleared instead of
			// throwing.
			foreach (var group in treeView.GroupedCharts ?? new List<ChartGroupViewModel>())
			{
				newCollection.Add(group);
			}
			// The tree gets a snapshot, so later edits to the bound sequence show only after the
			// property is set again.
			treeView.tree.ItemsSource = newCollection;
		}
	}
}
