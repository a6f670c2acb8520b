/*
 * Row model for one selectable atlas file, whose display title is resolved once when the row is
 * built.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Maps.IngitMap.Settings.ViewModel
{
	public class AtlasItemViewModel : ViewModelBase
	{
		private bool _isChecked;

		public AtlasItemViewModel()
		{
		}

		public AtlasItemViewModel( string fileName, bool isChecked = false)
		{
			FileName = fileName;
            IsChecked = isChecked;
            // DisplayName is computed only here and raises no change notice, so later edits to
            // FileName leave it stale.
            DisplayName = IngitMapItemsHelper.GetMapName(FileName);
		}

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				_isChecked = value;
				RaisePropertyChanged("IsChecked");
			}
		}

	    public string FileName { get; set; }

	    public string DisplayName { get; set; }
	}
}
