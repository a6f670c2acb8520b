/*
 * Reads and writes a set of map zones and their groups as a file. Save and Load use XmlSerializer
 * over this type's Groups and Zones. A .kml file is routed to LoadKml, which walks each Placemark,
 * turns each coordinates element into a polygon or point-of-interest zone, and puts all of them
 * under one new group named after the current date. Neither loader throws for a missing or
 * unreadable file; both return a MapZoneFile and report problems through the out error string or
 * the exception log.
 */
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class MapZoneFile
    {
        /// <summary>
        /// Excluded from XML, so a saved file does not record its own location; the loaders set it
        /// after reading.
        /// </summary>
        [XmlIgnore]
        public string FilePath;

        private MapZoneGroupCollection groups;

        private MapZoneCollection zones;

        [XmlIgnore]
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Derived from the path on each call: a FilePath ending in zones.xml gives zones,
                // and the default empty path gives an empty name.
                return Path.GetFileNameWithoutExtension(this.FilePath);
            }
        }

        public MapZoneGroupCollection Groups
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.groups;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.groups = value;
            }
        }

        public MapZoneCollection Zones
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.zones;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.zones = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneFile()
        {
            // Both collections start empty and non-null, so callers can use Groups and Zones
            // without null checks.
            this.FilePath = "";
            this.groups = new MapZoneGroupCollection();
            this.zones = new MapZoneCollection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneFile(string path)
        {
            this.FilePath = "";
            this.groups = new MapZoneGroupCollection();
            this.zones = new MapZoneCollection();
            this.FilePath = path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            // FileMode.Create truncates an existing file, so a save replaces earlier content
            // instead of appending.
            using (FileStream fileStream = new FileStream(this.FilePath, FileMode.Create))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(MapZoneFile));
                xmlSerializer.Serialize(fileStream, this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MapZoneFile Load(string fileName, out string error)
        {
            // Starting from an empty instance means a missing file still yields a usable object
            // with no zones, an empty FilePath and a null error.
            MapZoneFile result = new MapZoneFile();
            error = null;
            if (File.Exists(fileName))
            {
                // The extension test lowercases first, so .KML also goes to LoadKml; every other
                // extension is read as serialized XML.
                if (new FileInfo(fileName).Extension.ToLower() == ".kml")
                {
                    return MapZoneFile.LoadKml(fileName, out error);
                }
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // If deserialization throws, the exception is discarded and the empty result
                    // built above is returned, with error still null.
                    try
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(MapZoneFile));
                        result = (MapZoneFile)xmlSerializer.Deserialize(fileStream);
                        result.FilePath = fileName;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MapZoneFile LoadKml(string fileName, out string error)
        {
            MapZoneFile mapZoneFile = new MapZoneFile();
            // isCorrect only drives a log line at the end; zones already parsed are kept even when
            // it turns false.
            bool isCorrect = true;
            MapZoneCollection mapZoneCollection = new MapZoneCollection();
            error = null;
            if (File.Exists(fileName))
            {
                try
                {
                    // DTDs are skipped and no resolver is set, so the reader fetches no external
                    // entities or schemas while loading.
                    XmlReaderSettings settings = new XmlReaderSettings
                    {
                        DtdProcessing = DtdProcessing.Ignore,
                        XmlResolver = null,
                        IgnoreWhitespace = true
                    };
                    XDocument xDocument;
                    using (FileStream stream = File.OpenRead(fileName))
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        xDocument = XDocument.Load(reader);
                    }
                    if (xDocument.Root != null)
                    {
                        // When the root declares a namespace, ns becomes "{uri}", so ns +
                        // "Placemark" forms an expanded XName in that namespace; without one it is
                        // a plain local name.
                        string ns = (!string.IsNullOrEmpty(xDocument.Root.Name.Namespace.ToString())) ? string.Format("{{{0}}}", xDocument.Root.Name.Namespace) : string.Empty;
                        foreach (XElement placemark in xDocument.Descendants(ns + "Placemark"))
                        {
                            // A Placemark without a name element still imports, under the fixed
                            // name Anonymous.
                            string zoneName = "Anonymous";
                            XElement nameElement = placemark.Element(ns + "name");
                            if (nameElement != null)
                            {
                                zoneName = nameElement.Value;
                            }
                            // Each coordinates element under a Placemark, nested ones included,
                            // becomes its own zone. A Placemark with several geometries therefore
                            // yields several zones that share one name.
                            foreach (XElement coordinatesElement in placemark.Descendants(ns + "coordinates"))
                            {
                                // Coordinate tuples are separated by line breaks, spaces or tabs.
                                string[] lines = coordinatesElement.Value.Trim(new char[]
                                {
                                    ' ',
                                    '\t'
                                }).Split(new string[]
                                {
                                    "\r\n",
                                    "\n",
                                    " ",
                                    "\t"
                                }, StringSplitOptions.RemoveEmptyEntries);
                                LatLon[] coordinates = new LatLon[lines.Length];
                                Location[] locations = new Location[lines.Length];
                                int count = 0;
                                for (int i = 0; i < lines.Length; i++)
                                {
                                    string line = lines[i];
                                    string[] parts = line.Split(new char[]
                                    {
                                        ','
                                    }, StringSplitOptions.RemoveEmptyEntries);
                                    // KML tuples are lon,lat[,alt], so parts[0] is longitude and
                                    // parts[1] is latitude; for example, "13.4,52.5,0" gives lat
                                    // 52.5 and lon 13.4. A tuple with fewer than two parts ends
                                    // this element's loop.
                                    if (parts.Length > 1)
                                    {
                                        double lat;
                                        bool latParsed = double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat);
                                        double lon;
                                        bool lonParsed = double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
                                        // A point with both values at zero aborts the whole
                                        // import. A failed parse leaves 0 and so lands here too.
                                        if (Math.Abs(lat) < double.Epsilon && Math.Abs(lon) < double.Epsilon)
                                        {
                                            error = "IMPOSSIBLE_TO_IMPORT";
                                            // Returning null here skips the rest of the file, the
                                            // group building and the catch-block log; the caller
                                            // gets only the error code.
                                            return null;
                                        }
                                        if (latParsed && lonParsed)
                                        {
                                            coordinates[count] = new LatLon
                                            {
                                                Lat = lat,
                                                Lon = lon
                                            };
                                            locations[count] = new Location(lat, lon);
                                            count++;
                                            continue;
                                        }
                                        // A value that failed to parse ends reading of this
                                        // element; the points before it are kept.
                                        isCorrect = false;
                                        break;
                                    }
                                    else
                                    {
                                        isCorrect = false;
                                        break;
                                    }
                                }
                                // Arrays are trimmed to count, so only parsed points reach the zone.
                                Array.Resize(ref coordinates, count);
                                Array.Resize(ref locations, count);
                                // Two or more points make a polygon whose bounding box comes from
                                // Area.GetOuterArea. When that returns null, the bounds stay as
                                // the parameterless MapZone constructor leaves them.
                                if (locations.Length > 1)
                                {
                                    Area? outerArea = Area.GetOuterArea(locations);
                                    MapZone mapZone = new MapZone
                                    {
                                        Name = zoneName,
                                        ShapeType = MapZoneShapeType.Polygon,
                                        Color = Color.FromRgb(241, 253, 68),
                                        Polygon = new PolygonZone
                                        {
                                            Coordinates = new System.Collections.Generic.List<LatLon>(coordinates)
                                        },
                                        IsVisible = true
                                    };
                                    if (outerArea.HasValue)
                                    {
                                        mapZone.NorthLat = outerArea.Value.NorthLatitude;
                                        mapZone.WestLon = outerArea.Value.WestLongitude;
                                        mapZone.SouthLat = outerArea.Value.SouthLatitude;
                                        mapZone.EastLon = outerArea.Value.EastLongitude;
                                    }
                                    mapZoneCollection.Add(mapZone);
                                }
                                else if (locations.Length == 1)
                                {
                                    // A single point becomes a point-of-interest zone. Its bounds
                                    // come from GeozoneArea.GetPoiOuterArea around that point with
                                    // radius 250.0, and the point itself is kept as a one-entry
                                    // polygon list.
                                    Location center = locations[0];
                                    double radius = 250.0;
                                    Area poiOuterArea = GeozoneArea.GetPoiOuterArea(center, radius);
                                    MapZone mapZone2 = new MapZone
                                    {
                                        Name = zoneName,
                                        ShapeType = MapZoneShapeType.Poi,
                                        Color = Color.FromRgb(241, 253, 68),
                                        Polygon = new PolygonZone
                                        {
                                            Coordinates = new System.Collections.Generic.List<LatLon>(coordinates)
                                        },
                                        IsVisible = true
                                    };
                                    mapZone2.NorthLat = poiOuterArea.NorthLatitude;
                                    mapZone2.WestLon = poiOuterArea.WestLongitude;
                                    mapZone2.SouthLat = poiOuterArea.SouthLatitude;
                                    mapZone2.EastLon = poiOuterArea.EastLongitude;
                                    mapZoneCollection.Add(mapZone2);
                                }
                                else
                                {
                                    // This element has no valid point, so no zone is added and
                                    // only the log flag is set.
                                    isCorrect = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Scout.Infrastructure.Logging.LogManager.ExceptionLog.Info("MapZoneFile.x05l2CiskxO().root == null");
                    }
                    if (!isCorrect)
                    {
                        Scout.Infrastructure.Logging.LogManager.ExceptionLog.Info("KmlData.Correct: NO ");
                    }
                    MapZoneGroupCollection mapZoneGroupCollection = new MapZoneGroupCollection();
                    // The group name is the current date as day, month and four-digit year. The
                    // "/" in the format is replaced by the current culture's date separator, so it
                    // may not be a slash.
                    string groupName = Scout.Plugins.Core.Client.DateHelpers.DateTimeHelper.Now.ToString("dd/MM/yyyy");
                    // The filled collection is assigned to the group's Zones field, replacing the
                    // collection its constructor made. The zones were also added before this, so
                    // the ZoneAdded handler that copies the group name onto zones does not run for
                    // them.
                    mapZoneGroupCollection.Add(new MapZoneGroup(groupName)
                    {
                        Zones = mapZoneCollection
                    });
                    // Groups and Zones share one collection instance, so a change made through
                    // either is seen through the other.
                    mapZoneFile.groups = mapZoneGroupCollection;
                    mapZoneFile.Zones = mapZoneCollection;
                    mapZoneFile.FilePath = fileName;
                }
                catch (Exception ex)
                {
                    // On an exception, only the message is logged and the file object is returned
                    // as built so far. If the failure comes before the final assignments, it has
                    // no zones and an empty FilePath, and error stays null.
                    Scout.Infrastructure.Logging.LogManager.ExceptionLog.Info(ex.Message);
                }
            }
            return mapZoneFile;
        }
    }
}
