/*
 * Holds one company's summary figures as an immutable record, checked once in the constructor and
 * exposed through read-only properties.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    public class CompanyViewModel
    {
        readonly string name;
        readonly int terminals;
        readonly int firmwares;
        readonly int loaderVersions;
        readonly int hardwareVersions;
        public CompanyViewModel(string name, int terminals, int firmwares, int loaderVersions, int hardwareVersions)
        {
            // The name must be present, and the terminal, loader and hardware counts must not be
            // negative, otherwise the constructor throws; firmwares is stored as given.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (terminals < 0)
            {
                throw new ArgumentOutOfRangeException("terminals");
            }
            if (loaderVersions < 0)
            {
                throw new ArgumentOutOfRangeException("loaderVersions");
            }
            if (hardwareVersions < 0)
            {
                throw new ArgumentOutOfRangeException("hardwareVersions");
            }
            this.name = name;
            this.terminals = terminals;
            this.firmwares = firmwares;
            this.loaderVersions = loaderVersions;
            this.hardwareVersions = hardwareVersions;
        }
        public string Name => name;
        public int Terminals => terminals;
        /// <summary>
        /// Number of distinct non-empty firmware versions among the company's units, as counted by
        /// CompaniesViewModel.
        /// </summary>
        public int Firmwares => firmwares;
        public int LoaderVersions => loaderVersions;
        public int HardwareVersions => hardwareVersions;
    }
}
