/*
 * Edits the field-validation settings for units and drivers as one tab. The constructor copies the
 * given settings (or takes defaults), splits them between two child view models, and selects the
 * unit entry. Changing the selection swaps Content for a new view bound to the matching child view
 * model. GetCustomData rebuilds the combined settings from both children's current values.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CustomizableMasks.Data;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// ViewModel для настройки параметров валидации полей.
    /// </summary>
    public class FieldValidationViewModel : ViewModelBase
    {
        /// <summary>
        /// Список объектов, полям которых можно настроить валидацию.
        /// </summary>
        public ObservableCollection<FieldValidationObject> FieldValidationObjects { get; set; }

        private FieldValidationObject _selectedFieldValidationObject;

        /// <summary>
        /// Выбранный объект, полям которого можно настроить валидацию.
        /// </summary>
        public FieldValidationObject SelectedFieldValidationObject
        {
            get { return _selectedFieldValidationObject; }
            set
            {
                _selectedFieldValidationObject = value;
                // The value must not be null, because its ValidationObject is read here; any kind
                // other than Units or Drivers leaves Content unchanged.
                if (_selectedFieldValidationObject.ValidationObject == ValidationObject.Units)
                {
                    // Each selection builds a new view, but the same child view model is reused,
                    // so edits made before switching stay in place.
                    Content = new UnitFieldValidationView { ViewModel = _unitFieldValidationViewModel };
                }
                else if (_selectedFieldValidationObject.ValidationObject == ValidationObject.Drivers)
                {
                    Content = new DriverFieldValidationView { ViewModel = _driverFieldValidationViewModel };
                }
                
                RaisePropertyChanged("SelectedFieldValidationObject");
                // Content has no notification of its own, so the binding learns of the new view
                // only through this call.
                RaisePropertyChanged("Content");
            }
        }

        private UnitFieldValidationViewModel _unitFieldValidationViewModel;
        private DriverFieldValidationViewModel _driverFieldValidationViewModel;

        private FrameworkElement _content;

        /// <summary>
        /// Содержимое отображаемое на вкладке.
        /// </summary>
        public FrameworkElement Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private FieldValidationCustomData _customData;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="FieldValidationViewModel"/>.
        /// </summary>
        /// <param name="fieldValidationCustomData">Данные настроек параметров валидации полей.</param>
        public FieldValidationViewModel(FieldValidationCustomData fieldValidationCustomData)
        {
            FieldValidationObjects = new ObservableCollection<FieldValidationObject>
                                         {
                                             new FieldValidationObject(ValidationObject.Units),
                                             new FieldValidationObject(ValidationObject.Drivers)
                                         };

            // Working on a clone leaves the caller's object untouched until GetCustomData is
            // called.
            _customData = fieldValidationCustomData == null
                              ? FieldValidationCustomData.GetDefaultData()
                              : fieldValidationCustomData.Clone() as FieldValidationCustomData;

            // A Clone result of another type gives null through the 'as' cast and ends in the
            // exception below.
            if (_customData != null)
            {
                _unitFieldValidationViewModel = new UnitFieldValidationViewModel(
                    _customData.UnitFieldsValidationCustomData);
                _driverFieldValidationViewModel = new DriverFieldValidationViewModel(
                    _customData.DriverFieldValidationCustomData);
            }
            else
            {
                throw new ArgumentException("FieldValidationCustomData is not instance of FieldValidationCustomData");
            }
            
            // This must run after both child view models exist, or the new view would get a null
            // ViewModel; index 0 is the Units entry, so the unit view is shown first.
            SelectedFieldValidationObject = FieldValidationObjects[0];
        }

        /// <summary>
        /// Возвращает данные настроек параметров валидации полей.
        /// </summary>
        /// <returns>Данные настроек параметров валидации полей.</returns>
        public FieldValidationCustomData GetCustomData()
        {
            // A new object is built on each call from the child view models' current values.
            return new FieldValidationCustomData(
                _unitFieldValidationViewModel.GetCustomData(),
                _driverFieldValidationViewModel.GetCustomData());
        }
    }
}
