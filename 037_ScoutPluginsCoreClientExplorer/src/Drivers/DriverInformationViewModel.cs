/*
 * Backs an editor for one driver's details: it wraps a DriverViewModel and exposes its fields as
 * bindable properties whose setters write through to the driver, raise change notifications and
 * set IsChanged. Construction builds the class and category pick lists and creates the photo
 * commands. It then blocks while the driver group's assigned scopes are read from the drivers
 * repository and validation masks are requested for those scopes. Masks delivered to
 * OnMasksReceived feed the column indexer, which checks name, phone and email values against
 * regular expressions. Category check boxes are folded back into the driver's flag value, and
 * photo load and delete replace the driver's photo bytes and refresh the delete button's
 * visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.ObjectOperations;


namespace Scout.Plugins.Core.Client.Explorer.Drivers
    {
    /// <summary>
    /// Information about driver
    /// </summary>
    public class DriverInformationViewModel : ViewModelBase
        {
        /// <summary>
        /// The wrapped driver; every field property reads and writes through it, and each setter
        /// does nothing while it is null.
        /// </summary>
        private DriverViewModel _driver;

        /// <summary>
        /// Mask sets used by IsValidField; stays null until OnMasksReceived fills it from the
        /// values of the received dictionary.
        /// </summary>
        private List<FieldValidationCustomData> _fieldValidationCustomData;

        /// <summary>
        /// Scope ids of the driver's group, filled by SetAssignedScopes; left null when no drivers
        /// repository is available, and an empty array when the repository returns no result.
        /// </summary>
        private int[] _assignedScopes;

        /// <summary>
        /// Created once in the constructor; their can-execute checks depend on the driver, its
        /// photo and the server connection, so InvalidateCommands must run after any of these
        /// change.
        /// </summary>
        private readonly DelegateCommand _loadImageCommand;
        private readonly DelegateCommand _deletePhotoCommand;

        /// <summary>
        /// Current driver
        /// </summary>
        public DriverViewModel Driver
            {
            get { return _driver; }
            set 
                {
                _driver = value;
                // Raised on every assignment, including the one in the constructor, so bindings to
                // nested driver members re-read their values.
                RaisePropertyChanged(PropertyName(x => x.Driver));
                }
            }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="driver">Current driver</param>
        public DriverInformationViewModel(DriverViewModel driver)
            {
            // Assigned before the category list is built, because BuildDriverCategoriesList reads
            // the driver's current flags to preset each check box.
            Driver = driver;

            _driverClasses = BuildDriverClassesList();

            _driverCategories = BuildDriverCategoriesList(Driver);            

            _loadImageCommand = new DelegateCommand(LoadImage, CanLoadImage);

            _deletePhotoCommand = new DelegateCommand(DeletePhoto, CanDeletePhoto);

            // Forces bindings to query CanLoadImage and CanDeletePhoto once the commands exist.
            InvalidateCommands();

            // Blocks the constructor until the scopes task finishes, so that _assignedScopes is
            // set before it is passed on in the next step.
            SetAssignedScopes(driver).Wait();

            // Also blocks until the request task completes; the masks themselves arrive through
            // the OnMasksReceived callback.
            DriversModel.Instance.RequestMasks(_assignedScopes, OnMasksReceived).Wait();
            }

        private Task SetAssignedScopes(DriverViewModel driver)
            {
            // Runs the repository call on a task-factory thread; the caller waits on the returned
            // task.
            return Task.Factory.StartNew(() =>
                {
                    var repository = RepositoryController.Instance?.GetRepository<IDriversRepository>();
                    if (repository != null)
                        {
                        var result = repository.GetAssignedScopes(new ObjectIdRequest(driver.GroupId));
                        // A missing result becomes an empty scope list rather than null.
                        _assignedScopes = result?.AssignedScopes ?? new int[0];
                        }
                });           
            }

        #region Drivers Classes

        private readonly DriverClassViewModel[] _driverClasses;

        /// <summary>
        /// Collection of available driver classes
        /// </summary>
        public DriverClassViewModel[] AvailableDriverClasses
            {
            get
                {
                return _driverClasses;
                }
            }


        /// <summary>
        /// Produces one DriverClassViewModel per DriverClass enum value, in the order
        /// Enum.GetValues returns them.
        /// </summary>
        private DriverClassViewModel[] BuildDriverClassesList()
            {
            var driverClasses = new List<DriverClassViewModel>();

            var driverClassArray = Enum.GetValues(typeof(DriverClass));
            for (int i = 0; i < driverClassArray.Length; i++)
                {
                driverClasses.Add(new DriverClassViewModel((DriverClass) driverClassArray.GetValue(i)));
                }
            return driverClasses.ToArray();            
            }

        #endregion // Drivers Classes

        #region Drivers Categories

        private readonly DriverCategoryViewModel[] _driverCategories;

        /// <summary>
        /// Collection of available driver categories
        /// </summary>
        public DriverCategoryViewModel[] AvailableDriverCategories
            {
            get
                {
                return _driverCategories;
                }
            }

        /// <summary>
        /// Creates one check box model per DriverCategory value, checked when the driver's flags
        /// share a bit with that value; with a null driver every box starts unchecked.
        /// </summary>
        private DriverCategoryViewModel[] BuildDriverCategoriesList(DriverViewModel driver)
            {
            var driverCategories = new List<DriverCategoryViewModel>();
            var categories = Enum.GetValues(typeof(DriverCategory)).Cast<DriverCategory>();
            foreach (var category in categories)
                {
                // Example: with Category = A | C, the A and C entries start checked and B does
                // not. A member whose value is 0 never starts checked, because x & 0 is always 0.
                var categoryViewModel = new DriverCategoryViewModel(category, driver != null && (driver.Category & category) != 0);
                driverCategories.Add(categoryViewModel);

                // Removing before adding leaves exactly one handler attached to each entry.
                categoryViewModel.PropertyChanged -= OnCategoryPropertyChanged;
                categoryViewModel.PropertyChanged += OnCategoryPropertyChanged;
                }
            return driverCategories.ToArray();
            }

        private void OnCategoryPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
            // Reacts only to check state changes, and ignores them while no driver is set.
            if (e.PropertyName == nameof(DriverCategoryViewModel.IsChecked) && Driver != null)
                {
                // Rebuilds the whole flag value from every checked entry, starting from the zero
                // value. Example: with B and C checked the result is B | C; with none checked it
                // is default(DriverCategory).
                Driver.Category = AvailableDriverCategories.Where(category => category.IsChecked).Aggregate(default(DriverCategory), (current, category) => current | category.Category);
                }
            }

        #endregion // Drivers Categories

        #region Validate

        /// <summary>
        /// Implementation of Validatable interface
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public override string this[string columnName]
            {
            // Returns the warning for the named property when its value fails its mask, otherwise
            // an empty string. Both phone properties share the PhoneNumber mask, and property
            // names not listed here always pass.
            get
                {
                string warningMessage;

                if (columnName == PropertyName(x => x.LastName) && !IsValidField(DriverField.LastName, LastName, out warningMessage))
                    {
                    return warningMessage;
                    }

                if (columnName == PropertyName(x => x.FirstName) && !IsValidField(DriverField.FirstName, FirstName, out warningMessage))
                    {
                    return warningMessage;
                    }

                if (columnName == PropertyName(x => x.PatronimicName) && !IsValidField(DriverField.PatronymicName, PatronimicName, out warningMessage))
                    {
                    return warningMessage;
                    }

                if (columnName == PropertyName(x => x.MainPhoneNumber) && !IsValidField(DriverField.PhoneNumber, MainPhoneNumber, out warningMessage))
                    {
                    return warningMessage;
                    }

                if (columnName == PropertyName(x => x.AdditionalPhoneNumber) && !IsValidField(DriverField.PhoneNumber, AdditionalPhoneNumber, out warningMessage))
                    {
                    return warningMessage;
                    }

                if (columnName == PropertyName(x => x.Email) && !IsValidField(DriverField.Email, Email, out warningMessage))
                    {
                    return warningMessage;
                    }

                // Reached when the column is unvalidated or its value passed, including when
                // IsValidField fails with no warning text.
                return string.Empty;
                }
            }


        /// <summary>
        /// Walks the mask sets in list order. The first set that does not check this field makes
        /// the value valid at once. A set that checks the field and matches makes it valid. A set
        /// that checks it and does not match records its warning and moves on to the next set.
        /// Example with sets [A, B]: if A checks the field and fails, the result depends on B. If
        /// both check it and fail, the result is false with B's warning.
        /// </summary>
        private bool IsValidField(DriverField driverField, string actualValue, out string warningMessage)
            {
            bool isValid = false;
            warningMessage = string.Empty;
            // Null is matched as an empty string, so a mask that accepts an empty string also
            // accepts a missing value.
            if (actualValue == null)
                {
                actualValue = string.Empty;
                }
            // With an empty list the loop never runs, so the result is false with an empty
            // warning, and the indexer then returns an empty string.
            foreach (var customizableMask in _fieldValidationCustomData)
                {
                if (customizableMask.DriverFieldValidationCustomData.IsFieldChecked(driverField))
                    {
                    // A new Regex is built from the mask text on every call; IsMatch succeeds on a
                    // match anywhere in the value unless the mask itself anchors it.
                    Regex regex = new Regex(customizableMask.DriverFieldValidationCustomData.GetMask(driverField));
                    if (!regex.IsMatch(actualValue))
                        {
                        warningMessage = customizableMask.DriverFieldValidationCustomData.GetWarningMessage(driverField);
                        continue;
                        }
                    isValid = true;
                    break;
                    }
                // Reached only when this mask set does not check the field, which ends the search
                // as valid.
                isValid = true;
                break;
                }
            return isValid;
            }

        /// <summary>
        /// The name of the member in an expression such as <c>x => x.Driver</c>.
        /// </summary>
        private static string PropertyName<T>(Expression<Func<DriverInformationViewModel, T>> propertyExpression)
            {
            // Turns a lambda such as x => x.LastName into the name passed to change notifications
            // and compared in the validation indexer.
            return NotifyTokens.MemberName(propertyExpression);
            }
        #endregion


        #region LoadImage

        /// <summary>
        /// Load image command.
        /// </summary>
        public DelegateCommand LoadImageCommand
            {
            get { return _loadImageCommand; }
            }

        /// <summary>
        /// Delete photo command
        /// </summary>
        public DelegateCommand DeletePhotoCommand
            {
            get { return _deletePhotoCommand; }
            }

        /// <summary>
        /// Invalidate all commands.
        /// </summary>
        private void InvalidateCommands()
            {
            // Both commands' availability depends on state that changes outside them (connection,
            // driver, photo), so they are refreshed together.
            LoadImageCommand.RaiseCanExecuteChanged();
            DeletePhotoCommand.RaiseCanExecuteChanged();
            }
        /// <summary>
        /// Load image.
        /// </summary>
        private void LoadImage()
            {
            // Opens the file dialog with image settings; the chosen file's bytes reach
            // OnPhotoLoaded.
            DialogHelper.ShowLoadFileDialog(LoadFileSettings.Image, OnPhotoLoaded);
            }

        /// <summary>
        /// Load image check condition.
        /// </summary>
        /// <returns>True - load image available, false - otherwise.</returns>
        private bool CanLoadImage()
            {
            // Loading needs both a driver to attach the photo to and a live server connection.
            return _driver != null && ScoutServerConnection.Instance.IsConnected;
            }

        /// <summary>
        /// Delete photo
        /// </summary>
        private void DeletePhoto()
            {
            // Clearing the bytes also makes IsDeletePhotoButtonVisible false, which is why that
            // notification follows.
            _driver.Photo = null;
            RaisePropertyChanged(PropertyName(x => x.Driver.Photo));
            RaisePropertyChanged(PropertyName(x => x.IsDeletePhotoButtonVisible));
            }

        /// <summary>
        /// Delete photo checking condition
        /// </summary>
        /// <returns>True - delete photo available, false - otherwise.</returns>
        private bool CanDeletePhoto()
            {
            // Deletion is offered only when there is a non-empty photo and the server connection
            // is up.
            return IsDeletePhotoButtonVisible && ScoutServerConnection.Instance.IsConnected;
            }
        #endregion // LoadImage

        #region
        /// <summary>
        /// Driver last name
        /// </summary>
        public string LastName
            {
            // Like every field property below, this reads null when no driver is set.
            get { return _driver == null ? (string)null : _driver.LastName; }
            set
                {
                if (_driver == null)
                    return;
                _driver.LastName = value;
                RaisePropertyChanged(PropertyName(x => x.LastName));
                // Marked changed on every assignment that reaches the driver, even when the new
                // value equals the old one.
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver first name
        /// </summary>
        public string FirstName
            {
            get { return _driver == null ? (string)null : _driver.FirstName; }
            set
                {
                if (_driver == null)
                    return;
                _driver.FirstName = value;
                RaisePropertyChanged(PropertyName(x => x.FirstName));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver patronimic name
        /// </summary>
        public string PatronimicName
            {
            get { return _driver == null ? (string)null : _driver.PatronimicName; }
            set
                {
                if (_driver == null)
                    return;
                _driver.PatronimicName = value;
                RaisePropertyChanged(PropertyName(x => x.PatronimicName));
                IsChanged = true;
                }
            }
        /// <summary>
        /// Driver photo source
        /// </summary>
        public ImageSource PhotoImageSource
            {
            get { return Driver.PhotoImageSource; }
            }

        /// <summary>
        /// True only for a photo with at least one byte; a null or zero-length array counts as no
        /// photo.
        /// </summary>
        public bool IsDeletePhotoButtonVisible
            {
            get
                {
                if (_driver == null)
                    return false;

                var buffer = _driver.Photo;
                return buffer != null && buffer.Length != 0;
                }
            }

        /// <summary>
        /// Driver Date of Birth
        /// </summary>
        public DateTime? DateOfBirth
            {
            get { return _driver == null ? (DateTime?)null : _driver.DateOfBirth; }
            set
                {
                if (_driver == null)
                    return;
                _driver.DateOfBirth = value;
                RaisePropertyChanged(PropertyName(x => x.DateOfBirth));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver mobile phone number
        /// </summary>
        public string MainPhoneNumber
            {
            get { return _driver == null ? (string)null : _driver.MainPhoneNumber; }
            set
                {
                if (_driver == null)
                    return;
                _driver.MainPhoneNumber = value;
                RaisePropertyChanged(PropertyName(x => x.MainPhoneNumber));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver additional phone number
        /// </summary>
        public string AdditionalPhoneNumber
            {
            get { return _driver == null ? (string)null : _driver.AdditionalPhoneNumber; }
            set
                {
                if (_driver == null)
                    return;
                _driver.AdditionalPhoneNumber = value;
                RaisePropertyChanged(PropertyName(x => x.AdditionalPhoneNumber));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver passport data
        /// </summary>
        public string PassportData
            {
            get { return _driver == null ? (string)null : _driver.PassportData; }
            set
                {
                if (_driver == null)
                    return;
                _driver.PassportData = value;
                RaisePropertyChanged(PropertyName(x => x.PassportData));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver address
        /// </summary>
        public string Address
            {
            get { return _driver == null ? (string)null : _driver.Address; }
            set
                {
                if (_driver == null)
                    return;
                _driver.Address = value;
                RaisePropertyChanged(PropertyName(x => x.Address));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver email
        /// </summary>
        public string Email
            {
            get { return _driver == null ? (string)null : _driver.Email; }
            set
                {
                if (_driver == null)
                    return;
                _driver.Email = value;
                RaisePropertyChanged(PropertyName(x => x.Email));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver position
        /// </summary>
        public string Position
            {
            get { return _driver == null ? (string)null : _driver.Position; }
            set
                {
                if (_driver == null)
                    return;
                _driver.Position = value;
                RaisePropertyChanged(PropertyName(x => x.Position));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver team name
        /// </summary>
        public string TeamName
            {
            get { return _driver == null ? (string)null : _driver.TeamName; }
            set
                {
                if (_driver == null)
                    return;
                _driver.TeamName = value;
                RaisePropertyChanged(PropertyName(x => x.TeamName));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver driving license number
        /// </summary>
        public string DrivingLicenseNumber
            {
            get { return _driver == null ? (string)null : _driver.DrivingLicenseNumber; }
            set
                {
                if (_driver == null)
                    return;
                _driver.DrivingLicenseNumber = value;
                RaisePropertyChanged(PropertyName(x => x.DrivingLicenseNumber));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver employee number
        /// </summary>
        public string EmployeeNumber
            {
            get { return _driver == null ? (string)null : _driver.EmployeeNumber; }
            set
                {
                if (_driver == null)
                    return;
                _driver.EmployeeNumber = value;
                RaisePropertyChanged(PropertyName(x => x.EmployeeNumber));
                IsChanged = true;
                }
            }

        /// <summary>
        /// Driver class
        /// </summary>
        public DriverClassViewModel Class
            {
            get { return _driver == null ? null : _driver.Class; }
            set
                {
                if (_driver == null)
                    return;
                _driver.Class = value;
                RaisePropertyChanged(PropertyName(x => x.Class));
                IsChanged = true;
                }
            }

        #endregion

        #region Methods

        private void OnMasksReceived(Dictionary<int, FieldValidationCustomData> masks)
            {
            // Copies the dictionary's values, so the dictionary keys play no part in validation
            // and the order of values sets the order in which IsValidField tries the mask sets.
            _fieldValidationCustomData = new List<FieldValidationCustomData>(masks.Values);
            // Hands the same list instance to the driver, so both objects see the same mask sets.
            Driver.FieldValidationCustomData = _fieldValidationCustomData;
            // Notifying Driver makes bindings re-read the driver and its validation state once the
            // masks exist.
            RaisePropertyChanged(PropertyName(x => x.Driver));
            }

        private void OnPhotoLoaded(byte[] bytes)
            {
            // The dialog callback's bytes are applied through BeginInvokeInUiThread, so the photo
            // change, the notifications and the command refresh all happen on the UI thread.
            ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                _driver.Photo = bytes;
                RaisePropertyChanged(PropertyName(x => x.Driver.Photo));
                RaisePropertyChanged(PropertyName(x => x.IsDeletePhotoButtonVisible));
                // A new photo can enable deletion, so both commands re-evaluate their can-execute
                // state.
                InvalidateCommands();
                });
            }
        #endregion Methods
        }
    }
