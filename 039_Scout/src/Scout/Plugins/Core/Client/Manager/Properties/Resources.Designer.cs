namespace Scout.Plugins.Core.Client.Manager.Properties {
    /// <summary>
    ///   Класс ресурсов со строгим типом для поиска локализованных строк и пр.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Добавление драйвера.
        /// </summary>
        public static string EditDriverViewModel_Title {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(40674), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Добавить всем сотрудникам.
        /// </summary>
        public static string EditEmployeeGroupViewModel_SelectAllNotificationText {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(40728), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Добавить всем геозонам.
        /// </summary>
        public static string EditGeofenceGroupViewModel_SelectAllNotificationText {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(40836), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditGeogroupView_ScopeDescriptionColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(40944), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditGeogroupView_ScopeNameColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41038), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Объекты будут изменены. Внимание! Изменения объектов в БД произойдут после закрытия мастера..
        /// </summary>
        public static string EditMany_FinishPageViewModel_SuccessComment {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41118), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Включение изменения свойств выполнено..
        /// </summary>
        public static string EditMany_FinishPageViewModel_SuccessHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41208), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Множественное изменение сотрудников.
        /// </summary>
        public static string EditMany_PropertiesPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41296), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Множественное добавление терминалов.
        /// </summary>
        public static string EditMany_TerminalsPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41384), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Свойства терминалов.
        /// </summary>
        public static string EditMany_TermPropertiesPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41470), resourceCulture);
            }
        }
        
        public static string EditMany_ValidationViewModel_PageTitle {
            get {
                return ResourceManager.GetString("EditMany_ValidationViewModel_PageTitle", resourceCulture);
            }
        }
        
        public static string MassEditView_YearValidateMessage_Format {
            get {
                return ResourceManager.GetString("MassEditView_YearValidateMessage_Format", resourceCulture);
            }
        }
        
        public static string ExportFileName {
            get {
                return ResourceManager.GetString("ExportFileName", resourceCulture);
            }
        }
        
        public static string ExcelFile_Filter {
            get {
                return ResourceManager.GetString("ExcelFile_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Множественное изменение объектов.
        /// </summary>
        public static string EditMany_UnitsPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41566), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditNameAndDescriptionView_DescriptionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41644), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Редактирование подразделения.
        /// </summary>
        public static string EditNameAndDescriptionView_EditDepartmentHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41734), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditNameAndDescriptionView_NameLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41832), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditorDescription {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41908), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditorName {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41946), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Права доступа.
        /// </summary>
        public static string EditPositionView_AccessRightsTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(41970), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditPositionView_DescriptionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42042), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditPositionView_NameLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42112), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на должности.
        /// </summary>
        public static string EditPositionView_Position {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42168), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditPositionView_ScopeNameColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42222), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Редактирование должностей.
        /// </summary>
        public static string EditPostitionView_BusyIndicatorTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42302), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditReportTemplateView_DescriptionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42378), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditReportTemplateView_NameLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42460), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Доступные объекты.
        /// </summary>
        public static string EditTerminalView_AvaibleUnitsLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42528), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Загрузка.
        /// </summary>
        public static string EditTerminalView_BusyIndicatorTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42600), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Создавать объекты.
        /// </summary>
        public static string EditTerminalView_CreateUnitsLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42674), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ревиз.:.
        /// </summary>
        public static string EditTerminalView_DeviceRevisionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42744), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Автообновление прошивки.
        /// </summary>
        public static string EditTerminalView_EnableAutoUpdateFirmware {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42820), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Включить логирование.
        /// </summary>
        public static string EditTerminalView_EnableLogLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42906), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия прошивки.
        /// </summary>
        public static string EditTerminalView_FirmwareVersionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(42972), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Гаражный номер.
        /// </summary>
        public static string EditTerminalView_GarageNumberLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43050), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Привязать к объекту.
        /// </summary>
        public static string EditTerminalView_LinkToUnitLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43122), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditTerminalView_NameLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43190), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пароль.
        /// </summary>
        public static string EditTerminalView_PasswordLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43246), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол.
        /// </summary>
        public static string EditTerminalView_ProtocolLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43310), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditTerminalView_ScopeDescriptionColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43374), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Область видимости.
        /// </summary>
        public static string EditTerminalView_ScopeLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43468), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditTerminalView_ScopeNameColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43526), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Серийный номер.
        /// </summary>
        public static string EditTerminalView_SerialLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43606), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер SIM-карты.
        /// </summary>
        public static string EditTerminalView_SimNumberLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43666), resourceCulture);
            }
        }
        
        public static string EditTerminalView_StateNumberLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43732), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Действие.
        /// </summary>
        public static string EditUnitView_Action {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43802), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Марка.
        /// </summary>
        public static string EditUnitView_BrandLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43844), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Цвет.
        /// </summary>
        public static string EditUnitView_ColorLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43894), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дата изменения.
        /// </summary>
        public static string EditUnitView_DateOfChange {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43944), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditUnitView_DescriptionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(43998), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Гаражный номер.
        /// </summary>
        public static string EditUnitView_GarageNumberLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44060), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Модель.
        /// </summary>
        public static string EditUnitView_ModelLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44124), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditUnitView_NameLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44174), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменение типа объектов.
        /// </summary>
        public static string EditUnitView_NotChangedUnitTypeTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44222), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Владелец.
        /// </summary>
        public static string EditUnitView_OwnerLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44298), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Мощность.
        /// </summary>
        public static string EditUnitView_PowerLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44348), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол.
        /// </summary>
        public static string EditUnitView_Protocol {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44398), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Регистрация.
        /// </summary>
        public static string EditUnitView_RegistrationLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44444), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditUnitViewModel_EditUnitError {
            get {
                return ResourceManager.GetString("EditUnitViewModel_EditUnitError", resourceCulture);
            }
        }

        public static string EditUnitView_ScopeDescriptionColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44508), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Область видимости.
        /// </summary>
        public static string EditUnitView_ScopeLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44594), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя.
        /// </summary>
        public static string EditUnitView_ScopeNameColumnHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44644), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Государственный номер.
        /// </summary>
        public static string EditUnitView_StateNumberLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44716), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Терминал.
        /// </summary>
        public static string EditUnitView_Terminal_TabHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44778), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер терминала.
        /// </summary>
        public static string EditUnitView_TerminalNumber {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44844), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на История установки терминалов.
        /// </summary>
        public static string EditUnitView_TerminalsHistory {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44902), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Объект.
        /// </summary>
        public static string EditUnitView_Unit_TabHeader {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(44964), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип.
        /// </summary>
        public static string EditUnitView_UnitTypeLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45022), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пользователь.
        /// </summary>
        public static string EditUnitView_User {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45078), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на VIN.
        /// </summary>
        public static string EditUnitView_VinNumberLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45116), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Год выпуска.
        /// </summary>
        public static string EditUnitView_YearLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45174), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Права доступа.
        /// </summary>
        public static string EditUserView_AccessRightsTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45222), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Объяснение причин блокировки.
        /// </summary>
        public static string EditUserView_BlockingDescriptionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45286), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Загрузка.
        /// </summary>
        public static string EditUserView_BusyIndicatorTitle {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45364), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Проверить.
        /// </summary>
        public static string EditUserView_CheckLoginCommand {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45430), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Подтверждение пароля.
        /// </summary>
        public static string EditUserView_ConfirmPasswordLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45494), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Описание.
        /// </summary>
        public static string EditUserView_DescriptionLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45564), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Диспетчер.
        /// </summary>
        public static string EditUserView_DispatcherTabCaption {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45626), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настроить расширенную функциональность.
        /// </summary>
        public static string EditUserView_ExtendedFunctionalityHyperlinkText {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45696), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пользователь системы.
        /// </summary>
        public static string EditUserView_IsAdminCheckboxText {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45794), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Учетная запись администратора.
        /// </summary>
        public static string EditUserView_IsAdminLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45862), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Участие в управлении.
        /// </summary>
        public static string EditUserView_IsDispatcherLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45916), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отображаться в списке сотрудников для выбора при работе с договорами.
        /// </summary>
        public static string EditUserView_IsEnabledLabel {
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(45980), resourceCulture);
            }
        }
        public static string OverviewNodeInfoViewModel_DefaultDateTimeFormat {
            get {
                return ResourceManager.GetString("OverviewNodeInfoViewModel_DefaultDateTimeFormat", resourceCulture);
            }
        }
        public static string OverviewNodeInfoViewModel_DefaultTimeSpanFormat {
            get {
                return ResourceManager.GetString("OverviewNodeInfoViewModel_DefaultTimeSpanFormat", resourceCulture);
            }
        }
        
    }
}
