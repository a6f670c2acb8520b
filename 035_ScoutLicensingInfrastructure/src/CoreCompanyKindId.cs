using System;

namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Specifies defined identifiers of company kinds.
    /// </summary>
    public static class CoreCompanyKindId
    {
        /// <summary>
        /// A company kind that cannot be identified.
        /// </summary>
        public static readonly Guid Unknown = Guid.Empty;

        /// <summary>
        /// The "All" company kind.
        /// </summary>
        public static readonly Guid All = new Guid("00000000-0000-0000-0000-000000000001");

        /// <summary>
        /// A mobile technology distributor company kind.
        /// </summary>
        public static readonly Guid Distributor = new Guid("9629A8F2-7815-41B9-926D-F67E585763EC");

        /// <summary>
        /// A mobile technology partner company kind.
        /// </summary>
        public static readonly Guid Partner = new Guid("DAC11858-1B11-497E-ADC4-E975FD1E2D79");

        /// <summary>
        /// A mobile technology dealer company kind. Executes small wholesale and supplies devices for the largest retailers. Responsible for: replies on orders from dealers. Sends orders to Distributors.
        /// </summary>
        public static readonly Guid Dealer = new Guid("2B151459-1EE7-4CB8-BC11-7F81CD04EE91");

        /// <summary>
        /// A mobile technology device dealer company kind.
        /// </summary>
        public static readonly Guid DeviceDealer = new Guid("565605CB-F185-4E5A-B5BA-0D927F997498");

        /// <summary>
        /// A service center including subferries (devices warranty deliverers).
        /// </summary>
        public static readonly Guid ServiceCenter = new Guid("6B65654A-9C53-4652-B932-A3DDC12DB5D8");

        /// <summary>
        /// An end user.
        /// </summary>
        public static readonly Guid Client = new Guid("E7FB3223-0763-425A-A96A-6C24E61D7642");

        /// <summary>
        /// A mobile technology retail company kind.
        /// </summary>
        public static readonly Guid Agent = new Guid("C59FE442-FF98-4EE3-9F5A-88B94B9A53F8");
    }
}
