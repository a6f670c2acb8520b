using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    /// <summary>
    /// Satisfied when the string the selector picks from an instance is one of the satisfying
    /// values (ordinal comparison, as the values come from the same data).
    /// </summary>
    public abstract class ValueSpecification<T> : ISpecification<T>
    {
        private readonly Func<T, string> _getValue;
        private readonly HashSet<string> _satisfyingValues;

        protected ValueSpecification(Func<T, string> getValue, IEnumerable<string> satisfyingValues)
        {
            if (getValue == null) throw new ArgumentNullException(nameof(getValue));
            _getValue = getValue;
            _satisfyingValues = new HashSet<string>(satisfyingValues ?? new string[0], StringComparer.Ordinal);
        }

        public bool IsSatisfiedBy(T instance)
        {
            var value = _getValue(instance);
            return value != null && _satisfyingValues.Contains(value);
        }
    }
}
