using System;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Maps.GMap.Registration
{
    /// <summary>
    /// Represents a map provider registration info.
    /// </summary>
    public struct MapRegistrationInfo
    {
        /// <summary>
        /// Constructor for a new instance of the <see cref="MapRegistrationInfo"/> struct.
        /// </summary>
        /// <param name="mapProviderId">The identifier of the map provider.</param>
        /// <param name="getName">The function that gets the name of the map provider.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapRegistrationInfo(Guid mapProviderId, Func<string> getName)
            : this()
        {
            // Only the delegate is checked; any Guid is accepted as the identifier.
            if (getName == null) throw new ArgumentNullException(nameof(getName));

            // The ": this()" call initialises the struct's backing fields, so these auto-property
            // setters can run inside the constructor.
            MapProviderId = mapProviderId;
            // The delegate is stored, not called, so the name is produced each time GetName is
            // invoked.
            GetName = getName;
        }

        /// <summary>
        /// Gets the map provider identifier.
        /// </summary>
        public Guid MapProviderId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the function that gets the name of the map provider.
        /// </summary>
        public Func<string> GetName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
