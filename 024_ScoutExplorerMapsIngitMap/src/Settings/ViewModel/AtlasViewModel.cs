/*
 * Backs a dialog for building an atlas from the files of one folder. Choosing a folder replaces
 * AtlasItems with one unchecked AtlasItemViewModel per top-level file whose extension equals
 * FileFilter. OkCommand is enabled only while at least one item is checked and AltasName is not
 * blank. Each change to the folder, the name or an item's IsChecked re-evaluates it. OK raises
 * Completed with true and Cancel with false, and the caller then reads AtlasItems and AltasName
 * from this instance.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Scout.Explorer.Maps.IngitMap.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;


namespace Scout.Explorer.Maps.IngitMap.Settings.ViewModel
{
   public class AtlasViewModel : ViewModelBase, IDialog
   {
      private string _mapsDirectory;
      private string _altasName;

      public string FileFilter { get; set; }
      public ObservableCollection<AtlasItemViewModel> AtlasItems { get; set; }
      public event EventHandler<DialogResultEventArgs> Completed;

      public string AltasName
      {
         get { return _altasName; }
         set
         {
            // A blank name keeps OK disabled, so every assignment re-evaluates OkCommand.
            _altasName = value;
            OkCommand.RaiseCanExecuteChanged();           
         }
      }

      public string MapsDirectory
      {
         get { return _mapsDirectory; }
         set
         {
            _mapsDirectory = value;
            RaisePropertyChanged(() => MapsDirectory);            
         }
      }

      public DelegateCommand CancelCommand { get; set; }
      public DelegateCommand OkCommand { get; set; }
      public DelegateCommand ShowOpenFileDialogCommand { get; set; }

      public DialogHeaderSettings HeaderSettings { get;
         private set; }

      public DialogFooterSettings FooterSettings { get;
         private set; }

      private void OnFinished(bool result)
      {
         // The handler is copied to a local before the null check, so the check and the call use
         // the same delegate.
         var handler = Completed;
         if(handler != null)
            handler(this, new DialogResultEventArgs(result));
      }

      public AtlasViewModel()
      {
         AtlasItems = new ObservableCollection<AtlasItemViewModel>();
         // This must run before the footer is built, because the OK and Cancel buttons take
         // OkCommand and CancelCommand and would otherwise receive null.
         InitCommands();
         HeaderSettings = new DialogHeaderSettings(Resources.AtlasControlAtlasCreation);
         var buttons = new[] { DialogButton.CreateOkButton(OkCommand, true), DialogButton.CreateCancelButton(CancelCommand, true) };
         FooterSettings = new DialogFooterSettings(buttons);
      }

      private void InitCommands()
      {
         CancelCommand = new DelegateCommand(() => OnFinished(false));
         ShowOpenFileDialogCommand = new DelegateCommand(OnShowOpenFileDialogCommandExecuted);
         OkCommand = new DelegateCommand(OkCommandExecuted, OkCanExecuteMethod);
      }

      private void OnShowOpenFileDialogCommandExecuted()
      {
         var fbd = new FolderBrowserDialog();
         var result = fbd.ShowDialog();
       
         if (result == DialogResult.OK)
         {
            MapsDirectory = fbd.SelectedPath;
            // Path.GetExtension returns the extension with its leading dot, so FileFilter must
            // include it, e.g. ".atlasconfig". The == comparison is ordinal and case-sensitive,
            // and subfolders are not searched. The query is lazy until ToList below.
            var fileNames = Directory.EnumerateFiles(MapsDirectory).Where(x=>Path.GetExtension(x) == FileFilter).Select(x => new AtlasItemViewModel(x, false));

            var items = fileNames.ToList();
            // Handlers are detached before the list is cleared, so discarded items no longer
            // re-evaluate OkCommand.
            foreach (var item in AtlasItems)
            {
               item.PropertyChanged -= OnAtlasItemsProppertyChanged;
            }
            AtlasItems.Clear();
            
            if (items.Any())
            {
               foreach (var item in items)
               {
                  AtlasItems.Add(item);
                  item.PropertyChanged += OnAtlasItemsProppertyChanged;
               }
            }
            // All reloaded items start unchecked, so after a new folder is chosen OK becomes
            // disabled until something is checked.
            OkCommand.RaiseCanExecuteChanged();
         }         
      }

      private void OnAtlasItemsProppertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         // Only IsChecked changes affect whether OK can run, so other item notifications are
         // ignored.
         if(e.PropertyName == GetPropertyName(()=>((AtlasItemViewModel)sender).IsChecked))
            OkCommand.RaiseCanExecuteChanged();
      }

      private bool OkCanExecuteMethod()
      {
         // Example: three items with none checked and the name "North" gives false. Checking one
         // item makes it true, and clearing the name back to spaces makes it false again.
         var result = AtlasItems.Any(x => x.IsChecked) && !string.IsNullOrWhiteSpace(AltasName);

         return result;
      }

      private void OkCommandExecuted()
      {
         OnFinished(true);
      }
   }
}
