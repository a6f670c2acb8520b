/*
 * Backs a dialog for building an atlas. The user picks a folder, and each file whose extension
 * equals FileFilter becomes a checkable item. OK is enabled only when at least one item is checked
 * and an atlas name is given. OK and Cancel both end the dialog through Completed, carrying true
 * or false, so the caller learns the outcome from that event.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Scout.Explorer.Maps.CityGuideMap.Properties;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas
{
    public class AtlasViewModel : Scout.Infrastructure.Client.ViewModelBase,  IDialog
    {
        private string _mapsDirectory;
        private string _altasName;


        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }
        public string FileFilter
        {
            get;
            set;
        }
        public ObservableCollection<AtlasItemViewModel> AtlasItems { get; set; }

        /// <summary>
        /// The setter re-checks whether OK can run, because the name is part of OkCanExecuteMethod.
        /// </summary>
        public string AltasName
        {
            get
            {
                return _altasName;
            }

            set
            {
                _altasName = value;

                OkCommand.RaiseCanExecuteChanged();
            }
        }


        public string MapsDirectory
        {
            get
            {
                return _mapsDirectory;
            }
            set
            {
                _mapsDirectory = value;

                RaisePropertyChanged("MapsDirectory");
            }
        }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand OkCommand { get; set; }

        public DelegateCommand ShowOpenFileDialogCommand { get; set; }

        private void OnFinished(bool result)
        {
            // Copying the handler to a local first means the null check and the call use the same
            // delegate, even if a subscriber is removed in between.
            EventHandler<DialogResultEventArgs> handler = Completed;
            if (handler != null)
                handler(this, new DialogResultEventArgs(result));
        }

        public AtlasViewModel()
        {
            AtlasItems = new ObservableCollection<AtlasItemViewModel>();

            InitCommands();

            HeaderSettings = new DialogHeaderSettings(Resources.AtlasControlAtlasCreation);

            // OkCommand must already exist here, so InitCommands has to run before the footer is
            // built.
            FooterSettings = new DialogFooterSettings(new[] { DialogButton.CreateOkButton(OkCommand, true), DialogButton.CreateCancelButton(CancelCommand, true) });
        }

        private void InitCommands()
        {
            CancelCommand = new DelegateCommand(() => OnFinished(false));

            OkCommand = new DelegateCommand(OkCommandExecuted, OkCanExecuteMethod);

            ShowOpenFileDialogCommand = new DelegateCommand(OnShowOpenFileDialogCommandExecuted);
        }

        private void OnShowOpenFileDialogCommandExecuted()
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            // If the dialog is cancelled, nothing changes: the directory and the item list stay as
            // they were.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                MapsDirectory = folderBrowserDialog.SelectedPath;

                // Path.GetExtension includes the leading dot, and the comparison is exact, so
                // FileFilter must be written like ".map" with matching case. If FileFilter is
                // null, no file matches and the list ends up empty.
                var newAtlasItems = Directory.EnumerateFiles(MapsDirectory).Where(x => Path.GetExtension(x) == FileFilter).Select(x => new AtlasItemViewModel(x, false)).ToList();

                // Handlers are detached from the old items before they are dropped, so discarded
                // items stop raising OK re-checks.
                foreach (AtlasItemViewModel atlasItemViewModel in AtlasItems)
                {
                    atlasItemViewModel.PropertyChanged -= OnAtlasItemsProppertyChanged;
                }

                AtlasItems.Clear();

                if (newAtlasItems.Any())
                {

                    foreach (var atlasItemViewModel in newAtlasItems)
                    {
                        AtlasItems.Add(atlasItemViewModel);

                        atlasItemViewModel.PropertyChanged += OnAtlasItemsProppertyChanged;
                    }
                }

                // The list may have lost every checked item, so OK's state must be re-checked even
                // when the new folder has no matching files.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        void OnAtlasItemsProppertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the check state affects whether OK can run.
            if (e.PropertyName == "IsChecked")
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private bool OkCanExecuteMethod()
        {
            return AtlasItems.Any(x => x.IsChecked) && !string.IsNullOrWhiteSpace(AltasName);
        }

        private void OkCommandExecuted()
        {
            OnFinished(true);
        }
    }
}
