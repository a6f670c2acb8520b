using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using System.Collections.Generic;

namespace Scout.Explorer.Modules.DistanceMeasure.Layer
{
    // Zusammenfassung:
    //     Interface for drawing functionality of measure distance tool.
    public interface IDistanceDrawer
    {
        // Zusammenfassung:
        //     Creates an ellipse graphic object out of given ellipse info and center location.
        // Parameter:
        //   ellipseInfo:
        //     Information about ellipse.
        //   center:
        //     Center location of ellipse.
        // Rückgabewerte:
        //     Created ellipse graphic object.
        object DrawDistancePoint(EllipseInfo ellipseInfo, Location center);

        // Zusammenfassung:
        //     Creates a line graphic object out of given line info and points.
        // Parameter:
        //   lineInfo:
        //     Information about line.
        //   point1:
        //     First point of line.
        //   point2:
        //     Second point of line.
        // Rückgabewerte:
        //     Created line graphic object.
        object DrawDistanceLine(LineInfo lineInfo, Location point1, Location point2);

        // Zusammenfassung:
        //     Removes given objects from map.
        // Parameter:
        //   objects:
        //     Objects which should be removed.
        void RemoveObjects(IEnumerable<object> objects);
    }
}
