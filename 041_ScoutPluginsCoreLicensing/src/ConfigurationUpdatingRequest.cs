/*
 * Groups a binding identifier, a license type, a binding version and a replacement configuration
 * into one request object.
 */
using System;
using Scout.Licensing.Infrastructure;

namespace Scout.Plugins.Core.Licensing
{
    public class ConfigurationUpdatingRequest
    {
        public Guid BindingId { get; set; }
        public Guid LicenseType { get; set; }
        public Int32 BindingVersion { get; set; }
        public ILicenseBindingConfiguration NewConfiguration { get; set; }
    }
}
