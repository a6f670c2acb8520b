/*
 * Backs a dialog for managing unit icon sets: adding, renaming and removing sets, loading images
 * into a shared icon pool, and assigning pool icons to the four slots of the selected set. The
 * constructor keeps the caller's two collections as they are, so every addition and removal made
 * here changes them directly. It also subscribes to each set's PropertyChanged so that moving to
 * another slot clears the current icon choice. Choosing an icon writes it into the selected set at
 * that set's SelectedIndex, but only for a non-default set. FinishCommand drops those
 * subscriptions and raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;

namespace Scout.Explorer.Modules.Units.UnitInformation.Icons
{
    public class UnitIconSetManagerViewModel : ViewModelBase, IDialog
    {
        ObservableCollection<UnitIconSetViewModel> _UnitIconSets;
        public ObservableCollection<UnitIconSetViewModel> UnitIconSets
        {
            get { return _UnitIconSets; }
            private set
            {
                _UnitIconSets = value;
            }
        }

        ObservableCollection<IconViewModel> _Icons;
        public ObservableCollection<IconViewModel> Icons
        {
            get { return _Icons; }
            private set
            {
                _Icons = value;
            }
        }


        private UnitIconSetViewModel _selectedUnitIconSet;

        public UnitIconSetViewModel SelectedUnitIconSet
        {
            get => _selectedUnitIconSet;
            set
            {
                // On a real change, the new set's slot index is reset to 0. The four commands then
                // re-query CanExecute, since their enabled state depends on which set is selected.
                if (_selectedUnitIconSet != value)
                {
                    _selectedUnitIconSet = value;
                    if (_selectedUnitIconSet != null)
                    {
                        _selectedUnitIconSet.SelectedIndex = 0;
                    }
                    RaisePropertyChanged("SelectedUnitIconSet");
                    RenameIconSetCommand.RaiseCanExecuteChanged();
                    RemoveIconSetCommand.RaiseCanExecuteChanged();

                    ChooseIconCommand.RaiseCanExecuteChanged();
                    RemoveIconCommand.RaiseCanExecuteChanged();
                }

            }
        }

        private int _selectedIndex;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// True only when a set is selected and it is not the default set. It is the CanExecute of
        /// ChooseIconCommand and also guards the SelectedIcon setter.
        /// </summary>
        public bool CanEditIconList()
        {
            return SelectedUnitIconSet != null && !SelectedUnitIconSet.IsDefault;
        }

        
        private IconViewModel _selectedIcon;

        public IconViewModel SelectedIcon
        {
            get => _selectedIcon;
            set
            {
                // With no editable set selected, the assignment is dropped. The field keeps its
                // old value and no change notification is raised.
                if (_selectedIcon == value || !CanEditIconList())
                {
                    return;
                }
                _selectedIcon = value;
                var idx = SelectedUnitIconSet.SelectedIndex;

                if (idx >= 0)
                {
                    // Maps the slot index to an icon type, for example 2 gives StoppedIcon. Any
                    // other non-negative index keeps MovingIcon but is still used as the slot
                    // position.
                    var iconType = IconType.MovingIcon;
                    switch (idx)
                    {
                        case 0:
                            iconType = IconType.MovingIcon;
                            break;

                        case 1:
                            iconType = IconType.MovingSelectedIcon;
                            break;

                        case 2:
                            iconType = IconType.StoppedIcon;
                            break;

                        case 3:
                            iconType = IconType.StoppedSelectedIcon;
                            break;
                    }

                    // Replaces the whole container at the slot rather than mutating it, then
                    // assigns the slot index again.
                    SelectedUnitIconSet.Icons[idx] = new IconContainerViewModel
                    {
                        Icon = _selectedIcon,
                        IconType = iconType
                    };
                    SelectedUnitIconSet.SelectedIndex = idx;
                }
                RaisePropertyChanged("SelectedIcon");
                RaisePropertyChanged("SelectedUnitIconSet");
                IsChanged = true;

                RemoveIconCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand FinishCommand { get; set; }

        public DelegateCommand AddIconSetCommand { get; private set; }

        public DelegateCommand RenameIconSetCommand { get; private set; }

        public DelegateCommand RemoveIconSetCommand { get; private set; }

        public DelegateCommand ChooseIconCommand { get; private set; }

        public DelegateCommand RemoveIconCommand { get; private set; }

        public UnitIconSetManagerViewModel(ObservableCollection<UnitIconSetViewModel> iconSets, ObservableCollection<IconViewModel> allIcons)
        {
            Icons = allIcons;
            UnitIconSets = iconSets;

            // Sets added later are subscribed in OnAddIconSet, and FinishCommandExecute
            // unsubscribes the sets still in the list.
            foreach (var iconSet in UnitIconSets)
            {
                iconSet.PropertyChanged += SelectedIconChanged;
            }

            FinishCommand = new DelegateCommand(FinishCommandExecute);
            AddIconSetCommand = new DelegateCommand(OnAddIconSet);
            RenameIconSetCommand = new DelegateCommand(OnRenameIconSet, CanModify);
            RemoveIconSetCommand = new DelegateCommand(OnRemoveIconSet, CanModify);
            ChooseIconCommand = new DelegateCommand(OnChooseIcon, CanEditIconList);
            RemoveIconCommand = new DelegateCommand(OnRemoveIcon, CanRemoveIcon);

            HeaderSettings = new DialogHeaderSettings(Resources.UnitIconSetManager_Title);
            FooterSettings = new DialogFooterSettings(
                new []
                {
                    new DialogButton
                    {
                        Command = RemoveIconCommand,
                        Icon = new DialogIcon(new Uri("../Images/Delete.png", UriKind.Relative), 16, 16),
                        Text = Resources.UnitIconSetManager_RemoveIconCommand,
                        Width = 150
                    },
                    new DialogButton
                    {
                        Command = ChooseIconCommand,
                        Icon = new DialogIcon(new Uri("../Images/Icons/icon_add.png", UriKind.Relative), 16, 16),
                        Text = Resources.UnitIconSetManager_LoadIconCommand,
                        Width = 150
                    },
                    DialogButton.CreateOkButton(FinishCommand, true)
                });
        }

        /// <summary>
        /// Clears the backing field directly instead of going through the SelectedIcon setter.
        /// Going through the setter would write null into the newly chosen slot of the set.
        /// </summary>
        private void SelectedIconChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIndex")
            {
                _selectedIcon = null;
                RaisePropertyChanged("SelectedIcon");
            }
        }

        /// <summary>
        /// Same rule as CanEditIconList: a selected, non-default set. It gates renaming and
        /// removing, so the default set can be neither renamed nor removed through the commands.
        /// </summary>
        private bool CanModify()
        {
            return SelectedUnitIconSet != null && !SelectedUnitIconSet.IsDefault;
        }

        private void OnAddIconSet()
        {
            ApplyIconSetName(name =>
            {
                // Passes the first existing set, or null when the list is empty, along with the
                // new name.
                var newIconSet = new UnitIconSetViewModel(name, UnitIconSets.FirstOrDefault());
                newIconSet.PropertyChanged += SelectedIconChanged;
                UnitIconSets.Add(newIconSet);
                // Selecting the new set resets its slot index to 0 and refreshes the command
                // states.
                SelectedUnitIconSet = newIconSet;
            });
        }

        private void OnRenameIconSet()
        {
            ApplyIconSetName(name =>
            {
                SelectedUnitIconSet.Name = name;
            }, SelectedUnitIconSet.Name);
        }

        /// <summary>
        /// Prompts for a name and hands it to the action only if it is non-empty and unused. A null
        /// or empty answer is silently ignored. A name that matches oldName is allowed, so renaming
        /// "A" to "A" passes, while renaming "A" to an existing "B" shows an error. When adding,
        /// oldName is null, so any match is rejected.
        /// </summary>
        private void ApplyIconSetName(Action<string> useIconSetNameAction, string oldName = null)
        {
            DialogHelper.ShowPrompt(Resources.UnitIconSetManager_IconSetNameLabel, name =>
            {
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }
                if (UnitIconSets.Any(item => item.Name == name && item.Name != oldName))
                {
                    DialogHelper.ShowMessage(Resources.UnitIconSetManager_SameIconSetExistsError);
                    return;
                }
                useIconSetNameAction?.Invoke(name);
            }, string.Empty, oldName);
        }

        private void OnRemoveIconSet()
        {
            if (SelectedUnitIconSet != null)
            {
                UnitIconSets.Remove(SelectedUnitIconSet);
            }

            // Selects the first remaining set, or null when the list is now empty, which disables
            // the set-dependent commands.
            SelectedUnitIconSet = UnitIconSets.FirstOrDefault();
        }

        private void OnChooseIcon()
        {
            DialogHelper.ShowLoadFileDialog(LoadFileSettings.Image, bytes =>
            {
                BitmapImage bi;
                try
                {
                    // A decoding failure is shown to the user as its message and nothing is added
                    // to the pool. The bitmap is used only to read its pixel size, and the raw
                    // bytes are what gets stored.
                    bi = CreateImageSource(bytes);
                }
                catch (Exception ex)
                {
                    DialogHelper.ShowMessage(ex.Message);
                    return;
                }

                double cw = bi.PixelWidth;
                double ch = bi.PixelHeight;

                // Caps the longer side at 50 while keeping the aspect ratio. For example, 200x100
                // gives aspect 2, so the result is 50x25, and 80x160 gives aspect 0.5, so the
                // result is 25x50. A square 100x100 takes the else branch and becomes 50x50.
                // Images of 50 or less on both sides keep their pixel size.
                if (cw > 50 || ch > 50)
                {
                    var aspect = cw / ch;

                    if (cw > ch)
                    {
                        cw = 50;
                        ch = cw / aspect;
                    }
                    else
                    {
                        ch = 50;
                        cw = ch * aspect;
                    }
                }

                Icons.Add(new IconViewModel(bytes, cw, ch));
            });
        }

        /// <summary>
        /// With null data, it returns a new BitmapImage that was never initialized. OnLoad decodes
        /// all pixels during EndInit, so the stream can be disposed right after. Freeze then makes
        /// the image immutable and usable from other threads.
        /// </summary>
        public static BitmapImage CreateImageSource(byte[] imageData)
        {
            var bitmapImage = new BitmapImage();
            if (imageData != null)
            {
                using (var sr = new MemoryStream(imageData))
                {
                    sr.Seek(0, SeekOrigin.Begin);

                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = sr;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }

            }
            return bitmapImage;
        }		

        /// <summary>
        /// Removes the selected icon from the pool. If an editable set is selected and an icon was
        /// chosen, the null assignment that follows also writes a container holding no icon into
        /// the current slot. With the default set selected, the setter returns early and the field
        /// keeps the removed icon.
        /// </summary>
        private void OnRemoveIcon()
        {
            Icons.Remove(SelectedIcon);
            SelectedIcon = null;
        }

        /// <summary>
        /// Always true, so the remove button is never disabled by this check.
        /// </summary>
        public bool CanRemoveIcon()
        {
            return true;
        }

        #region IDialog implementation

        /// <summary>
        /// Unsubscribes only the sets still in the list, then reports a positive result to whoever
        /// listens to Completed.
        /// </summary>
        void FinishCommandExecute()
        {
            foreach (var iconSet in UnitIconSets)
            {
                iconSet.PropertyChanged -= SelectedIconChanged;
            }
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }
        #endregion
    }
}
