namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор ошибки DVR.
    /// </summary>
    public class DvrModuleStateSensorError : DvrModuleStateSensor
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public DvrModuleStateSensorError()
            : base(DvrSensorType.Error)
        {

        }

    }
}
