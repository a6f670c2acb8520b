namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор состояния установки карты в DVR.
    /// </summary>
    public class DvrModuleStateSensorExtCardInstalled : DvrModuleStateSensor
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public DvrModuleStateSensorExtCardInstalled()
            : base(DvrSensorType.ExtCardInstalled)
        {

        }
    }
}
