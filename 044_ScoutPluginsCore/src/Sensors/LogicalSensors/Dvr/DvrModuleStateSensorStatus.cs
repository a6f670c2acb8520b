namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор статуса DVR.
    /// </summary>
    public class DvrModuleStateSensorStatus : DvrModuleStateSensor
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public DvrModuleStateSensorStatus()
            : base(DvrSensorType.Status)
        {

        }
    }
}
