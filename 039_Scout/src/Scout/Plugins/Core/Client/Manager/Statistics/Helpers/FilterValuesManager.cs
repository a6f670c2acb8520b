/*
 * Bundles two delegates so callers can pass them as one object: one yields the current filter view
 * models, the other maps a firmware manager to the values that count as enabled. Both are checked
 * for null once at construction and are then only handed back through getters, never invoked here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Manager.Statistics.ViewModels;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    public class FilterValuesManager
    {
        private readonly Func<IEnumerable<FilterViewModel>> _getFilters;

        /// <summary>
        /// Takes the firmware manager to search and returns whatever sequence the supplied delegate
        /// builds from it.
        /// </summary>
        private readonly Func<IFirmwareManager, IEnumerable<string>> _findEnabledValues;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterValuesManager(Func<IEnumerable<FilterViewModel>> getFilters,
            Func<IFirmwareManager, IEnumerable<string>> findEnabledValues)
        {
            if (getFilters == null)
            {
                throw new ArgumentNullException(nameof(getFilters));
            }

            if (findEnabledValues == null)
            {
                throw new ArgumentNullException(nameof(findEnabledValues));
            }

            _getFilters = getFilters;
            _findEnabledValues = findEnabledValues;
        }

        /// <summary>
        /// Returns the delegate itself, not its result, so each caller decides when the filters are
        /// read.
        /// </summary>
        public Func<IEnumerable<FilterViewModel>> GetFilters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _getFilters;
            }
        }

        public Func<IFirmwareManager, IEnumerable<string>> FindEnabledValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _findEnabledValues;
            }
        }
    }
}
