/*
 * Runs a dialog for editing one unit group's name, icon set and member units. The constructor
 * copies the selected group's name, units and icon set into editable properties and collections.
 * It builds the list of units that can still be added from the first entry of the groups array.
 * Add and Remove move the selected unit between the two lists, and each selection change refreshes
 * command availability and the button images. OK checks the name against the other groups and then
 * raises Completed with true, and Cancel raises it with false; nothing here writes the edits back
 * to Group.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Explorer.Modules.Units.UnitInformation.Icons;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
  public class UnitGroupEditorViewModel : ViewModelBase, IDialog
  {
    public ObservableCollection<UnitIconSetViewModel> UnitIconSets { get; set; }

    private UnitIconSetViewModel _selectedUnitIconSet;

    public UnitIconSetViewModel SelectedUnitIconSet
    {
      get { return _selectedUnitIconSet; }
      set
      {
        // A repeated non-null value is ignored, but null assigned over null still raises the
        // change and sets IsChanged, so the constructor's own assignment also marks the dialog as
        // changed.
        if (_selectedUnitIconSet != null && _selectedUnitIconSet == value)
          return;
        _selectedUnitIconSet = value;
        RaisePropertyChanged("SelectedUnitIconSet");
        IsChanged = true;
      }
    }

    public UnitGroupViewModel Group { get; private set; }

    private string _name;
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        _name = value;
        // OkCommand must exist before the first assignment, which is why the constructor creates
        // the commands before setting Name.
        OkCommand.RaiseCanExecuteChanged();
        RaisePropertyChanged("Name");
      }
    }

    public ObservableCollection<UnitViewModel> AllUnits { get; private set; }
    public ObservableCollection<UnitViewModel> GroupUnits { get; private set; }

    private UnitViewModel _currentFromAllUnits;
    public UnitViewModel CurrentFromAllUnits
    {
      get { return _currentFromAllUnits; }
      set
      {
        _currentFromAllUnits = value;
        RaisePropertyChanged("CurrentFromAllUnits");
        UpdateAddRemoveCanExecute();
      }
    }

    private UnitViewModel _currentFromGroupUnits;
    public UnitViewModel CurrentFromGroupUnits
    {
      get { return _currentFromGroupUnits; }
      set
      {
        _currentFromGroupUnits = value;
        RaisePropertyChanged("CurrentFromGroupUnits");
        UpdateAddRemoveCanExecute();
      }
    }

    private UnitGroupViewModel[] _groups;
    private UnitGroupViewModel[] Groups
    {
      get { return _groups; }
      set { _groups = value; }
    }

    public UnitGroupEditorViewModel(UnitGroupViewModel selectedGroup, UnitGroupViewModel[] groups, ObservableCollection<UnitIconSetViewModel> unitIconSets)
    {
      _addEnabledImageUri = new Uri(@"pack://application:,,,/Scout.Explorer.Modules.Units;component/Res/Utilities_add_enabled.png", UriKind.RelativeOrAbsolute);
      _addDisabledImageUri = new Uri(@"pack://application:,,,/Scout.Explorer.Modules.Units;component/Res/Utilities_add_disabled.png", UriKind.RelativeOrAbsolute);
      _removeEnabledImageUri = new Uri(@"pack://application:,,,/Scout.Explorer.Modules.Units;component/Res/Utilities_remove_enabled.png", UriKind.RelativeOrAbsolute);
      _removeDisabledImageUri = new Uri(@"pack://application:,,,/Scout.Explorer.Modules.Units;component/Res/Utilities_remove_disabled.png", UriKind.RelativeOrAbsolute);
      AddCommand = new DelegateCommand(AddCommandExecute, AddCommandCanExecute);
      RemoveCommand = new DelegateCommand(RemoveCommandExecute, RemoveCommandCanExecute);
      // OK is enabled for any non-empty name, including whitespace-only names, which OnOk then
      // silently ignores.
      OkCommand = new DelegateCommand(OnOk, () => !String.IsNullOrEmpty(Name));
      CancelCommand = new DelegateCommand(() => RaiseCompletedEvent(false));

      DialogButton[] buttons = { DialogButton.CreateOkButton(OkCommand, true), DialogButton.CreateCancelButton(CancelCommand, true) };
      FooterSettings = new DialogFooterSettings(buttons);
      // selectedGroup is dereferenced here, so a null group throws before the Group checks used by
      // the commands could apply.
      HeaderSettings = new DialogHeaderSettings(String.Format("{0}: {1}", Resources.UnitGroupEditor_Title, selectedGroup.Name));

      Group = selectedGroup;
      Groups = groups;

      Name = Group.Name;
      GroupUnits = new ObservableCollection<UnitViewModel>(Group.Units);
      // The first group is treated as the pool of all units; for example, if it holds A, B and C
      // and the edited group holds B, AllUnits starts as A and C. Except uses default equality and
      // drops duplicates.
      var unitRoot = Groups.FirstOrDefault();
      AllUnits = unitRoot == null
        ? new ObservableCollection<UnitViewModel>()
        : new ObservableCollection<UnitViewModel>(unitRoot.Units.Except(Group.Units));
      UnitIconSets = unitIconSets;
      // Selects the icon set whose Id matches the group's, or null when none matches.
      SelectedUnitIconSet = UnitIconSets.FirstOrDefault(item => item.Id == Group.UnitIconSetId);
    }
    public DelegateCommand AddCommand { get; private set; }
    public DelegateCommand RemoveCommand { get; private set; }
    public DelegateCommand OkCommand { get; private set; }
    public DelegateCommand CancelCommand { get; private set; }

    /// <summary>
    /// Called on "Ok".  
    /// </summary>
    private void OnOk()
    {
      var groupName = Name;
      if (string.IsNullOrWhiteSpace(groupName))
        return;
      //do not save unit group, when the name is already exist in unit group collection
      if (Groups.Any(g => g != Group && g.Name.ToLower().Equals(groupName.ToLower())))
      {
        DialogHelper.ShowAlertMessage(Resources.UnitsDictionary_GroupNameAlreadyExist, null);
        return;
      }
      RaiseCompletedEvent(true);
    }

    private void AddCommandExecute()
    {
      if (Group == null)
        return;
      var unit = CurrentFromAllUnits;
      if (unit == null)
        return;
      // CurrentFromAllUnits is read again after each move, so the loop runs until that property
      // becomes null and moves whatever unit it holds on each pass.
      while (unit != null)
      {
        AllUnits.Remove(unit);
        GroupUnits.Add(unit);
        unit = CurrentFromAllUnits;
      }
      // Refreshes both commands and both image URIs after the lists have changed.
      UpdateAddRemoveCanExecute();
    }
    private bool AddCommandCanExecute()
    {
      return Group != null && CurrentFromAllUnits != null;
    }

    /// <summary>
    /// The view reads this to choose the enabled or disabled image, and UpdateAddRemoveCanExecute
    /// raises its change notification.
    /// </summary>
    public Uri AddImageUri
    {
      get
      {
        if (!AddCommandCanExecute())
          return _addDisabledImageUri;
        return _addEnabledImageUri;
      }
    }

    private void RemoveCommandExecute()
    {
      if (Group == null)
        return;
      var unit = CurrentFromGroupUnits;
      if (unit == null)
        return;
      // This mirrors AddCommandExecute in the other direction and ends the same way, only once
      // CurrentFromGroupUnits reads null.
      while (unit != null)
      {
        GroupUnits.Remove(unit);
        AllUnits.Add(unit);
        unit = CurrentFromGroupUnits;
      }
      UpdateAddRemoveCanExecute();
    }
    private bool RemoveCommandCanExecute()
    {
      return Group != null && CurrentFromGroupUnits != null;
    }

    public Uri RemoveImageUri
    {
      get
      {
        if (!RemoveCommandCanExecute())
          return _removeDisabledImageUri;
        return _removeEnabledImageUri;
      }
    }

    private void UpdateAddRemoveCanExecute()
    {
      AddCommand.RaiseCanExecuteChanged();
      RemoveCommand.RaiseCanExecuteChanged();
      RaisePropertyChanged("AddImageUri");
      RaisePropertyChanged("RemoveImageUri");
    }

    /// <summary>
    /// Only the Name column is validated, and an empty or null name returns the shared empty-field
    /// message; every other column returns an empty string, meaning no error.
    /// </summary>
    public override string this[string columnName]
    {
      get
      {
        if (columnName == "Name" && string.IsNullOrEmpty(Name))
          return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
        return string.Empty;
      }
    }

    /// <summary>
    /// These pack URIs are fixed in the constructor and only chosen between by AddImageUri and
    /// RemoveImageUri.
    /// </summary>
    private readonly Uri _addEnabledImageUri;
    private readonly Uri _addDisabledImageUri;
    private readonly Uri _removeEnabledImageUri;
    private readonly Uri _removeDisabledImageUri;

    #region - IDialog -
    /// <summary>
    /// The <see cref="Completed" /> event.
    /// </summary>
    public event EventHandler<DialogResultEventArgs> Completed;
    /// <summary>
    /// Raises the <see cref="Completed" /> event with the given <paramref name="isOk" /> result.
    /// </summary>
    /// <param name="isOk">The dialog result.</param>
    private void RaiseCompletedEvent(bool isOk)
    {
      // The handler is copied to a local so a subscriber removed between the null check and the
      // call cannot cause a null invocation.
      var handler = Completed;
      if (handler != null)
        handler(this, new DialogResultEventArgs(isOk));
    }

    public DialogHeaderSettings HeaderSettings { get; private set; }
    public DialogFooterSettings FooterSettings { get; private set; }
    #endregion - IDialog -
  }
}
