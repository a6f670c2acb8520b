// Stands in for GMap.NET's GMapProvider, the source of map tiles, with what 023 uses: its id, its zoom limit and the
// proxy and language shared by all providers. It fetches nothing.
using System;
using System.Net;

namespace GMap.NET.MapProviders
{
    public class GMapProvider
    {
        private readonly string _name;

        public GMapProvider(Guid id, string name)
        {
            Id = id;
            _name = name;
        }

        public static IWebProxy WebProxy { get; set; }

        public static LanguageType Language { get; set; }

        public Guid Id { get; }

        // Null: no limit is known for the provider.
        public int? MaxZoom { get; protected set; }

        public override string ToString()
        {
            return _name;
        }
    }
}
