// Stands in for GMap.NET's GMapProviders: the built-in providers 023 offers, by the names it uses, and their list.
// The ids are this stand-in's own and stay fixed, so a stored choice is found again on the next start.
using System;
using System.Collections.Generic;

namespace GMap.NET.MapProviders
{
    public static class GMapProviders
    {
        // Selected when no map is chosen; not in List, so a lookup by its id falls back to the first provider.
        public static readonly GMapProvider EmptyProvider = new GMapProvider(new Guid("AB142181-A64F-4B83-A79C-3720CF9D51E8"), "None");

        public static readonly GMapProvider OpenStreetMap = new GMapProvider(new Guid("F9767C44-11DF-4FAF-82CD-246D5D140A76"), "OpenStreetMap");
        public static readonly GMapProvider YandexMap = new GMapProvider(new Guid("D1FB42A4-E5E3-4B4B-96A8-B7F321B84E40"), "YandexMap");
        public static readonly GMapProvider YandexSatelliteMap = new GMapProvider(new Guid("9EBF2569-18F5-4ED7-9520-3844921B2050"), "YandexSatelliteMap");
        public static readonly GMapProvider YandexHybridMap = new GMapProvider(new Guid("50BF0EB2-FCA7-4C21-9833-6A296AB51CE4"), "YandexHybridMap");
        public static readonly GMapProvider YandexFolkMapProvider = new GMapProvider(new Guid("093B85D9-803B-4D32-A0BC-94473892232A"), "YandexFolkMap");
        public static readonly GMapProvider YandexProbkiProvider = new GMapProvider(new Guid("636882E5-0FBE-4F5D-8179-2E66FD99BBCC"), "YandexProbki");
        public static readonly GMapProvider DoubleGisMap = new GMapProvider(new Guid("20FB6F98-613C-46E4-95FD-C60D8E6CD1F5"), "DoubleGisMap");
        public static readonly GMapProvider GoogleMap = new GMapProvider(new Guid("C755E3E6-AF2A-437B-A784-1E2BF502B35B"), "GoogleMap");
        public static readonly GMapProvider GoogleSatelliteMap = new GMapProvider(new Guid("EEA5B2C7-55D0-4B63-89F9-84A2A557216C"), "GoogleSatelliteMap");
        public static readonly GMapProvider GoogleTerrainMap = new GMapProvider(new Guid("1C0D3CF7-8C7B-46DD-A30C-A9453660AB12"), "GoogleTerrainMap");
        public static readonly GMapProvider GoogleHybridMap = new GMapProvider(new Guid("B4FEABA0-6309-4335-BFCC-FCD49508390E"), "GoogleHybridMap");
        public static readonly GMapProvider YahooMap = new GMapProvider(new Guid("20E7F831-3407-40D9-A76A-FA0CEEB0073B"), "YahooMap");
        public static readonly GMapProvider YahooSatelliteMap = new GMapProvider(new Guid("F7469BAD-9C68-4B28-93D2-D8D0F9BFFF20"), "YahooSatelliteMap");
        public static readonly GMapProvider YahooHybridMap = new GMapProvider(new Guid("499BB5FC-AED6-484D-AEA6-611E2D140926"), "YahooHybridMap");
        public static readonly GMapProvider BingMap = new GMapProvider(new Guid("E4C8960F-08C3-46BE-AE2B-C3FEB80D354B"), "BingMap");
        public static readonly GMapProvider BingSatelliteMap = new GMapProvider(new Guid("7B5AEE86-078C-4D69-8ED3-9B510F489059"), "BingSatelliteMap");
        public static readonly GMapProvider BingHybridMap = new GMapProvider(new Guid("BFF7445E-A97C-4959-AE37-1B6B67ACA1A7"), "BingHybridMap");
        public static readonly GMapProvider MailRuMap = new GMapProvider(new Guid("C7D1D4B9-1563-4A0F-B2E3-76743E9CA3F9"), "MailRuMap");
        public static readonly GMapProvider NavitelMap = new GMapProvider(new Guid("41AAA5F8-BC0E-45A4-B432-6B92F5C22BC1"), "NavitelMap");
        public static readonly GMapProvider WikiMapiaMap = new GMapProvider(new Guid("731766BB-EAEE-49E1-830D-F4959F112135"), "WikiMapiaMap");
        public static readonly GMapProvider ScoutSvgMaps = new ScoutSvgMapsProvider(null);

        // OpenStreetMap first: it is the default map.
        public static readonly List<GMapProvider> List = new List<GMapProvider>
        {
            OpenStreetMap,
            YandexMap,
            YandexSatelliteMap,
            YandexHybridMap,
            YandexFolkMapProvider,
            YandexProbkiProvider,
            DoubleGisMap,
            GoogleMap,
            GoogleSatelliteMap,
            GoogleTerrainMap,
            GoogleHybridMap,
            YahooMap,
            YahooSatelliteMap,
            YahooHybridMap,
            BingMap,
            BingSatelliteMap,
            BingHybridMap,
            MailRuMap,
            NavitelMap,
            WikiMapiaMap,
            ScoutSvgMaps,
        };
    }
}
