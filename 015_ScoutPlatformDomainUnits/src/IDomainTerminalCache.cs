using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units
{
    /// <summary>
    /// Read access to cached terminals, and enumerable over them. GetTerminalId and
    /// GetTerminalDeviceId map between terminal ids and device ids in both directions. Failures are
    /// reported through the result object.
    /// </summary>
    public interface IDomainTerminalCache : IEnumerable<DomainTerminal>
    {
        /// <summary>
        /// UTC timestamp of the last cache update, <see langword="null"/> if there were no updates applied.
        /// </summary>
        /// <remarks>
        /// Only `Utc` is correct. Don't use if other features.
        /// </remarks>
        DateTime? CacheTimestampUtc { get; }
        
        /// <summary>
        /// Provided <see cref="DomainTerminal"/> instance.
        /// </summary>
        /// <returns>Result of the operation. <see cref="SpfDataResult{TData}.Data"/> is <see langword="null"/> on error.</returns>
        SpfDataResult<DomainTerminal> GetTerminal(Int32 terminalId);
        
        /// <summary>
        /// Provides id of specified terminal, if it is known.
        /// </summary>
        /// <param name="deviceId">Id of the observed device.</param>
        /// <returns>Terminal id or error state.</returns>
        SpfDataStructResult<Int32> GetTerminalId(DeviceId deviceId);

        /// <summary>
        /// Returns device ID of specified terminal if known. Inverse of <see cref="GetTerminalId"/>.
        /// </summary>
        SpfDataStructResult<DeviceId> GetTerminalDeviceId(Int32 terminalId);
    }
}
