/*
 * Immutable per-company record of a name and four counts, checked once in the constructor and
 * afterwards only read through getters. ExcelWriter turns each instance into one row of its
 * by-groups sheet and writes every count as text.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class CompanyStatistics
    {
        private readonly string _name;
        private readonly int _terminals;
        private readonly int _firmwares;
        private readonly int _loaderVersions;
        private readonly int _hardwareVersions;

        /// <summary>
        /// A null name, or a negative terminal, loader or hardware count, makes the constructor
        /// throw before any field is assigned, so no partly built instance can exist.
        /// </summary>
        public CompanyStatistics(string name, int terminals, int firmwares, int loaderVersions, int hardwareVersions)
        {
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

            _name = name;
            _terminals = terminals;
            _firmwares = firmwares;
            _loaderVersions = loaderVersions;
            _hardwareVersions = hardwareVersions;
        }

        public string Name
        {
            get { return _name; }
        }

        public int Terminals
        {
            get { return _terminals; }
        }

        public int Firmwares
        {
            get { return _firmwares; }
        }

        public int LoaderVersions
        {
            get { return _loaderVersions; }
        }

        public int HardwareVersions
        {
            get { return _hardwareVersions; }
        }
    }
}
