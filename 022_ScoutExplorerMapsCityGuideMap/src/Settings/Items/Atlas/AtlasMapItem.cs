/*
 * Atlas map entry whose file-name list is created empty, so callers can add straight away.
 */
using System.Collections.Generic;

namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas
{
    public class AtlasMapItem : BaseMapItem
    {
        public AtlasMapItem()
        {
            FileNames = new List<string>();
        }

        public List<string> FileNames { get; private set; }
    }
}
