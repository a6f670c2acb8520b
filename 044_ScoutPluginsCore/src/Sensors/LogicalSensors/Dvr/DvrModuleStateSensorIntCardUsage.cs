namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор использования внутренней карты в DVR.
    /// </summary>
    public class DvrModuleStateSensorIntCardUsage : DvrModuleStateSensor
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public DvrModuleStateSensorIntCardUsage()
            : base(DvrSensorType.IntCardUsage)
        {

        }
    }
}
