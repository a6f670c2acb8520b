/*
 * Holds a settings view and its view model as private fields only.
 */
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Maps.CityGuideMap.Settings
{
    public class CityGuideDisplayableSettings 
    {
        private CityGuideSettingsView _view;
        private CityGuideSettingsViewModel _viewModel;
    }
}
