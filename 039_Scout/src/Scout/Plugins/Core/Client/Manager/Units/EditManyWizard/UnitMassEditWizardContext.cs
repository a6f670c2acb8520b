using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Represents the context for the unit mass edit wizard.
    /// Stores the selected units and their custom data for editing.
    /// </summary>
    public class UnitMassEditWizardContext
    {
        /// <summary>
        /// Gets or sets the selected units to be edited.
        /// </summary>
        public UnitViewModel[] Units { get; set; }

        /// <summary>
        /// Gets or sets the custom data dictionary for units, keyed by unit GUID.
        /// </summary>
        public Dictionary<Guid, CustomDataCollection> UnitCustomData { get; set; }

        /// <summary>
        /// Gets or sets the unit types available for selection.
        /// </summary>
        public UnitTypeDto[] UnitTypes { get; set; }

        /// <summary>
        /// Gets or sets the timezones available for selection.
        /// </summary>
        public OlsonTimeZoneViewModel[] TimeZones { get; set; }

        /// <summary>
        /// Gets or sets the set of selected unit IDs that can be edited.
        /// </summary>
        public HashSet<int> SelectedUnitIds { get; set; }

        /// <summary>
        /// Gets or sets the list of unit fields with validation issues.
        /// These units cannot be edited and will not be updated.
        /// </summary>
        public List<UnitFieldValidation> NotValidationUnitFields { get; set; }

        /// <summary>
        /// Gets the selected units that are valid for editing (not in validation list).
        /// </summary>
        /// <returns>Array of valid selected units.</returns>
        public UnitViewModel[] GetValidSelectedUnits()
        {
            // A null unit array yields an empty result rather than throwing, so callers can always
            // iterate the return value.
            if (Units == null)
            {
                return new UnitViewModel[0];
            }

            // Only selected units whose role is Administrator (the edit-many command's rule) are kept; null entries and
            // entries without a unit are skipped before any member is read.
            var selectedUnits = Units.Where(item => 
                item != null && 
                item.Unit != null && 
                item.IsSelected && 
                item.Role >= Scout.Plugins.Core.Scopes.PositionRole.Administrator).ToArray();

            var validUnits = new List<UnitViewModel>();
            // NotValidationUnitFields must be set before this call, even to an empty list. Any
            // unit id listed here is dropped, whatever its warning text.
            int[] validationIds = NotValidationUnitFields.Select(x => x.UnitId).ToArray();

            // Output keeps the order of Units, and duplicates in Units stay duplicated.
            foreach (var unit in selectedUnits)
            {
                // Each check scans the id array, so the cost grows with selected units times
                // warnings.
                if (!validationIds.Contains(unit.UnitId))
                {
                    validUnits.Add(unit);
                }
            }

            return validUnits.ToArray();
        }
    }
}
