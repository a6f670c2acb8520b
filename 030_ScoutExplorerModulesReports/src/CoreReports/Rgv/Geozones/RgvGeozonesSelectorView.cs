/*
 * Hosts a geozone selector whose view model lives in DataContext; assigning Model also hands that
 * model's available and selection trees to the two tree controls.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rgv.Geozones
{
	public partial class RgvGeozonesSelectorView : UserControl
	{
		public RgvGeozonesSelectorViewModel Model
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.DataContext as RgvGeozonesSelectorViewModel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				base.DataContext = value;
				// Setting Model to null clears DataContext but leaves both trees on their previous
				// models.
				if (Model != null)
				{
					_availableTree.Model = Model.AvailableTree;
					_selectionTree.Model = Model.SelectionTree;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RgvGeozonesSelectorView()
		{
			InitializeComponent();
		}
	}
}
