/*
 * Carries the terms of an extensions license: the extension GUIDs it grants and the caps on units
 * and employees. Clone builds a new instance over a fresh array.
 */
using System;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense
{
    public class ExtensionsLicenseConfiguration : ILicenseConfiguration
    {
        public Guid[] Extensions { get; set; }

        public int UnitsMaxCount { get; set; }

        public int EmployeesMaxCount { get; set; }

        public ILicenseConfiguration Clone()
        {
            Guid[] clonedExtensions = null;

            if (Extensions != null)
            {
                // A fresh array keeps later changes to the clone's Extensions away from the
                // source; Guid is a value type, so copying the elements is enough.
                clonedExtensions = new Guid[Extensions.Length];
                Array.Copy(Extensions, clonedExtensions, Extensions.Length);
            }

            return new ExtensionsLicenseConfiguration
            {
                Extensions = clonedExtensions,
                UnitsMaxCount = UnitsMaxCount,
                EmployeesMaxCount = EmployeesMaxCount
            };
        }
    }
}
