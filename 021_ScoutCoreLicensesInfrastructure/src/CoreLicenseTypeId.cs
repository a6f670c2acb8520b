/*
 * Holds three fixed Guid identifiers, one for each license type. As static readonly fields, they
 * are set once when the class is first used and cannot be reassigned.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure
{
    public static class CoreLicenseTypeId
    {
        public static readonly Guid BasicLicense = new Guid("DD3B5DC9-7524-c70a-5654-49C2DDBD201B");
        public static readonly Guid ExtensionsLicense = new Guid("B0FBE385-7455-43C2-46AF-6B068BDFD4F6");
        public static readonly Guid TerminalsLicense = new Guid("DD2B4A55-A38C-6053-8F88-29B8FBB1F08C");
        
        
    }
}
