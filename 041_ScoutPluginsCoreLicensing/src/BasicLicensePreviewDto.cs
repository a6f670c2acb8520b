/*
 * Holds a snapshot of one license and its binding as plain values: identifiers and status codes as
 * Guids, a version string, two dates, terminal counters and a flag. Every field is reached only
 * through a property pair whose getter returns the field and whose setter stores the value
 * unchanged. No setter validates, converts or cross-checks its value. The accessors carry
 * NoInlining, so each get and set runs as a separate method call rather than being inlined by the
 * JIT.
 */
using System;
namespace Scout.Plugins.Core.Licensing
{
    /// <summary>
    /// Has only the implicit parameterless constructor, so a new instance holds every field at its
    /// type default until the setters fill it in. The accessors take no lock, so concurrent writers
    /// on one instance are not coordinated.
    /// </summary>
    public class BasicLicensePreviewDto
    {
        private System.Guid licenseId;
        private System.Guid bindingId;
        private System.Guid companyId;
        /// <summary>
        /// Type and both statuses are Guids rather than enums, so they are compared as identifiers,
        /// and no set of allowed values is defined here.
        /// </summary>
        private System.Guid licenseType;
        private System.Guid licenseStatus;
        private System.Guid bindingStatus;
        /// <summary>
        /// Stays null until BindingVersion is assigned, and the setter accepts null or any text.
        /// </summary>
        private string bindingVersion;
        /// <summary>
        /// Unset dates default to DateTime.MinValue. The setter keeps whatever DateTimeKind the
        /// caller passed, and DateTime comparison ignores Kind, so a Local value and a Utc value
        /// are compared by ticks alone.
        /// </summary>
        private System.DateTime activationDate;
        private System.DateTime expirationDate;
        /// <summary>
        /// Nothing ties the counters together: setting TerminalMaxCount to 5 and TerminalCount to 6
        /// stores both as given, and negative values are stored too.
        /// </summary>
        private int terminalMaxCount;
        private int terminalCount;
        private bool isUniversal;
        public System.Guid LicenseId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Guid is a value type, so the getter hands back a copy, and changing the stored
                // identifier requires the setter.
                return this.licenseId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.licenseId = value;
            }
        }
        public System.Guid BindingId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.bindingId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.bindingId = value;
            }
        }
        public System.Guid CompanyId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.companyId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.companyId = value;
            }
        }
        public System.Guid LicenseType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.licenseType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.licenseType = value;
            }
        }
        public System.Guid LicenseStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.licenseStatus;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.licenseStatus = value;
            }
        }
        public System.Guid BindingStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.bindingStatus;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.bindingStatus = value;
            }
        }
        /// <summary>
        /// The getter returns the stored string reference, and because strings are immutable,
        /// callers cannot alter the stored text through it.
        /// </summary>
        public string BindingVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.bindingVersion;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.bindingVersion = value;
            }
        }
        /// <summary>
        /// No check keeps ExpirationDate later than ActivationDate, so the two are stored in
        /// whatever order they are set.
        /// </summary>
        public System.DateTime ActivationDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.activationDate;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.activationDate = value;
            }
        }
        public System.DateTime ExpirationDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.expirationDate;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.expirationDate = value;
            }
        }
        public int TerminalMaxCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.terminalMaxCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.terminalMaxCount = value;
            }
        }
        public int TerminalCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.terminalCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.terminalCount = value;
            }
        }
        /// <summary>
        /// False until set, and the setter stores the flag without reference to the terminal
        /// counters or the dates.
        /// </summary>
        public bool IsUniversal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.isUniversal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.isUniversal = value;
            }
        }
    }
}
