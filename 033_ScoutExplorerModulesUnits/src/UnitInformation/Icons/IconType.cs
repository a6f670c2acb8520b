namespace Scout.Explorer.Modules.Units.UnitInformation.Icons {
    /// <summary>
    /// Определяет тип иконки.
    /// </summary>
    public enum IconType {
        /// <summary>
        /// Иконка для остановившегося юнита
        /// </summary>
        StoppedIcon,
        /// <summary>
        /// Иконка для "остановившегося с тенью" юнита
        /// </summary>
        StoppedSelectedIcon,
        /// <summary>
        /// Иконка для движущегося юнита
        /// </summary>
        MovingIcon,
        /// <summary>
        /// Иконка для "движущегося с тенью" юнита
        /// </summary>
        MovingSelectedIcon
    }
}
