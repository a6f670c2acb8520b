/*
 * Abstract base for specifications on unit-and-firmware pairs: a subclass gives a selector from
 * the pair to a string and the satisfying values, both forwarded unchanged to the
 * value-specification base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    public abstract class UnitAndFirmwareSpecification : ValueSpecification<UnitAndFirmware>,
        IUnitAndFirmwareSpecification
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UnitAndFirmwareSpecification(Func<UnitAndFirmware, string> getValue, IEnumerable<string> satisfyingValues) : base(getValue, satisfyingValues)
        {
        }
    }
}
