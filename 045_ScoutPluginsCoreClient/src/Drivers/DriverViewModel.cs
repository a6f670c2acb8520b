/*
 * View model for editing one driver: it wraps a DriverDto and exposes its fields as bindable
 * properties. Each setter writes straight into the wrapped DTO, sets IsChanged and raises change
 * notifications. Setters for mask-validated fields also raise IsValid, so the DTO itself holds the
 * edited state. Validation uses the FieldValidationCustomData list: IsValidField applies the
 * configured regex masks, the string indexer reports the first error for a column, and IsValid
 * combines the mask checks. Derived display values such as Name, DriverShortName, Title and
 * PhotoImageSource are computed on each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.Drivers;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Plugins.Core.Client.Properties;

namespace Scout.Plugins.Core.Client.Drivers
{
    public class DriverViewModel : ViewModelBase
    {
        /// <summary>
        /// The wrapped DTO; most property getters dereference it without a null check, so they need
        /// a driver to be set.
        /// </summary>
        private DriverDto _driver;
        /// <summary>
        /// Rebuilt from the DTO's class byte whenever the driver is replaced; the Class setter
        /// replaces it directly.
        /// </summary>
        private DriverClassViewModel _classViewModel;
        private DriversGroupViewModel _driversGroup;

        /// <summary>
        /// Validation rule sets; null or empty means every field passes the mask checks.
        /// </summary>
        public List<FieldValidationCustomData> FieldValidationCustomData { get; set; }

        public DriverViewModel(DriverDto driver)
        {
            _driver = driver;
            // DriverDto.Class is a byte cast to DriverClass; a null driver leaves no class view
            // model.
            _classViewModel = _driver != null ? new DriverClassViewModel((DriverClass)_driver.Class) : null;
        }

        public DriverDto Driver
        {
            get { return _driver; }
            // Replacing the DTO rebuilds the class view model and raises notifications for all
            // properties, without setting IsChanged.
            set
            {
                _driver = value;
                _classViewModel = _driver != null ? new DriverClassViewModel((DriverClass)_driver.Class) : null;
                RaiseAllPropertiesChanged();
            }
        }

        public string AdditionalPhoneNumber
        {
            get { return _driver.AdditionalPhoneNumber; }
            set
            {
                _driver.AdditionalPhoneNumber = value;
                IsChanged = true;
                RaisePropertyChanged("AdditionalPhoneNumber");
                RaisePropertyChanged("IsValid");
            }
        }

        public string Address
        {
            get { return _driver.Address; }
            set
            {
                _driver.Address = value;
                IsChanged = true;
                RaisePropertyChanged("Address");
            }
        }

        public string Email
        {
            get { return _driver.Email; }
            set
            {
                _driver.Email = value;
                IsChanged = true;
                RaisePropertyChanged("Email");
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Stored as a byte in the DTO and cast to and from DriverCategory.
        /// </summary>
        public DriverCategory Category
        {
            get { return (DriverCategory)_driver.Category; }
            set
            {
                _driver.Category = (byte)value;
                IsChanged = true;
                RaisePropertyChanged("Category");
            }
        }

        public DriverClassViewModel Class
        {
            get { return _classViewModel; }
            set
            {
                // Ignores null and a view model with the same class value, so reselecting the
                // current class does not mark the driver as changed.
                if (value == null || _classViewModel == value || _classViewModel.Class == value.Class)
                    return;
                _classViewModel = value;
                _driver.Class = (byte)value.Class;
                IsChanged = true;
                RaisePropertyChanged("Class");
            }
        }

        public DateTime? DateOfBirth
        {
            get
            {
                // Both branches yield the DTO's value: a set date comes back as is, and an unset
                // one as null.
                return _driver.DateOfBirth.HasValue ? _driver.DateOfBirth.Value : _driver.DateOfBirth;
            }
            set
            {
                // Skips only when the stored date is set and equal to the new one. When no date is
                // stored, any value, including null, is written and IsChanged is set.
                if (_driver.DateOfBirth != null && _driver.DateOfBirth.Value == value)
                    return;
                _driver.DateOfBirth = value;
                IsChanged = true;
                RaisePropertyChanged("DateOfBirth");
            }
        }

        public string DrivingLicenseNumber
        {
            get { return _driver.DrivingLicenseNumber; }
            set
            {
                _driver.DrivingLicenseNumber = value;
                IsChanged = true;
                RaisePropertyChanged("DrivingLicenseNumber");
            }
        }

        public int GroupId
        {
            get
            {
                return _driver.GroupId;
            }
            set
            {
                _driver.GroupId = value;
                IsChanged = true;
                RaisePropertyChanged("GroupId");
            }
        }

        public int Id
        {
            // Id is 0 when no driver is set, unlike the other getters, which need one.
            get { return _driver?.Id ?? 0; }
        }

        public string LastName
        {
            get { return _driver.LastName; }
            set
            {
                _driver.LastName = value;
                IsChanged = true;
                // Name parts feed Name and validation, so each name setter raises all three parts,
                // Name and IsValid.
                RaisePropertyChanged("LastName");
                RaisePropertyChanged("FirstName");
                RaisePropertyChanged("PatronimicName");
                RaisePropertyChanged("Name");
                RaisePropertyChanged("IsValid");
            }
        }

        public string FirstName
        {
            get { return _driver.FirstName; }
            set
            {
                _driver.FirstName = value;
                IsChanged = true;
                RaisePropertyChanged("LastName");
                RaisePropertyChanged("FirstName");
                RaisePropertyChanged("PatronimicName");
                RaisePropertyChanged("Name");
                RaisePropertyChanged("IsValid");
            }
        }

        public string PatronimicName
        {
            get { return _driver.PatronimicName; }
            set
            {
                _driver.PatronimicName = value;
                IsChanged = true;
                RaisePropertyChanged("LastName");
                RaisePropertyChanged("FirstName");
                RaisePropertyChanged("PatronimicName");
                RaisePropertyChanged("Name");
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Joins the last, first and patronymic names with single spaces, leaving out empty parts.
        /// Example: last "L", empty first and patronymic "P" give "L P"; only first "F" gives "F".
        /// </summary>
        public string Name
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                if (!string.IsNullOrEmpty(LastName))
                    builder.Append(LastName);
                if (!string.IsNullOrEmpty(LastName) && !string.IsNullOrEmpty(FirstName))
                    builder.Append(" ");
                if (!string.IsNullOrEmpty(FirstName))
                    builder.Append(FirstName);
                if ((!string.IsNullOrEmpty(FirstName) || !string.IsNullOrEmpty(LastName)) && !string.IsNullOrEmpty(PatronimicName))
                    builder.Append(" ");
                if (!string.IsNullOrEmpty(PatronimicName))
                    builder.Append(PatronimicName);
                return builder.ToString();
            }
        }

        /// <summary>
        /// Returns empty only when first name, team name and last name are all null. Otherwise it
        /// is the last name, a space and the initials with no space between them. Example: last
        /// "Stone", first "ann" and patronymic "bo" give "Stone A.B."; a null last name gives "
        /// A.B.".
        /// </summary>
        public string DriverShortName
        {
            get
            {
                if (FirstName == null && TeamName == null && LastName == null)
                {
                    return string.Empty;
                }
                return LastName + " " + GetInitials(FirstName) + GetInitials(PatronimicName);
            }
        }

        /// <summary>
        /// Gives the upper-cased first character plus a dot, or an empty string for null or
        /// whitespace-only input. ToUpper without arguments uses the current culture.
        /// </summary>
        private static string GetInitials(string partOfName)
        {
            if (!string.IsNullOrWhiteSpace(partOfName))
            {
                if (partOfName.Length <= 0)
                {
                    return string.Empty;
                }
                return partOfName[0].ToString(CultureInfo.InvariantCulture).ToUpper() + ".";
            }
            return string.Empty;
        }

        public string MainPhoneNumber
        {
            get { return _driver.MainPhoneNumber; }
            set
            {
                _driver.MainPhoneNumber = value;
                IsChanged = true;
                RaisePropertyChanged("MainPhoneNumber");
                RaisePropertyChanged("IsValid");
            }
        }


        public string PassportData
        {
            get { return _driver.PassportData; }
            set
            {
                _driver.PassportData = value;
                IsChanged = true;
                RaisePropertyChanged("PassportData");
            }
        }

        /// <summary>
        /// An empty or missing photo shows the default image. Bytes that fail to decode give null,
        /// so the view shows no image rather than the default.
        /// </summary>
        public ImageSource PhotoImageSource
        {
            get
            {
                if (_driver.Photo == null || _driver.Photo.Length == 0)
                    return new BitmapImage(DefaultPhotoUri);
                try
                {
                    BitmapImage bi;
                    // The stream is disposed right after StreamToBitmapImage returns.
                    using (var stream = new MemoryStream(_driver.Photo))
                        bi = ImageInfo.StreamToBitmapImage(stream);
                    return bi;
                }
                catch
                {
                    return null;
                }
            }
        }

        public byte[] Photo
        {
            get
            {
                return _driver.Photo;
            }
            set
            {
                // PhotoImageSource is derived from these bytes, so it is raised too.
                _driver.Photo = value;
                IsChanged = true;
                RaisePropertyChanged("Photo");
                RaisePropertyChanged("PhotoImageSource");
            }
        }

        public string Position
        {
            get
            {
                return _driver.Position;
            }
            set
            {
                _driver.Position = value;
                IsChanged = true;
                RaisePropertyChanged("Position");
            }
        }

        public string EmployeeNumber
        {
            get
            {
                return _driver.EmployeeNumber;
            }
            set
            {
                _driver.EmployeeNumber = value;
                IsChanged = true;
                RaisePropertyChanged("EmployeeNumber");
            }
        }

        public string TeamName
        {
            get
            {
                return _driver.TeamName;
            }
            set
            {
                _driver.TeamName = value;
                IsChanged = true;
                RaisePropertyChanged("TeamName");
            }
        }

        /// <summary>
        /// Always three parts joined by spaces, with null parts treated as empty, so a driver with
        /// only last name "L" gives "L" plus two trailing spaces. Without a driver, the resource's
        /// unknown-driver title is used.
        /// </summary>
        public string Title
        {
            get
            {
                if (_driver != null)
                {
                    return string.Format("{0} {1} {2}", _driver.LastName ?? string.Empty, _driver.FirstName ?? string.Empty, _driver.PatronimicName ?? string.Empty);
                }
                return Resources.DriverViewModel_Unknown_Title;
            }
        }

        public int[] AlternativeTokens
        {
            get { return _driver.AlternativeTokens; }
            set
            {
                _driver.AlternativeTokens = value;
                IsChanged = true;
                RaisePropertyChanged("AlternativeTokens");
            }
        }

        public int? TokenId
        {
            get { return _driver.TokenId; }
            set
            {
                _driver.TokenId = value;
                IsChanged = true;
                RaisePropertyChanged("TokenId");
            }
        }

        /// <summary>
        /// Read-only; it reads through the Driver property and changes only when a new DTO is set.
        /// </summary>
        public int? AssignedUnitId
        {
            get { return Driver.AssignedUnitId; }
        }

        public DateTime? AssignedDateTime
        {
            get { return Driver.AssignedDate; }
        }

        /// <summary>
        /// Kept outside the DTO, and setting it does not set IsChanged.
        /// </summary>
        public DriversGroupViewModel DriversGroup
        {
            get { return _driversGroup; }
            set
            {
                _driversGroup = value;
                RaisePropertyChanged("DriversGroup");
            }
        }

        /// <summary>
        /// Passes when there are no rule sets. Otherwise the sets are tried in order, and the first
        /// set that does not check this field, has an empty mask or has a matching mask makes the
        /// field pass. A set whose mask rejects the value records its warning and moves on to the
        /// next set; a null value always fails the mask. So the field fails only when every set
        /// checks and rejects it, and the warning comes from the last rejecting set. Example: set 1
        /// checks and rejects, set 2 does not check the field: the field passes, yet warningMessage
        /// holds set 1's text.
        /// </summary>
        private bool IsValidField(DriverField unitField, string actualValue, out string warningMessage)
        {
            var result = false;
            warningMessage = string.Empty;
            if (FieldValidationCustomData == null || FieldValidationCustomData.Count == 0)
            {
                return true;
            }

            foreach (var fieldValidationCustomData in FieldValidationCustomData)
            {
                if (fieldValidationCustomData.DriverFieldValidationCustomData.IsFieldChecked(unitField))
                {
                    var mask = fieldValidationCustomData.DriverFieldValidationCustomData.GetMask(unitField);
                    if (string.IsNullOrEmpty(mask))
                    {
                        result = true;
                        break;
                    }

                    // A new Regex is built on each call, and IsMatch finds the mask anywhere in
                    // the value unless the mask is anchored.
                    var regex = new Regex(mask);
                    if (actualValue == null || !regex.IsMatch(actualValue))
                    {
                        warningMessage = fieldValidationCustomData.DriverFieldValidationCustomData.GetWarningMessage(unitField);
                        continue;
                    }
                    result = true;
                    break;
                }
                result = true;
                break;
            }

            return result;
        }

        /// <summary>
        /// Returns the first error for columnName, or for any column when columnName is null, and
        /// null when there is none. The last name has two checks before the masks: a blank value
        /// gives the empty-field error, and a first character that is not a letter gives the format
        /// error.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string warningMessage;
                if(((columnName == null) || (columnName == "LastName")) && ((LastName == null) || string.IsNullOrWhiteSpace(LastName)))
                {
                    return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }
                // Reached only after the blank check has passed for the same columns, so
                // LastName[0] exists here. For other column names the first condition is false and
                // LastName is not indexed.
                if (((columnName == null) || (columnName == "LastName")) && !char.IsLetter(LastName[0]))
                {
                    return Infrastructure.Client.Properties.Resources.Validation_InvalidFormatError;
                }

                // Each mask check runs whatever columnName is; the column test only decides
                // whether its warning is returned.
                if (!IsValidField(DriverField.LastName, LastName, out warningMessage) && ((columnName == null) || (columnName == "LastName")))
                {
                    return warningMessage;
                }

                if (!IsValidField(DriverField.FirstName, FirstName, out warningMessage) && ((columnName == null) || (columnName == "FirstName")))
                {
                    return warningMessage;
                }

                if (!IsValidField(DriverField.PatronymicName, PatronimicName, out warningMessage) && ((columnName == null) || (columnName == "PatronimicName")))
                {
                    return warningMessage;
                }

                // The main and additional numbers share the PhoneNumber rule.
                if (!IsValidField(DriverField.PhoneNumber, MainPhoneNumber, out warningMessage) && ((columnName == null) || (columnName == "MainPhoneNumber")))
                {
                    return warningMessage;
                }

                if (!IsValidField(DriverField.PhoneNumber, AdditionalPhoneNumber, out warningMessage) && ((columnName == null) || (columnName == "AdditionalPhoneNumber")))
                {
                    return warningMessage;
                }

                if (!IsValidField(DriverField.Email, Email, out warningMessage) && ((columnName == null) || (columnName == "Email")))
                {
                    return warningMessage;
                }

                return null;
            }
        }

        /// <summary>
        /// Combines only the mask checks; the blank and first-letter checks on the last name are
        /// applied by the indexer alone.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                string warningMessage;
                return IsValidField(DriverField.LastName, LastName, out warningMessage) &&
                    IsValidField(DriverField.FirstName, FirstName, out warningMessage) &&
                    IsValidField(DriverField.PatronymicName, PatronimicName, out warningMessage) &&
                    IsValidField(DriverField.PhoneNumber, MainPhoneNumber, out warningMessage) &&
                    IsValidField(DriverField.PhoneNumber, AdditionalPhoneNumber, out warningMessage) &&
                    IsValidField(DriverField.Email, Email, out warningMessage);
            }
        }

        /// <summary>
        /// Copies the DTO through its Clone and keeps the same DriversGroup.
        /// FieldValidationCustomData, DriverAvailableUnits and DriverTokens are not copied, so the
        /// clone starts with no validation rules.
        /// </summary>
        public DriverViewModel Clone()
        {
            return new DriverViewModel(Driver != null ? Driver.Clone() : null)
            {
                DriversGroup = DriversGroup
            };
        }

        public int[] DriverAvailableUnits { get; set; }

        public IReadOnlyList<DriverTokenDto> DriverTokens { get; set; }

        /// <summary>
        /// Relative pack URI of the default photo resource in this assembly, shown when the driver
        /// has no photo.
        /// </summary>
        private static readonly Uri DefaultPhotoUri = new Uri("/Scout.Plugins.Core.Client;component/Images/DefaultPhoto.png", UriKind.Relative);
    }
}
