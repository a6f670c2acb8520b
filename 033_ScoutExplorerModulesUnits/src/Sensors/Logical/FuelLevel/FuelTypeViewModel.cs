/*
 * Holds an immutable pair of a fuel type identifier and its title. The constructor's tankTitle
 * argument becomes FuelTypeTitle, and both properties are assigned only there.
 */
using System;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    /// <summary>
    /// Представляет тип топлива
    /// </summary>
    public class FuelTypeViewModel : ViewModelBase
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public FuelTypeViewModel(Guid fuelTypeId, string tankTitle)
        {
            FuelTypeId = fuelTypeId;
            FuelTypeTitle = tankTitle;
        }


        public string FuelTypeTitle { get; private set; }


        public Guid FuelTypeId { get; private set; }

    }
}
