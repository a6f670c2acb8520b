/*
 * Holds the editable list of city guide map entries for a settings screen, wrapping each incoming
 * CityGuideMapItem in a CityGuideMapItemViewModel. Three commands change the list: adding map
 * files picked in an open-file dialog, building an atlas entry through a modal atlas window, and
 * removing the selected entry. Every list change, and every item that reports an "IsChanged"
 * property change, sets this view model's own IsChanged flag. The constructor creates the
 * collection, then the commands, then the initial items.
 */
namespace Scout.Explorer.Maps.CityGuideMap.Settings
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using Microsoft.Win32;

    using Scout.Explorer.Maps.CityGuideMap.Model;
    using Scout.Explorer.Maps.CityGuideMap.Properties;
    using Scout.Explorer.Maps.CityGuideMap.Settings.Items;
    using Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Dialog;


    public class CityGuideSettingsViewModel : ViewModelBase
    {
          #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CityGuideSettingsViewModel"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        public CityGuideSettingsViewModel(IEnumerable<CityGuideMapItem> items)
        {
            // The collection must exist before FillItems adds to it, and the commands must exist
            // before any selection change, because the SelectedCityGuideMap setter calls
            // RemoveCityGuideMap.
            CityGuideMaps = new ObservableCollection<CityGuideMapItemViewModel>();
            InitCommands();
            FillItems(items);
        }

          #endregion
        #region Public Properties

        /// <summary>
        ///   Gets or sets the add city guide map.
        /// </summary>
        public DelegateCommand AddCityGuideMap { get; private set; }

        public DelegateCommand RemoveCityGuideMap { get; private set; }

        /// <summary>
        /// Gets or sets the create city guide atlas.
        /// </summary>
        public DelegateCommand CreateCityGuideAtlas { get; private set; }

        /// <summary>
        /// Gets or sets the city guide maps.
        /// </summary>
        public ObservableCollection<CityGuideMapItemViewModel> CityGuideMaps { get; private set; }

        /// <summary>
        /// Gets or sets the selected city guide map.
        /// </summary>
        public CityGuideMapItemViewModel SelectedCityGuideMap
        {
            get
            {
                return _selectedCityGuideMap;
            }
            set
            {
                _selectedCityGuideMap = value;
                // Lets controls bound to the remove command re-query whether it can run now that
                // the selection changed.
                RemoveCityGuideMap.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => SelectedCityGuideMap);
              }
        }

        #endregion

          #region Methods

        /// <summary>
        /// Subscribes to changed event.
        /// </summary>
        /// <param name="item">The item.</param>
        private void SubscribeToChangedEvent(CityGuideMapItemViewModel item)
        {
            item.PropertyChanged += OnItemChanged;
        }

        /// <summary>
        /// Fills the city guide map items.
        /// </summary>
        /// <param name="items">The items.</param>
        private void FillItems(IEnumerable<CityGuideMapItem> items)
        {
            foreach (CityGuideMapItem mapItem in items)
            {
                var viewModel = new CityGuideMapItemViewModel(mapItem);
                viewModel.PropertyChanged += OnItemChanged;
                SubscribeToChangedEvent(viewModel);
                CityGuideMaps.Add(viewModel);
            }
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitCommands()
        {
            CreateCityGuideAtlas = new DelegateCommand(CreateCityGuideAtlasExecute);
            AddCityGuideMap = new DelegateCommand(AddIngitMapExecute);
            RemoveCityGuideMap = new DelegateCommand(RemoveCityGuideMapExecute);
        }

        /// <summary>
        /// Creates the city guide atlas execute.
        /// </summary>
        private void CreateCityGuideAtlasExecute()
        {
            var viewModel = new AtlasViewModel()
            {
                FileFilter = Resources.CityGuideAtlasFilter
            };

            var window = new AtlasControllWindow()
            {
                DataContext = viewModel
            };

            DialogHelper.ShowWindow(
                window,
                viewModel,
                dialogResult =>
                    {
                        // Only a true dialog result goes on; false and null both discard whatever
                        // was entered in the atlas window.
                        if (dialogResult.HasValue && dialogResult.Value)
                        {
                            // An empty item list or a blank name ends the callback without adding
                            // anything or setting IsChanged.
                            if (viewModel.AtlasItems.Any() == false)
                            {
                                return;
                            }

                            if (string.IsNullOrWhiteSpace(viewModel.AltasName))
                            {
                                return;
                            }


                            var mapItem = new CityGuideMapAtlasItem(viewModel.AltasName);
                            // Only checked entries are copied. Because the check above counts all
                            // items, checked or not, an atlas whose entries are all unchecked is
                            // still added, with an empty FileNames list.
                            mapItem.FileNames.AddRange(from x in viewModel.AtlasItems where x.IsChecked select x.FileName);
                            var cityGuideMapItemViewModel = new CityGuideMapItemViewModel(mapItem);
                            cityGuideMapItemViewModel.PropertyChanged += (s, e) =>
                                {
                                    if (e.PropertyName == "IsChanged")
                                    {
                                        this.IsChanged = true;
                                    }
                                };

                            CityGuideMaps.Add(cityGuideMapItemViewModel);
                            this.SubscribeToChangedEvent(cityGuideMapItemViewModel);
                            // Adding the atlas counts as a change even though the new entry itself
                            // has not reported one.
                            this.IsChanged = true;
                        }
                    });
        }

        /// <summary>
        /// Adds the city guide map execute.
        /// </summary>
        private void AddIngitMapExecute()
        {
            // Multiselect lets one dialog add several maps, each becoming its own entry.
            var dlg = new OpenFileDialog
            {
                DefaultExt = ".ctxg",
                Filter = Resources.ImageFileFilter,
                Multiselect = true
            };

            // ShowDialog returns a nullable bool, so cancel and null are both treated as no
            // selection.
            if (dlg.ShowDialog(Application.Current.MainWindow) != true)
            {
                return;
            }


            foreach (var fileName in dlg.FileNames)
            {
                // The file name without folder or extension fills both of the first two arguments;
                // for C:\maps\old_town.ctxg that gives old_town, old_town and the full path.
                var mapItem = new CityGuideMapItem(Path.GetFileNameWithoutExtension(fileName), Path.GetFileNameWithoutExtension(fileName), fileName);
                var viewModel = new CityGuideMapItemViewModel(mapItem);
                viewModel.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "IsChanged")
                        {
                            this.IsChanged = true;
                        }
                    };
                CityGuideMaps.Add(viewModel);
                this.SubscribeToChangedEvent(viewModel);
            }

            // IsChanged is set once after the loop, and only when at least one file was chosen.
            if (dlg.FileNames.Any())
            {
                this.IsChanged = true;
            }
        }

        /// <summary>
        /// Removes the city guide map execute.
        /// </summary>
        private void RemoveCityGuideMapExecute()
        {
            // With nothing selected the command does nothing and the list stays unchanged.
            if (SelectedCityGuideMap != null)
            {
                CityGuideMaps.Remove(SelectedCityGuideMap);
                IsChanged = true;
            }
        }

        /// <summary>
        /// Called when [item changed].
        /// </summary>
        /// <param name="s">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnItemChanged(object s, PropertyChangedEventArgs e)
        {
            // Only an item's "IsChanged" notification is passed up; changes to its other
            // properties do not mark the settings as changed.
            if (e.PropertyName == "IsChanged")
            {
                IsChanged = true;
            }
        }

          #endregion

        /// <summary>
        /// Written only through the SelectedCityGuideMap setter, which also refreshes the remove
        /// command and raises the property notification.
        /// </summary>
        private CityGuideMapItemViewModel _selectedCityGuideMap;
    }
}
