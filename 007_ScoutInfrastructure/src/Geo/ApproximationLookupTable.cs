using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Scout.Infrastructure.Geo
{
    // ReSharper disable once InconsistentNaming
    public class ApproximationLookupTable
    {
        private readonly double _min;
        private readonly double _max;
        private readonly int _steps;
        private readonly Func<double, double> _calculator;
        private readonly double _step;
        private readonly Lazy<double[]>[] _tables;
        private readonly string _cacheFileSubPath;

        // Approximated function values are represented as (double) 8 bytes
        // So for max storage we will store 10000 * 8 = 80,000 bytes
        // Plus a bit more for the collection object on LOH
        // The total result < 1MB for LOH object which is ok
        private readonly int _itemsPerTable = 10_000;

        public ApproximationLookupTable(double min, double max, int steps, Func<double, double> calculator)
        {
            _calculator = calculator ?? throw new ArgumentNullException(nameof(calculator));
            _min = min;
            _max = max;
            _steps = steps;
            // Width of one linear piece; e.g. min 0, max 1, steps 4 gives 0.25.
            _step = (_max - _min) / _steps;

            // Steps mean pieces, hence number of intersection points is 1 higher
            // e.g. 1 piece has (1) piecewise linear approximation start point and (1) end
            var amtOfApproximatedPoints = _steps + 1;

            // For extrapolation sake to be able to interpolate for any value within [min, max] range
            // additional (without shifting) 1 point is needed: end + (t * (end+1 - end))
            amtOfApproximatedPoints += 1;

            // Ceiling division: 20,002 points at 10,000 per table gives 3 tables, the last holding
            // 2.
            var amtOfTables = amtOfApproximatedPoints / _itemsPerTable;
            if (amtOfApproximatedPoints % _itemsPerTable != 0)
            {
                amtOfTables++;
            }

            // The cache path encodes the function and the exact range and step count, using
            // round-trip "R" formatting so that tables built with different parameters never share
            // files.
            _cacheFileSubPath = Path.Combine(
                typeof(ApproximationLookupTable).FullName ?? string.Empty,
                calculator.Method.DeclaringType.FullName + '_' + calculator.Method.Name,
                $"{min.ToString("R")}_{max.ToString("R")}_{steps}"
            );

            _tables = new Lazy<double[]>[amtOfTables];
            for (var i = 0; i < _tables.Length; i++)
            {
                var indexStart = i * _itemsPerTable;
                // indexEnd is exclusive here, but the calculating builder makes end - start + 1
                // values, so each computed sub-table holds one extra point that overlaps the next
                // table's first point.
                var indexEnd = Math.Min(amtOfApproximatedPoints, (i + 1) * _itemsPerTable);
                var cacheFilePath = Path.Combine(
                    Path.GetDirectoryName(typeof(ApproximationLookupTable).GetTypeInfo().Assembly.Location),
                    _cacheFileSubPath,
                    $@"{i/100}",
                    $"{i}.cache"
                );

                // Each sub-table is loaded or computed only on first access; Lazy's default mode
                // also makes that first build thread-safe.
                _tables[i] = new Lazy<double[]>(() => BuildApproximationSubtable(indexStart, indexEnd, cacheFilePath));
            }
        }

        public bool IsPersistentCacheAvailable()
        {
            try
            {
                // Only the directory for this parameter set is checked, not each file; a missing
                // file later falls back to calculating that sub-table.
                return Directory.Exists(Path.Combine(
                    Path.GetDirectoryName(typeof(ApproximationLookupTable).GetTypeInfo().Assembly.Location),
                    _cacheFileSubPath));
            }
            catch
            {
                return false;
            }
        }

        private double[] BuildApproximationSubtable(int start, int end, string cacheFilePath)
        {
            // A failed or absent disk load yields null, which makes the calculation the fallback.
            return BuildApproximationSubtableTryLoadingFromDisk(cacheFilePath) ??
                   BuildApproximationSubtableTryCalculating(start, end);
        }

        private double[] BuildApproximationSubtableTryLoadingFromDisk(string cacheFilePath)
        {
            if (!File.Exists(cacheFilePath))
            {
                return null;
            }

            try
            {
                using (var stream = new FileStream(cacheFilePath, FileMode.Open, FileAccess.Read))
                {
                    return (double[]) new BinaryFormatter { Binder = new PrimitiveArrayOnlyBinder() }.Deserialize(stream);
                }
            }
            catch
            {
                return null;
            }
        }

        private double[] BuildApproximationSubtableTryCalculating(int start, int end)
        {
            var result = new double[end - start + 1]; // +1 because exclusive end

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = _calculator(_min + ((start + i) * _step));
            }

            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double For(double value)
        {
            // Index of the piece holding value, counted from min; measuring the offset from min
            // keeps it correct when min is not zero. A value below min gives a negative index and
            // fails on array access.
            var start = (int) Math.Floor((value - _min) / _step);
            var xMin = _min + (start * _step);
            var yMin = _tables[start / _itemsPerTable].Value[start % _itemsPerTable];
            // Reading end needs the point after the last piece, which is why the constructor adds
            // one extra point; at value == max, end is steps + 1.
            var end = start + 1;
            var xMax = _min + (end * _step);

            // now compute the approximation
            // algorithm: prevY + ((nextY - prevY) / (nextX - prevX)) * (x - prevX)
            // with prevX, prevY, nextX, nextY calculated above
            // x is the value to interpolate using approximation
            var approximation = ((_tables[end / _itemsPerTable].Value[end % _itemsPerTable] - yMin) / (xMax - xMin) * (value - xMin)) + yMin;
            return approximation;
        }

        // Cache files hold only a primitive double array, which needs no type binding;
        // any other type in the stream is rejected.
        private sealed class PrimitiveArrayOnlyBinder : SerializationBinder
        {
            /// <summary>
            /// A single-dimensional primitive array is read without consulting the binder, so
            /// throwing here rejects every other type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException($"Type '{typeName}' is not allowed in an approximation cache file.");
            }
        }
    }
}
