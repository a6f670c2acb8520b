/*
 * Pairs a setter and a getter so that a view can hold and return its ContentViewModel.
 */
using Scout.Explorer.Modules.GeoZones.GeofencesController;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    public interface IContentView
    {
        void SetViewModel(ContentViewModel viewModel);

        ContentViewModel GetViewModel();
    }
}
