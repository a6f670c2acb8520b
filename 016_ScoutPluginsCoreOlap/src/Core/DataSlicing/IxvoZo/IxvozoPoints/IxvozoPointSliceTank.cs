/*
 * Groups one tank's point data. It holds an optional initial filtered point with its list, plus an
 * optional initial point, an optional earliest point and a list for the second series. The
 * constructor stores every argument as given, lists included, so any of them may be null.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints
{
    public class IxvozoPointSliceTank
    {
        public IxvozoPointSliceTank(
            IxvozoPointSlicePoint? initialFilteredPoint,
            IReadOnlyList<IxvozoPointSlicePoint> filteredPoints,
            IxvozoPointSlicePoint? initialIxvozoPoint,
            IReadOnlyList<IxvozoPointSlicePoint> ixvozoPoints,
            IxvozoPointSlicePoint? earliestIxvozoPoint)
        {
            InitialFilteredPoint = initialFilteredPoint;
            InitialIxvozoPoint = initialIxvozoPoint;
            FilteredPoints = filteredPoints;
            IxvozoPoints = ixvozoPoints;
            EarliestIxvozoPoint = earliestIxvozoPoint;
        }

        public IxvozoPointSlicePoint? InitialFilteredPoint { get; private set; }

        /// <summary>
        /// May be null; both writers then write a zero count, and both readers give back an empty
        /// array, never null.
        /// </summary>
        public IReadOnlyList<IxvozoPointSlicePoint> FilteredPoints { get; private set; }

        public IxvozoPointSlicePoint? InitialIxvozoPoint { get; private set; }

        /// <summary>
        /// Same null handling as FilteredPoints: written as a zero count and read back as an empty
        /// array.
        /// </summary>
        public IReadOnlyList<IxvozoPointSlicePoint> IxvozoPoints { get; private set; }

        /// <summary>
        /// Written only together with InitialIxvozoPoint; if either one is missing, both read back
        /// as null.
        /// </summary>
        public IxvozoPointSlicePoint? EarliestIxvozoPoint { get; private set; }
    }
}
