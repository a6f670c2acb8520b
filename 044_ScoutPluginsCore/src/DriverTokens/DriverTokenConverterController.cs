/*
 * Keeps one process-wide registry that maps a token system Guid to the converter used for it. The
 * registry is reached through a lazily created singleton, and every read and write takes the same
 * lock. An id can hold only one converter at a time, so it must be unregistered before it can be
 * replaced.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.DriverTokens
{
    public class DriverTokenConverterController
    {
        /// <summary>
        /// Lazy's default thread-safe mode builds the instance once, on the first read of Instance.
        /// </summary>
        private static readonly  Lazy<DriverTokenConverterController> _instance = new Lazy<DriverTokenConverterController>(() => { return new DriverTokenConverterController(); }); 
	    public static DriverTokenConverterController Instance 
	    {
		    get { return _instance.Value; }
	    }
        private readonly Dictionary<Guid,IDriverTokenConverter> _driverTokenConverters;
        /// <summary>
        /// Dictionary does not support concurrent writers, so all three operations lock on this
        /// object.
        /// </summary>
        private readonly object _locker = new object();

        private DriverTokenConverterController()
        {
            _driverTokenConverters = new Dictionary<Guid, IDriverTokenConverter>();
        }
        /// <summary>
        /// Returns false when the id is already taken and leaves the existing converter in place.
        /// </summary>
        public bool RegisterDriverTokenConverter(Guid tokenSystemId,IDriverTokenConverter driverTokenConverter)
        {
            lock (_locker)
            {
                if (_driverTokenConverters.ContainsKey(tokenSystemId))
                    return false;
                _driverTokenConverters.Add(tokenSystemId,driverTokenConverter);
				return true;
            }
        }
        /// <summary>
        /// Returns false when nothing is registered under the id.
        /// </summary>
        public bool UnregisterDriverTokenConverter(Guid tokenSystemId)
        {
            lock (_locker)
            {
                if (!_driverTokenConverters.ContainsKey(tokenSystemId))
                    return false;
                return _driverTokenConverters.Remove(tokenSystemId);
            }
        }
        /// <summary>
        /// Returns null when no converter is registered for the id.
        /// </summary>
        public IDriverTokenConverter GetDriverTokenConverter(Guid tokenSystemId)
        {
            IDriverTokenConverter driverTokenConverter;
            lock (_locker)
            {
                _driverTokenConverters.TryGetValue(tokenSystemId, out driverTokenConverter);
            }
            return driverTokenConverter;
        }
    }
}
