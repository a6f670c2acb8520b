// Stands in for the provider of the Scout server's own SVG maps, which 023 creates for the current server address
// (its id is GMapProviders.ScoutSvgMaps.Id). It keeps the address and fetches nothing.
using System;

namespace GMap.NET.MapProviders
{
    public class ScoutSvgMapsProvider : GMapProvider
    {
        internal static readonly Guid ProviderId = new Guid("AC752C3D-85E5-49D2-A700-35AB2C64D7B3");

        private readonly Uri _serverUri;

        public ScoutSvgMapsProvider(Uri serverUri)
            : base(ProviderId, "ScoutSvgMaps")
        {
            _serverUri = serverUri;
        }
    }
}
