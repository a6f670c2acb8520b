using System.Collections.Generic;

namespace Scout.Explorer.Maps.IngitMap.Settings.ViewModel
{
    /// <summary>
    /// This class represents the visible Atlas map item in the map list.
    /// It has a list of file names of the maps that form it.
    /// </summary>
    public class AtlasMapItem : BaseMapItem
    {
        /// <summary>
        /// List of file names of the maps that form this atlas
        /// </summary>
        public List<string> FileNames { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtlasMapItem"/> class.
        /// </summary>
        public AtlasMapItem()
        {
            // The list is created here and its setter is private, so it is never null and callers
            // fill it with Add or AddRange.
            FileNames = new List<string>();
        }
    }
}
