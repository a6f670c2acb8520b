/*
 * Writes a sequence of unit view models to the file at the given path.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    public interface IUnitWriter
    {
        void Write(IEnumerable<UnitViewModel> models, string filePath);
    }
}
