/*
 * Makes the module's Resources strings available through the shared ResourceProviderBase, adding
 * no members of its own.
 */
#region using

using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client.Globalization;

#endregion

namespace Scout.Explorer.Modules.Reports
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
