/*
 * Serializable identifier made of a Guid plus a ScoutVersion; two values are equal only when both
 * parts match, and the hash combines both.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure
{
    [DataContract]
    public struct ScoutId : IEquatable< ScoutId >
    {
        [DataMember]
        public ScoutVersion Version { get; private set; }

        [DataMember]
        public Guid Id { get; private set; }

        /// <summary>
        /// this() is needed so the auto-property backing fields are assigned before the setters run
        /// inside the struct constructor.
        /// </summary>
        public ScoutId( Guid id, ScoutVersion version )
            : this()
        {
            Version = version;
            Id = id;
        }

        public override bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) return false;
            return obj is ScoutId && Equals( ( ScoutId )obj );
        }

        public bool Equals( ScoutId other )
        {
            return Version.Equals( other.Version ) && Id.Equals( other.Id );
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ( Version.GetHashCode()*397 ) ^ Id.GetHashCode();
            }
        }

        public override string ToString()
        {
            // Renders as the Guid followed by the version in parentheses.
            return Id.ToString() + " (" + this.Version + ")";
        }
    }
}
