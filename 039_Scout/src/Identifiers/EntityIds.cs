using System;

namespace Identifiers
{
    /// <summary>
    /// Fixed GUIDs for entity types; the scope tabs are registered under them.
    /// </summary>
    internal static class EntityIds
    {
        public static readonly Guid Units = new Guid("867C615E-703B-43F0-B586-2B722F1B55DA");
        public static readonly Guid SecondEntityId = new Guid("08B051D6-2989-4434-B267-679FBBE8EE1D");
        public static readonly Guid ThirdEntityId = new Guid("623CB9EE-1E88-477B-B9D3-8F167E001041");
        public static readonly Guid Users = new Guid("62FDAB48-F4D5-4D32-8C8C-0182F923B1A1");
        public static readonly Guid Drivers = new Guid("D35CB9B5-E012-4843-8E71-FDF5F9093B08");
        public static readonly Guid SixthEntityId = new Guid("52892392-592A-401E-BDC3-21C5345B0876");
        /// <summary>
        /// The statistics tab's key; it keys the tab in the client only.
        /// </summary>
        public static readonly Guid SeventhEntityId = new Guid("26E50153-FA3F-40C7-B0AF-588AA48D79DA");
        public static readonly Guid EighthEntityId = new Guid("2aa32785-b7e3-4a4f-8613-5cdca54c70df");
    }
}
