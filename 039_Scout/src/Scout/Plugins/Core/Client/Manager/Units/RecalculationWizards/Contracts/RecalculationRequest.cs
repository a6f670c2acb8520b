/*
 * Body of a recalculation request: a start date and the units to recalculate.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts
{
    using System.Collections.Generic;

    public class RecalculationRequest
    {
        public DateTime StartDate { get; set; }
        public ICollection<RecalculationUnitModel> RecalculationUnits { get; set; }
        public RecalculationRequest()
        {
            // Starts as an empty list, so units can be added without a null check.
            RecalculationUnits = new List<RecalculationUnitModel>();
        }
    }
}
