/*
 * Declares drawing operations for units, groups and an infobox on a map layer; every method
 * returns a LayerDrawObject, and all but the initial draw take one in, so callers pass each result
 * into the next call.
 */
using System.Collections.Generic;

using Scout.Explorer.Modules.Units.Layer.Data;

namespace Scout.Explorer.Modules.Units.Layer {
    internal interface IUnitDrawer {
        /// <summary>
        /// Starts from unit and group collections alone rather than an existing layer object.
        /// </summary>
        LayerDrawObject DrawUnits(IEnumerable<UnitInfo> unitDrawingObject, IEnumerable<GroupInfo> groupItems);
        LayerDrawObject PrepareRedrawUnits(LayerDrawObject unitDrawingObject);
        LayerDrawObject RedrawUnit(LayerDrawObject unitDrawingObject, UnitInfo unitInfo);
        LayerDrawObject RedrawUnits(LayerDrawObject unitDrawingObject, IEnumerable<GroupInfo> groupItems);
        LayerDrawObject RefreshUnits(LayerDrawObject unitDrawingObject);
        LayerDrawObject RemoveUnits(LayerDrawObject unitDrawObject);
        LayerDrawObject AddUnit(LayerDrawObject unitDrawObject, UnitInfo unitInfo);
        /// <summary>
        /// Identifies the unit by integer id, unlike AddUnit and RedrawUnit, which take a UnitInfo.
        /// </summary>
        LayerDrawObject RemoveUnit(LayerDrawObject unitDrawObject, int unitId);
        LayerDrawObject DrawInfobox(LayerDrawObject unitsDrawObject, UnitInfoboxItem infoboxItem);
        LayerDrawObject RemoveInfobox(LayerDrawObject unitDrawObject);
    }
}
