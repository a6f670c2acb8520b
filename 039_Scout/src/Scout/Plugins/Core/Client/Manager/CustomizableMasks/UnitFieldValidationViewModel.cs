using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CustomizableMasks.Data;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// ViewModel для настройки параметров валидации полей ВТС.
    /// </summary>
    public class UnitFieldValidationViewModel : ViewModelBase
    {
        /// <summary>
        /// Маска регулярного выражения для названия ВТС.
        /// </summary>
        public string NameMask { get; set; }

        /// <summary>
        /// Маска регулярного выражения для бортового номера ВТС.
        /// </summary>
        public string GarageNumberMask { get; set; }

        /// <summary>
        /// Маска регулярного выражения для государственного регистрационного номера ВТС.
        /// </summary>
        public string StateNumberMask { get; set; }

        /// <summary>
        /// Маска регулярного выражения для номера VIN ВТС.
        /// </summary>
        public string VinNumberMask { get; set; }

        /// <summary>
        /// Маска регулярного выражения для года производства.
        /// </summary>
        public string YearMask { get; set; }

        /// <summary>
        /// Сообщение об ошибке проверки названия ВТС.
        /// </summary>
        public string NameMessage { get; set; }

        /// <summary>
        /// Сообщение об ошибке проверки бортового номера ВТС.
        /// </summary>
        public string GarageNumberMessage { get; set; }

        /// <summary>
        /// Сообщение об ошибке проверки государственного регистрационного номера ВТС.
        /// </summary>
        public string StateNumberMessage { get; set; }

        /// <summary>
        /// Сообщение об ошибке проверки номера VIN ВТС.
        /// </summary>
        public string VinNumberMessage { get; set; }

        /// <summary>
        /// Сообщение об ошибке проверки года производства.
        /// </summary>
        public string YearMessage { get; set; }

        /// <summary>
        /// Выполняется ли проверка для названия.
        /// </summary>
        public bool IsNameChecked { get; set; }

        /// <summary>
        /// Выполняется ли проверка для бортового номера.
        /// </summary>
        public bool IsGarageNumberChecked { get; set; }

        /// <summary>
        /// Выполняется ли проверка для государственного регистрационного номера.
        /// </summary>
        public bool IsStateNumberChecked { get; set; }

        /// <summary>
        /// Выполняется ли проверка для VIN.
        /// </summary>
        public bool IsVinNumberChecked { get; set; }

        /// <summary>
        /// Выполняется ли проверка для года производства.
        /// </summary>
        public bool IsYearChecked { get; set; }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="UnitFieldValidationViewModel"/>.
        /// </summary>
        /// <param name="unitFieldsValidationCustomData">Данные настроек одного из параметров валидации полей ВТС.</param>
        public UnitFieldValidationViewModel(UnitFieldsValidationCustomData unitFieldsValidationCustomData)
        {
            // A null argument means no saved settings, so the defaults are used; otherwise a clone
            // is taken so that edits on this screen never touch the caller's object until
            // GetCustomData is read back.
            var customData = unitFieldsValidationCustomData == null
                                 ? UnitFieldsValidationCustomData.GetDefaultData()
                                 : unitFieldsValidationCustomData.Clone() as UnitFieldsValidationCustomData;

            // The "as" cast yields null if Clone returns some other type; then every property
            // keeps its default (null strings, false flags) instead of throwing.
            if (customData != null)
            {
                // Masks, messages and flags are copied field by field; a field added to
                // UnitFieldsValidationCustomData must also be added here and in GetCustomData, or
                // it is lost on a save round trip.
                NameMask = customData.NameMask;
                GarageNumberMask = customData.GarageNumberMask;
                StateNumberMask = customData.StateNumberMask;
                VinNumberMask = customData.VinNumberMask;
                YearMask = customData.YearMask;

                NameMessage = customData.NameMessage;
                GarageNumberMessage = customData.GarageNumberMessage;
                StateNumberMessage = customData.StateNumberMessage;
                VinNumberMessage = customData.VinNumberMessage;
                YearMessage = customData.YearMessage;

                // These flags drive the check boxes in UnitFieldValidationView, whose text boxes
                // are enabled only while the matching box is checked.
                IsNameChecked = customData.IsNameChecked;
                IsGarageNumberChecked = customData.IsGarageNumberChecked;
                IsStateNumberChecked = customData.IsStateNumberChecked;
                IsVinNumberChecked = customData.IsVinNumberChecked;
                IsYearChecked = customData.IsYearChecked;
            }
        }

        /// <summary>
        /// Возвращает данные настроек одного из параметров валидации полей ВТС.
        /// </summary>
        /// <returns>Данные настроек одного из параметров валидации полей ВТС.</returns>
        public UnitFieldsValidationCustomData GetCustomData()
        {
            // Builds a fresh object from the current property values each call, so the result does
            // not share state with this view model and later edits do not change an already
            // returned instance.
            return new UnitFieldsValidationCustomData
                       {
                           NameMask = NameMask,
                           GarageNumberMask = GarageNumberMask,
                           StateNumberMask = StateNumberMask,
                           VinNumberMask = VinNumberMask,
                           YearMask = YearMask,
                           NameMessage = NameMessage,
                           GarageNumberMessage = GarageNumberMessage,
                           StateNumberMessage = StateNumberMessage,
                           VinNumberMessage = VinNumberMessage,
                           YearMessage = YearMessage,
                           IsNameChecked = IsNameChecked,
                           IsGarageNumberChecked = IsGarageNumberChecked,
                           IsStateNumberChecked = IsStateNumberChecked,
                           IsVinNumberChecked = IsVinNumberChecked,
                           IsYearChecked = IsYearChecked
                       };
        }
    }
}
