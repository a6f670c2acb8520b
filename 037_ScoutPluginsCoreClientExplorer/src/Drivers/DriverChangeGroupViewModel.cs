/*
 * Holds the state of a dialog that moves a set of drivers to another group: the drivers passed in,
 * the candidate groups and the chosen target. Header and footer settings are built once in the
 * constructor, and the footer holds Cancel and Save buttons. Save is enabled only while a target
 * is selected, and setting SelectedDriverGroup makes the command query this again. Either button
 * raises Completed, with true for Save and false for Cancel, and the listener reads DriversToMove
 * and SelectedDriverGroup itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Explorer.Properties;
namespace Scout.Plugins.Core.Client.Explorer.Drivers
{

  public class DriverChangeGroupViewModel : ViewModelBase, IDialog
  {
    public event EventHandler<DialogResultEventArgs>? Completed;

    private readonly DriverViewModel[]? _driversToMove;

    public DriverViewModel[]? DriversToMove => _driversToMove;
    public DelegateCommand SaveCommand;

    #region public ObservableCollection<DriverGroup> AvailableDriverGroup   > Property  
    private ObservableCollection<DriversGroupViewModel>? _availableDriverGroups;

    public ObservableCollection<DriversGroupViewModel>? AvailableDriverGroups
    {
      get
      {
        return _availableDriverGroups;
      }
      private set
      {
        _availableDriverGroups = value;
        RaisePropertyChanged(nameof(AvailableDriverGroups));
      }
    }
    #endregion

    #region public DriverGroup SelectedDriverGroup   > Property  
    /// <summary>
    /// Die Zielgruppe der Treibern, die verschoben werden sollen
    /// </summary>
    private DriversGroupViewModel? _selectedDriverGroup;

    /// <summary>
    /// A null target, as before any selection, keeps the Save button disabled.
    /// </summary>
    private bool CanSaveDriverGroup()
    {
      return _selectedDriverGroup != null;
    }

    public DriversGroupViewModel? SelectedDriverGroup
    {
      get
      {
        return _selectedDriverGroup;
      }
      set
      {
        _selectedDriverGroup = value;
        RaisePropertyChanged(nameof(SelectedDriverGroup));
        // Without this call the Save button would keep the enabled state it had before the
        // selection changed.
        SaveCommand.RaiseCanExecuteChanged();
      }
    }

    #endregion

    #region Constructors  

    public DriverChangeGroupViewModel(ICollection<DriversGroupViewModel> allGroups, DriverViewModel[] drivers)
    {
      _driversToMove = drivers;


      // The groups are copied into a new collection, so later changes to allGroups do not show in
      // this dialog.
      AvailableDriverGroups = new ObservableCollection<DriversGroupViewModel>(allGroups);

      _headerSettings = new DialogHeaderSettings(Resources.DriversModule_MoveDriver);

      // CanSaveDriverGroup reads the backing field, so the command is checked against the current
      // selection each time it is queried.
      SaveCommand = new DelegateCommand(SaveDriverGroup, CanSaveDriverGroup);

      ICommand cancelCommand = new DelegateCommand(Cancel);

      var buttons = new[]
      {
        DialogButton.CreateCancelButton(cancelCommand),
        DialogButton.CreateSaveButton(SaveCommand)
      };

      _footerSettings = new DialogFooterSettings(buttons);
    }
    #endregion

    #region Methods  

    /// <summary>
    /// Save driver group
    /// </summary>
    private void SaveDriverGroup()
    {
      // Only the result flag is passed, so the handler must take the target from
      // SelectedDriverGroup, and with no subscriber nothing happens.
      Completed?.Invoke(this, new DialogResultEventArgs(true));
    }

    /// <summary>
    /// Cancel driver group saving
    /// </summary>
    private void Cancel()
    {
      // A false result tells the listener that no move should be applied, even if a group was
      // selected.
      Completed?.Invoke(this, new DialogResultEventArgs(false));
    }

    #endregion


    #region IDialog implementation

    private DialogHeaderSettings _headerSettings;
    public DialogHeaderSettings HeaderSettings => _headerSettings;

    private DialogFooterSettings _footerSettings;
    public DialogFooterSettings FooterSettings => _footerSettings;


    #endregion
  }
}
