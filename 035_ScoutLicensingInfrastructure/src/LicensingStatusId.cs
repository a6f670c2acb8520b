using System;

namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Specifies defined identifiers of licensing statuses.
    /// </summary>
    public static class LicensingStatusId
    {
        /// <summary>
        /// License status is enabled.
        /// </summary>
        public static readonly Guid Enabled = new Guid("9d25599c-f649-4d71-9e32-abe602ceef02");

        /// <summary>
        /// License status is disabled.
        /// </summary>
        public static readonly Guid Disabled = new Guid("fa153994-e1df-4394-8842-4010d733db7a");

        /// <summary>
        /// License status is removed.
        /// </summary>
        public static readonly Guid Removed = new Guid("21ba37a9-d70c-42cc-97be-a6b393763ab8");

        /// <summary>
        /// License status is not valid.
        /// </summary>
        public static readonly Guid NotValid = new Guid("149adaaf-c790-4880-8628-3b9175939638");
    }
}
