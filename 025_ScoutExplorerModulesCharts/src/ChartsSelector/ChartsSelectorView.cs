/*
 * A WPF user control for chart selection whose view model lives in DataContext and is exposed
 * through a typed Model property.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Charts.ChartsSelector
{
	/// <summary>
	/// Interaction logic for ChartsSelectorView.xaml
	/// </summary>
	public partial class ChartsSelectorView : UserControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChartsSelectorView()
		{
			InitializeComponent();
		}

		// ReSharper disable once MemberCanBeProtected.Global
		public ChartsSelectorViewModel Model
		{
			// The as cast returns null when DataContext is unset or holds another type, instead of
			// throwing.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return DataContext as ChartsSelectorViewModel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { DataContext = value; }
		}
	}
}
