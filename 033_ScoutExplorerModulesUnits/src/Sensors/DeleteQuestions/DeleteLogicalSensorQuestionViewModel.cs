/*
 * Keeps a single sensor name that is set once in the constructor and then only read through
 * SensorName, so any view bound to this model shows the value it was created with.
 */
namespace Scout.Explorer.Modules.Units.Sensors.DeleteQuestions
{
    using System.Runtime.CompilerServices;
    
    using Scout.Infrastructure.Client;

    public sealed class DeleteLogicalSensorQuestionViewModel : ViewModelBase
    {
        public string SensorName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
    get
            {
                return m_SensorName;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    public DeleteLogicalSensorQuestionViewModel(string sensorName)
        {
            // No check is made here, so a null or empty name is stored as given and SensorName
            // returns it unchanged.
            this.m_SensorName = sensorName;
        }

        #region Fields

        private readonly string m_SensorName;

        #endregion // Fields
    }
}
