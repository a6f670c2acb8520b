/*
 * Holds the Ingit maps listed in settings and the commands that change that list. Maps come from
 * the constructor's sequence, from .ingitmapconfig files picked in an open-file dialog, or from an
 * atlas built through the AtlasViewModel dialog. Each map is checked with
 * IngitMapItemsHelper.CheckAvailable, wrapped in a BaseMapItemViewModel and subscribed so that its
 * IsChanged notification marks this view model as changed. Removal needs a selected map, and
 * changing the selection re-evaluates RemoveIngitMap.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Win32;
using Scout.Explorer.Maps.IngitMap.Settings.View;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Maps.IngitMap.Settings.ViewModel
{
   public class IngitSettingsViewModel : ViewModelBase
   {
      private BaseMapItemViewModel _selectedIngitMap;

      public DelegateCommand CreateIngitAtlas { get; private set; }
      public DelegateCommand RemoveIngitMap { get; private set; }
      public DelegateCommand IngitAtlasEditCommand { get; private set; }
      public DelegateCommand AddIngitMap { get; private set; }


      public ObservableCollection<BaseMapItemViewModel> IngitMaps { get; private set; }

      public BaseMapItemViewModel SelectedIngitMap
      {
         get { return _selectedIngitMap; }
         set
         {
            _selectedIngitMap = value;
            // RemoveIngitMap can run only with a selection, so it is re-evaluated on every
            // assignment, including null.
            RemoveIngitMap.RaiseCanExecuteChanged();
            RaisePropertyChanged(()=>SelectedIngitMap);
         }
      }

      public IngitSettingsViewModel(IEnumerable<BaseMapItem> ingitMaps)
      {
         IngitMaps = new ObservableCollection<BaseMapItemViewModel>();
         // Commands are created first because the SelectedIngitMap setter calls RemoveIngitMap,
         // which would otherwise be null.
         InitCommands();
         
         foreach (var ingitMap in ingitMaps)
         {
            // Availability is written back onto the model before wrapping, because the wrapper
            // copies IsAvailable only once in its constructor.
            ingitMap.IsAvailable = IngitMapItemsHelper.CheckAvailable(ingitMap);
            var item = new BaseMapItemViewModel(ingitMap);
            SubscribeToChangedEvent(item);
            IngitMaps.Add(item);
         }
      }

      private void SubscribeToChangedEvent(BaseMapItemViewModel item)
      {
         item.PropertyChanged += (s, e) =>
         {
            // The item's property name is compared with the name of IsChanged, which passes the
            // item's IsChanged notification on to this view model.
            if (e.PropertyName == GetPropertyName(() => IsChanged))
               IsChanged = true;
         };
      }

      private void InitCommands()
      {
         CreateIngitAtlas = new DelegateCommand(CreateIngitAtlasExecute);
         RemoveIngitMap = new DelegateCommand(RemoveIngitMapExecute, RemoveIngitMapCanExecute);
         IngitAtlasEditCommand = new DelegateCommand(IngitAtlasEditCommandExecute);
         AddIngitMap = new DelegateCommand(AddIngitMapExecute);
      }

      private void CreateIngitAtlasExecute()
      {
         // The filter includes the leading dot because AtlasViewModel compares it with
         // Path.GetExtension output.
         var viewModel = new AtlasViewModel {FileFilter = ".atlasconfig"};
         

         var window = new AtlasControllWindow { DataContext = viewModel };
         
         DialogHelper.ShowWindow(window, viewModel, dialogResult =>
                                                       {
                                                          if (dialogResult == true)
                                                          {
                                                             // These checks repeat the OK conditions. An OK
                                                             // result with no matching files or a blank name adds
                                                             // nothing and leaves IsChanged untouched.
                                                             if (viewModel.AtlasItems.Any() == false)
                                                                return;

                                                             if (string.IsNullOrWhiteSpace(viewModel.AltasName))
                                                                return;

                                                             var item = new AtlasMapItem { Name = viewModel.AltasName};
                                                             // Only checked items contribute file names, in the
                                                             // order they appear in the dialog list.
                                                             item.FileNames.AddRange(viewModel.AtlasItems.Where(x=>x.IsChecked).Select(fn=>fn.FileName));
                                                             item.IsAvailable = IngitMapItemsHelper.CheckAvailable(item);

                                                             var mapItem = new BaseMapItemViewModel(item);
                                                             IngitMaps.Add(mapItem);
                                                             SubscribeToChangedEvent(mapItem);
                                                             // A new atlas always marks the settings as changed,
                                                             // unlike the constructor, which loads maps without
                                                             // setting IsChanged here.
                                                             IsChanged = true;
                                                          }
                                                       });
      }

      private void RemoveIngitMapExecute()
      {
         if(SelectedIngitMap == null)
            return;
         // After removal, IsChanged is set. The selection property is not reset here.
         IngitMaps.Remove(SelectedIngitMap);
         IsChanged = true;
      }

      private bool RemoveIngitMapCanExecute()
      {
         return SelectedIngitMap != null;
      }

      private void IngitAtlasEditCommandExecute()
      {
         
      }

      private void AddIngitMapExecute()
      {
         var dlg = new OpenFileDialog { DefaultExt = ".ingitmapconfig", Filter = "Ingit map config (.ingitmapconfig)|*.ingitmapconfig", Multiselect = true};
         var result = dlg.ShowDialog(System.Windows.Application.Current.MainWindow);
         // ShowDialog returns a nullable bool. GetValueOrDefault turns a null result into false,
         // so any result other than true returns without adding maps.
         if(result.GetValueOrDefault() == false)
            return;

         foreach (var fileName in dlg.FileNames)
         {
            // Each selected file becomes its own FileMapItem, named by
            // IngitMapItemsHelper.GetMapName. Selecting three files adds three entries.
            var item = new FileMapItem { FileName = fileName, Name = IngitMapItemsHelper.GetMapName(fileName)};
            item.IsAvailable = IngitMapItemsHelper.CheckAvailable(item);
            var mapItem = new BaseMapItemViewModel(item);
            IngitMaps.Add(mapItem);
            SubscribeToChangedEvent(mapItem);
         }

         // IsChanged is set only when at least one file was chosen.
         if (dlg.FileNames.Any())
            IsChanged = true;
      }
   }
}
