/*
 * Holds an immutable pair of a fuel tank type identifier and its title. Both properties have
 * private setters and are assigned only in the constructor, so they never change after creation.
 */
using System;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    /// <summary>
    /// Представляет тип топливного бака
    /// </summary>
    public class FuelTankTypeViewModel : ViewModelBase
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public FuelTankTypeViewModel(Guid fuelTankTypeId, string tankTypeTitle)
        {
            FuelTankTypeId = fuelTankTypeId;
            FuelTankTypeTitle = tankTypeTitle;

        }

        public string FuelTankTypeTitle { get; private set; }

        public Guid FuelTankTypeId { get; private set; }
    }
}
