/*
 * Abstract base for firmware specifications: a subclass supplies a selector from firmware info to
 * a string plus the satisfying values, both passed unchanged to the value-specification base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    public abstract class FirmwareSpecification : ValueSpecification<IFirmwareInfo>,
        IFirmwareInfoSpecification
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FirmwareSpecification(Func<IFirmwareInfo, string> getValue, IEnumerable<string> satisfyingValues) : base(getValue, satisfyingValues)
        {
        }
    }
}
