namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Represents a unit field validation with its name, year, and warming message.
    /// </summary>
    public class UnitFieldValidation
    {
        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Gets or sets the year associated with the unit.
        /// </summary>
        public string Year { get; set; }

        /// <summary>
        /// Gets or sets the warming message.
        /// </summary>
        public string WarmingMessage { get; set; }

        /// <summary>
        /// Gets or sets the unit ID.
        /// </summary>
        public int UnitId { get; set; }
    }
}
