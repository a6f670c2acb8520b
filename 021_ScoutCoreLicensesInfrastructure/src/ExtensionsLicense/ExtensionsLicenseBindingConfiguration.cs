/*
 * Holds the sets of unit and employee identifiers that an extensions license is bound to, and
 * produces separate copies of itself through Clone.
 */
using Scout.Licensing.Infrastructure;
using Scout.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense
{
    public class ExtensionsLicenseBindingConfiguration : ILicenseBindingConfiguration
    {
        public IReadOnlySet<int> Units { get; set; }

        public IReadOnlySet<int> Employees { get; set; }

        /// <summary>
        /// A null set stays null in the clone rather than becoming an empty set.
        /// </summary>
        public ILicenseBindingConfiguration Clone()
        {
            return new ExtensionsLicenseBindingConfiguration
            {
                Units = Units != null ? new ReadOnlySet<int>(Units) : null,
                Employees = Employees != null ? new ReadOnlySet<int>(Employees) : null
            };
        }
    }
}
