namespace Scout.Explorer.Modules.GeoZones.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически с помощью обработки StronglyTypedResourceBuilder
    // с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Explorer.Modules.GeoZones.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Выбор существующей группы:&quot;.
        /// </summary>
        public static string ChangeGroupChooseGroupLabel {
            get {
                return ResourceManager.GetString("ChangeGroupChooseGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Применить фильтр:&quot;.
        /// </summary>
        public static string ChangeGroupFilterLabel {
            get {
                return ResourceManager.GetString("ChangeGroupFilterLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Автоматически&quot;.
        /// </summary>
        public static string ColorPickerAutomatic {
            get {
                return ResourceManager.GetString("ColorPickerAutomatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Стандартные цвета&quot;.
        /// </summary>
        public static string ColorPickerStandardColors {
            get {
                return ResourceManager.GetString("ColorPickerStandardColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Цвета темы&quot;.
        /// </summary>
        public static string ColorPickerThemeColors {
            get {
                return ResourceManager.GetString("ColorPickerThemeColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Добавить группу&quot;.
        /// </summary>
        public static string Controller_AddGroupCommand {
            get {
                return ResourceManager.GetString("Controller_AddGroupCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Создать новую группу геозон:&quot;.
        /// </summary>
        public static string Controller_AddGroupTitle {
            get {
                return ResourceManager.GetString("Controller_AddGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Добавить геозону в виде метки&quot;.
        /// </summary>
        public static string Controller_AddPoiZoneCommand {
            get {
                return ResourceManager.GetString("Controller_AddPoiZoneCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Адрес&quot;.
        /// </summary>
        public static string Controller_AddressSearchColumnHeader {
            get {
                return ResourceManager.GetString("Controller_AddressSearchColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Добавить геозону в виде эллипса&quot;.
        /// </summary>
        public static string Controller_AddZoneEllipseCommand {
            get {
                return ResourceManager.GetString("Controller_AddZoneEllipseCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Добавить геозону в виде многоугольника&quot;.
        /// </summary>
        public static string Controller_AddZonePolygonCommand {
            get {
                return ResourceManager.GetString("Controller_AddZonePolygonCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Добавить геозону в виде прямоугольника&quot;.
        /// </summary>
        public static string Controller_AddZoneRectangleCommand {
            get {
                return ResourceManager.GetString("Controller_AddZoneRectangleCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Добавить геозону в виде коридора&quot;.
        /// </summary>
        public static string Controller_AddZoneTunnelCommand {
            get {
                return ResourceManager.GetString("Controller_AddZoneTunnelCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;{0} Га&quot;.
        /// </summary>
        public static string Controller_AreaHa {
            get {
                return ResourceManager.GetString("Controller_AreaHa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;{0} кв.м.&quot;.
        /// </summary>
        public static string Controller_AreaSqMeters {
            get {
                return ResourceManager.GetString("Controller_AreaSqMeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Результат вычисления площади&quot;.
        /// </summary>
        public static string Controller_AreaTitle {
            get {
                return ResourceManager.GetString("Controller_AreaTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Вычислить площадь&quot;.
        /// </summary>
        public static string Controller_CalculateAreaMenu {
            get {
                return ResourceManager.GetString("Controller_CalculateAreaMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Изменить комментарий&quot;.
        /// </summary>
        public static string Controller_ChangeCommentMenuItem {
            get {
                return ResourceManager.GetString("Controller_ChangeCommentMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Перенести в другую группу&quot;.
        /// </summary>
        public static string Controller_ChangeGroupCommand {
            get {
                return ResourceManager.GetString("Controller_ChangeGroupCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Цвет&quot;.
        /// </summary>
        public static string Controller_ColorColumnHeader {
            get {
                return ResourceManager.GetString("Controller_ColorColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Ширина&quot;.
        /// </summary>
        public static string Controller_CorridorGeozoneItem_WidthTitle {
            get {
                return ResourceManager.GetString("Controller_CorridorGeozoneItem_WidthTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Указать ширину (м)&quot;.
        /// </summary>
        public static string Controller_CorridorGeozoneWidth_Title {
            get {
                return ResourceManager.GetString("Controller_CorridorGeozoneWidth_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Удалить группу&quot;.
        /// </summary>
        public static string Controller_DeleteGroupCommand {
            get {
                return ResourceManager.GetString("Controller_DeleteGroupCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Удалить геозону&quot;.
        /// </summary>
        public static string Controller_DeleteZoneCommand {
            get {
                return ResourceManager.GetString("Controller_DeleteZoneCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Способы отображения&quot;.
        /// </summary>
        public static string Controller_DisplayOptionsLabel {
            get {
                return ResourceManager.GetString("Controller_DisplayOptionsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Изменить группу&quot;.
        /// </summary>
        public static string Controller_EditGroupCommand {
            get {
                return ResourceManager.GetString("Controller_EditGroupCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Режим редактирования&quot;.
        /// </summary>
        public static string Controller_EditMode {
            get {
                return ResourceManager.GetString("Controller_EditMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Режим редактирования&quot;.
        /// </summary>
        public static string Controller_EditMode1 {
            get {
                return ResourceManager.GetString("Controller_EditMode1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Редактировать геозону&quot;.
        /// </summary>
        public static string Controller_EditZoneCommand {
            get {
                return ResourceManager.GetString("Controller_EditZoneCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Обнаружены не отправленные на серевере изменения&quot;.
        /// </summary>
        public static string Controller_FoundedErrorsTitle {
            get {
                return ResourceManager.GetString("Controller_FoundedErrorsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;При переименовании геозоны ее каждый раз необходимо будет перевыбирать в форме задачи!
        ///&quot;Переименовать все равно?&quot;.
        /// </summary>
        public static string Controller_GeozoneControllerItem_RenameWarning {
            get {
                return ResourceManager.GetString("Controller_GeozoneControllerItem_RenameWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Группа&quot;.
        /// </summary>
        public static string Controller_groupColumnHeader {
            get {
                return ResourceManager.GetString("Controller_groupColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Группы геозон&quot;.
        /// </summary>
        public static string Controller_Groups {
            get {
                return ResourceManager.GetString("Controller_Groups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Загрузить&quot;.
        /// </summary>
        public static string Controller_LoadCommand {
            get {
                return ResourceManager.GetString("Controller_LoadCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Загрузка геозон завершена!&quot;.
        /// </summary>
        public static string Controller_LoadCompleteText {
            get {
                return ResourceManager.GetString("Controller_LoadCompleteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Пожалуйста, подождите! Загрузка геозон...&quot;.
        /// </summary>
        public static string Controller_LoadWaitingText {
            get {
                return ResourceManager.GetString("Controller_LoadWaitingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Название&quot;.
        /// </summary>
        public static string Controller_NameColumnHeader {
            get {
                return ResourceManager.GetString("Controller_NameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Параметры&quot;.
        /// </summary>
        public static string Controller_OpacityCommand {
            get {
                return ResourceManager.GetString("Controller_OpacityCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Прозрачность, %&quot;.
        /// </summary>
        public static string Controller_OpacityLabel {
            get {
                return ResourceManager.GetString("Controller_OpacityLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Адрес&quot;.
        /// </summary>
        public static string Controller_PoiGeozoneItem_AddressTitle {
            get {
                return ResourceManager.GetString("Controller_PoiGeozoneItem_AddressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Радиус (м)&quot;.
        /// </summary>
        public static string Controller_PoiGeozoneItem_RadiusTitle {
            get {
                return ResourceManager.GetString("Controller_PoiGeozoneItem_RadiusTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Указать радиус (м)&quot;.
        /// </summary>
        public static string Controller_PoiGeozoneRadius_Title {
            get {
                return ResourceManager.GetString("Controller_PoiGeozoneRadius_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Сохранить&quot;.
        /// </summary>
        public static string Controller_SaveCommand {
            get {
                return ResourceManager.GetString("Controller_SaveCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Сервер получил все ваши изменения!&quot;.
        /// </summary>
        public static string Controller_SaveCompleteText {
            get {
                return ResourceManager.GetString("Controller_SaveCompleteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Переключить на другую страницу за данными об обьекте мониторинга?&quot;.
        /// </summary>
        public static string Controller_SavePageChangesQuestion {
            get {
                return ResourceManager.GetString("Controller_SavePageChangesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Пожалуйста, подождите! Сохранение ваших изменений...&quot;.
        /// </summary>
        public static string Controller_SaveWaitingText {
            get {
                return ResourceManager.GetString("Controller_SaveWaitingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Сохранение изменений&quot;.
        /// </summary>
        public static string Controller_SavingChangesTitle {
            get {
                return ResourceManager.GetString("Controller_SavingChangesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Показать геозоны&quot;.
        /// </summary>
        public static string Controller_ShowZonesLabel {
            get {
                return ResourceManager.GetString("Controller_ShowZonesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Толщина&quot;.
        /// </summary>
        public static string Controller_ThicknessColumnHeader {
            get {
                return ResourceManager.GetString("Controller_ThicknessColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Геозоны&quot;.
        /// </summary>
        public static string Controller_Title {
            get {
                return ResourceManager.GetString("Controller_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Видимость&quot;.
        /// </summary>
        public static string Controller_VisibilityColumnHeader {
            get {
                return ResourceManager.GetString("Controller_VisibilityColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Отмена&quot;.
        /// </summary>
        public static string EditController_CancelCommand {
            get {
                return ResourceManager.GetString("EditController_CancelCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Изменить группу:&quot;.
        /// </summary>
        public static string EditController_EditedGroup {
            get {
                return ResourceManager.GetString("EditController_EditedGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Сохранить&quot;.
        /// </summary>
        public static string EditController_SaveCommand {
            get {
                return ResourceManager.GetString("EditController_SaveCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Цвет&quot;.
        /// </summary>
        public static string Editor_Color {
            get {
                return ResourceManager.GetString("Editor_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Ширина&quot;.
        /// </summary>
        public static string Editor_CorridorWidth {
            get {
                return ResourceManager.GetString("Editor_CorridorWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Скрыть геозону на карте&quot;.
        /// </summary>
        public static string Editor_NotShowGeofenceCommand {
            get {
                return ResourceManager.GetString("Editor_NotShowGeofenceCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Прозрачность&quot;.
        /// </summary>
        public static string Editor_Opacity {
            get {
                return ResourceManager.GetString("Editor_Opacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Радиус&quot;.
        /// </summary>
        public static string Editor_Radius {
            get {
                return ResourceManager.GetString("Editor_Radius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Показать геозону на карте&quot;.
        /// </summary>
        public static string Editor_ShowGeofenceCommand {
            get {
                return ResourceManager.GetString("Editor_ShowGeofenceCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Все&quot;.
        /// </summary>
        public static string GeofenceControllerViewModel_GroupAll {
            get {
                return ResourceManager.GetString("GeofenceControllerViewModel_GroupAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Изменен центр геозоны {0}!&quot;.
        /// </summary>
        public static string GeofenceModule_MoveGeofence {
            get {
                return ResourceManager.GetString("GeofenceModule_MoveGeofence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Комментарий для геозоны &apos;{0}&apos;.&quot;.
        /// </summary>
        public static string GeoZoneCommentDialog_TitleTemplate {
            get {
                return ResourceManager.GetString("GeoZoneCommentDialog_TitleTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Поиск по адресу:&quot;.
        /// </summary>
        public static string GroupEditor_AddressSearchLabel {
            get {
                return ResourceManager.GetString("GroupEditor_AddressSearchLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Цвет:&quot;.
        /// </summary>
        public static string GroupEditor_ColorLabel {
            get {
                return ResourceManager.GetString("GroupEditor_ColorLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Название:&quot;.
        /// </summary>
        public static string GroupEditor_GroupNameLabel {
            get {
                return ResourceManager.GetString("GroupEditor_GroupNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Показывать на карте:&quot;.
        /// </summary>
        public static string GroupEditor_ShowGeozonesLabel {
            get {
                return ResourceManager.GetString("GroupEditor_ShowGeozonesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Свойства&quot;.
        /// </summary>
        public static string GroupEditor_Title {
            get {
                return ResourceManager.GetString("GroupEditor_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Геозоны&quot;.
        /// </summary>
        public static string Module_Title {
            get {
                return ResourceManager.GetString("Module_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Копирование геозоны&quot;.
        /// </summary>
        public static string GeofenceModule_CopyGeofence {
            get {
                return ResourceManager.GetString("GeofenceModule_CopyGeofence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Удалить группу &apos;{0}&apos; ?&quot;.
        /// </summary>
        public static string GeofenceModule_DeleteGeofenceGroupQuestion {
            get {
                return ResourceManager.GetString("GeofenceModule_DeleteGeofenceGroupQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Удалить геозону &apos;{0}&apos; ?&quot;.
        /// </summary>
        public static string GeofenceModule_DeleteGeofenceQuestion {
            get {
                return ResourceManager.GetString("GeofenceModule_DeleteGeofenceQuestion", resourceCulture);
            }
        }
    }
}
