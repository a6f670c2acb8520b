using System;

namespace Scout.Infrastructure.Client.Manager
{
    /// <summary>
    /// Holds the shared device exporting state.
    /// </summary>
    public class OlapDeviceExportController
    {
        /// <summary>
        /// isThreadSafe true makes the factory run at most once, even on concurrent first access,
        /// so every caller shares one instance created by the private constructor.
        /// </summary>
        private static readonly Lazy<OlapDeviceExportController> InstanceFactory = new Lazy<OlapDeviceExportController>(() => new OlapDeviceExportController(), true);

        /// <summary>
        /// Get the current instances of this class.
        /// </summary>
        public static OlapDeviceExportController Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        private OlapDeviceExportController()
        {
            //Device exporting defaults to false
            DeviceExportingEnabled = false;
        }

        /// <summary>
        /// True if device exporting is enabled
        /// </summary>
        public bool DeviceExportingEnabled { get; set; } 
    }
}
