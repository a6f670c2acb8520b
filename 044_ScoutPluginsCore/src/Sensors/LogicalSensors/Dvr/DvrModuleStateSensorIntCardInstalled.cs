namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор состояния установки карты в DVR.
    /// </summary>
    public class DvrModuleStateSensorIntCardInstalled : DvrModuleStateSensor
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public DvrModuleStateSensorIntCardInstalled()
            : base(DvrSensorType.IntCardInstalled)
        {

        }
    }
}
