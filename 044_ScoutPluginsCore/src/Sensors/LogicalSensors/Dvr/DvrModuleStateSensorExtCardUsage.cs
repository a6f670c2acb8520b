namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор использования внешней карты в DVR.
    /// </summary>
    public class DvrModuleStateSensorExtCardUsage : DvrModuleStateSensor
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public DvrModuleStateSensorExtCardUsage()
            : base(DvrSensorType.ExtCardUsage)
        {

        }
    }
}
