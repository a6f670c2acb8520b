/*
 * Describes one map zone shaped as a rectangle, ellipse or polygon, and tests whether a
 * latitude/longitude point lies inside it. Rectangle and ellipse bounds live in four fields set by
 * the constructors or the bound setters, while polygon bounds are recomputed from
 * Polygon.Coordinates on every read. The _initialized flag marks that bounds have changed; Center
 * and CheckPointInZone then call _Init, which recomputes the center and the ellipse constants and
 * clears the flag. Zones can be chained through NextZone and PrevZone, and they carry group, id
 * and display data that the shape test does not use.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Scout.Plugins.Core.Client.Manager.Geofences.MapZones;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{    
    public class MapZone : ICloneable, IMapZone, IEquatable<IMapZone>
    {
        #region Внутренние поля

        //Последовательный проход по зоне - следующая зона
        private MapZone _nextZone;

        //Последовательный проход по зоне - предыдущая зона
        private MapZone _prevZone;

        //Представление цвета как Integer
        private int _argbColor;
        private bool _isVisible;
        private bool _isAdressSearch;


        //Является ли зона финишной (true)
        private bool _endZone;

        /// <summary>
        /// Raised by every constructor with bounds and by any bound setter that changes a value,
        /// and cleared by _Init. True means the cached center and ellipse constants must be
        /// recomputed before use.
        /// </summary>
        private bool _initialized;

        //Границы зоны
        private double _southLat;
        private double _westLon;
        private double _northLat;
        private double _eastLon;

        //Центральных координат зоны
        private double _centerLat;
        private double _centerLon;

        //Для оптимизации на фиксированный размер зоны
        private double _a;
        private double _b;
        private double _xx;
        private double _yy;
        private double _sqq;

        #endregion

        #region Свойства

        //Тип фигуры зоны
        public MapZoneShapeType ShapeType;

        //Название зоны
        public string Name;

        //Площадь прямоугольной зоны
        public double Square { get; set; }

        //Представление цвета как Integer
        public int ArgbColor
        {
            get
            {
                return _argbColor;
            }
            set
            {
                _argbColor = value;
            }
        }

        //Представление цвета как WPF Color
        [XmlIgnore]
        public System.Windows.Media.Color Color
        {
            get
            {
                System.Drawing.Color argbColor = System.Drawing.Color.FromArgb(_argbColor);
                if (argbColor == System.Drawing.Color.Transparent)
                {
                    argbColor = System.Drawing.Color.LightGreen;
                }

                return System.Windows.Media.Color.FromArgb(argbColor.A, argbColor.R, argbColor.G, argbColor.B);
            }
            set
            {
                var col = System.Drawing.Color.FromArgb(value.A, value.R, value.G, value.B);
                _argbColor = col.ToArgb();
            }
        }

        //Видимость зоны
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }

        //Разрешить поиск адреса
        public bool IsAddressSearch
        {
            get
            {
                return _isAdressSearch;
            }
            set
            {
                _isAdressSearch = value;
            }
        }

        //Является ли зона финишной (true)
        [XmlIgnore]
        public bool EndZone
        {
            get
            {
                return _endZone;
            }
            set
            {
                _endZone = value;
            }
        }

        //Последовательный проход по зоне - следующая зона
        [XmlIgnore]
        public MapZone NextZone
        {
            get
            {
                return _nextZone;
            }
            set
            {
                _nextZone = value;
            }
        }

        //Центральных координат зоны
        public LatLon Center
        {
            get
            {
                // The first read after a bound changes recomputes the center. A polygon zone built
                // with the parameterless constructor returns 0, 0 here until some bound setter
                // changes a value.
                if (_initialized)
                    _Init();

                return new LatLon { Lon = _centerLon, Lat = _centerLat };
            }
        }

        //Последовательный проход по зоне - предыдущая зона
        [XmlIgnore]
        public MapZone PrevZone
        {
            get
            {
                return _prevZone;
            }
            set
            {
                _prevZone = value;
            }
        }

        //Name of zone
        public string ZoneName
        {
            get { return this.Name; }
        }

        //Db Id zone
        public int IdZone { get; set; }

        //Db Id group
        public int IdGroup { get; set; }

        //Minimal time in zone for sequential passage zones
        [XmlIgnore]       
        public TimeSpan MinimalTimeInZone { get; set; }

        //Group name
        [XmlIgnore]       
        public string GroupName { get; set; }
       
        #endregion

        #region Методы
        
        #region Получение границ зоны  

        //Получение южной границы
        public double SouthLat
        {
            get
            {
                if (ShapeType == MapZoneShapeType.Polygon)
                {
                    // With no vertices each polygon bound reads -1, so an empty polygon's bounding
                    // box collapses to the single point -1, -1.
                    double result = -1;
                    if (Polygon.Coordinates.Count > 0)
                    {
                        result = Polygon.Coordinates[0].Lat;
                        // Each read scans every vertex. For vertex latitudes 10, 12 and 11,
                        // SouthLat is 10 and NorthLat is 12.
                        for (int i = 1; i < Polygon.Coordinates.Count; i++)
                        {
                            if (Polygon.Coordinates[i].Lat < result)
                                result = Polygon.Coordinates[i].Lat;
                        }
                    }
                    return result;
                }
                else
                    return _southLat;
            }
            set
            {
                // Only a changed value marks the zone for recomputation; assigning the same value
                // leaves the cached data alone. For polygon zones the field is still written, but
                // the getter ignores it.
                if (_southLat != value)
                {
                    _southLat = value;
                    _initialized = true;
                }
            }
        }

        //Получение западной границы
        public double WestLon
        {
            get
            {
                if (ShapeType == MapZoneShapeType.Polygon)
                {
                    double result = -1;
                    if (Polygon.Coordinates.Count > 0)
                    {
                        result = Polygon.Coordinates[0].Lon;
                        for (int i = 1; i < Polygon.Coordinates.Count; i++)
                        {
                            if (Polygon.Coordinates[i].Lon < result)
                                result = Polygon.Coordinates[i].Lon;
                        }
                    }
                    return result;
                }
                else
                    return _westLon;
            }
            set
            {
                if (_westLon != value)
                {
                    _westLon = value;
                    _initialized = true;
                }
            }
        }

        //Получение северной границы
        public double NorthLat
        {
            get
            {
                if (ShapeType == MapZoneShapeType.Polygon)
                {
                    double result = -1;
                    if (Polygon.Coordinates.Count > 0)
                    {
                        result = Polygon.Coordinates[0].Lat;
                        for (int i = 1; i < Polygon.Coordinates.Count; i++)
                        {
                            if (Polygon.Coordinates[i].Lat > result)
                                result = Polygon.Coordinates[i].Lat;
                        }
                    }
                    return result;
                }
                else
                    return _northLat;
            }
            set
            {
                if (_northLat != value)
                {
                    _northLat = value;
                    _initialized = true;
                }
            }
        }

        //Получение восточной границы
        public double EastLon
        {
            get
            {
                if (ShapeType == MapZoneShapeType.Polygon)
                {
                    double result = -1;
                    if (Polygon.Coordinates.Count > 0)
                    {
                        result = Polygon.Coordinates[0].Lon;
                        for (int i = 1; i < Polygon.Coordinates.Count; i++)
                        {
                            if (Polygon.Coordinates[i].Lon > result)
                                result = Polygon.Coordinates[i].Lon;
                        }
                    }
                    return result;
                }
                else
                    return _eastLon;
            }
            set
            {
                if (_eastLon != value)
                {
                    _eastLon = value;
                    _initialized = true;
                }
            }
        }

        #endregion

        #region Объекты для описания формы

        //Polygon Object
        public PolygonZone Polygon { get; set; }

        //Tunnel Object
        public TunnelZone Tunnel { get; set; }

        //Signature size
        [XmlIgnore]       
        public SizeF SignatureSize { get; set; }

        #endregion

        #region Методы для работы с фигурами

        private void _Init()
        {
            // The flag is cleared first, so later reads use the cache until another bound changes.
            _initialized = false;

            double a, b, c, d;

            // Polygon must be non-null here when ShapeType is Polygon, because its Coordinates are
            // read straight away.
            if (ShapeType == MapZoneShapeType.Polygon)
            {
                if (Polygon.Coordinates.Count > 0)
                {
                    double p_southLat = Polygon.Coordinates[0].Lat;
                    double p_NorthLat = Polygon.Coordinates[0].Lat;
                    double p_westLon = Polygon.Coordinates[0].Lon;
                    double p_EastLon = Polygon.Coordinates[0].Lon;

                    foreach (var item in Polygon.Coordinates)
                    {
                        if (item.Lat < p_southLat)
                            p_southLat = item.Lat;

                        if (item.Lat > p_NorthLat)
                            p_NorthLat = item.Lat;

                        if (item.Lon < p_westLon)
                            p_westLon = item.Lon;

                        if (item.Lon > p_EastLon)
                            p_EastLon = item.Lon;
                    }

                    // The polygon center is the middle of its bounding box, not the average of its
                    // vertices. Vertex longitudes 0, 1 and 10 give a center longitude of 5.
                    _centerLon = (p_westLon + p_EastLon) / 2;
                    _centerLat = (p_southLat + p_NorthLat) / 2;
                }
                // Polygon zones return before the ellipse constants are set. With no vertices, the
                // previous center is kept.
                return;
            }

            // For rectangles and ellipses the bounds come from the stored fields. A zone spanning
            // longitudes 10 to 14 gets a = 2 and _centerLon = 12.
            a = (EastLon - WestLon) / 2; // полуось1
            b = (NorthLat - SouthLat) / 2; // полуось2

            _centerLon = a + WestLon;
            _centerLat = b + SouthLat;

            if (ShapeType == MapZoneShapeType.Ellipse)
            {
                // c is the longitude semi-axis, so _yy = d - c is the latitude semi-axis and
                // _b = d - _yy the longitude one; with a = 2, b = 1: _yy = 1, _b = 2.
                c = a;
                d = a + b;

                _yy = d - c;
                _b = d - _yy;

                _xx = _yy * _yy;
                _sqq = _b * _b;

                // Squares are kept instead of semi-axes so the inside test in CheckPointInZone
                // needs no division.
                _a = _sqq * _xx;
            }
        }

        #endregion

        #region Методы для работы с зонами        

        /// <summary>
        /// Проверяет попала ли переданная координата внутрь зоны
        /// </summary>
        /// <param name="lat">Широта координаты</param>
        /// <param name="lon">Долгота координаты</param>
        /// <returns>True - координата внутри зоны, false - координата не внутри зоны</returns>
        public bool CheckPointInZone(double lat, double lon)
        {
            bool insideZone = false;

            // Recomputes the center and ellipse constants if a bound changed since the last call;
            // the ellipse branch below reads them directly.
            if (_initialized)
                _Init();

            switch (ShapeType)
            {
                #region Проверка на прямоугольнике

                case MapZoneShapeType.Rectangle:

                    // All four edges are inclusive, so a point exactly on a border counts as
                    // inside.
                    if ((lat >= SouthLat) && (lat <= NorthLat) &&
                        (lon >= WestLon) && (lon <= EastLon))
                        insideZone = true;

                    break;
                #endregion

                #region Проверка внутри эллипса

                case MapZoneShapeType.Ellipse:

                    // The raw fields equal the property values for non-polygon zones. Checking
                    // them first rejects points outside the bounding box before the squared test.
                    if ((lat >= _southLat) && (lat <= _northLat) &&
                        (lon >= _westLon) && (lon <= _eastLon))
                    {
                        // A zone with zero width or zero height is treated as containing no point,
                        // even one that lies within its bounds.
                        if (_b != 0 && _yy != 0)
                        {

                            // решение уравнения эллипса
                            var value = ((lon - _centerLon) * (lon - _centerLon)) * _xx +
                                        ((lat - _centerLat) * (lat - _centerLat)) * _sqq;

                            // This is the ellipse equation (dLon/lonSemi)² + (dLat/latSemi)² <= 1
                            // multiplied through by both squared semi-axes. With semi-axes 2
                            // (longitude) and 1 (latitude), a point 2 east of center gives 4·1 + 0
                            // = 4 <= 4, so it is inside on the border. A point 1 east and 1 north
                            // gives 1·1 + 1·4 = 5, so it is outside.
                            if (value <= _a)
                                insideZone = true;
                        }
                    }

                    break;
                #endregion

                #region Проверка многоугольника

                case MapZoneShapeType.Polygon:

                    // The bounding box comes from vertex scans and rejects distant points before
                    // the exact polygon test, which receives longitude first and latitude second.
                    if ((lat >= SouthLat) && (lat <= NorthLat) &&
                        (lon >= WestLon) && (lon <= EastLon))
                    {
                        insideZone = Polygon.CheckPointInZone(lon, lat);
                    }
                    break;

                #endregion
            }

            return insideZone;
        }

        #endregion

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создает новый объект типа MapZone без параметров
        /// </summary>
        public MapZone()
        {
        }

        //Конструктор с параметрами
        public MapZone(string description,
                        MapZoneShapeType shapeType,
                        double southLat,
                        double westLon,
                        double northLat,
                        double eastLon)
        {
            // Bounds are written to the fields directly, bypassing the setters, so _initialized is
            // raised explicitly below to force _Init on first use.
            _southLat = southLat;
            _westLon = westLon;
            _northLat = northLat;
            _eastLon = eastLon;
            Name = description;
            ShapeType = shapeType;
            Color = System.Windows.Media.Colors.LightGreen;
            IsVisible = true;
            IsAddressSearch = true;
            _initialized = true;
        }

        //Конструктор с параметрами
        public MapZone(string description,
                        MapZoneShapeType shapeType,
                        double southLat,
                        double westLon,
                        double northLat,
                        double eastLon,
                        System.Windows.Media.Color color,
                        bool visible,
                        bool adressSearch,
                        int idZone,
                        int idGroup)
        {
            // Same field-level initialization as the shorter constructor, with the caller's color,
            // flags and database ids instead of the defaults.
            _southLat = southLat;
            _westLon = westLon;
            _northLat = northLat;
            _eastLon = eastLon;
            Name = description;
            ShapeType = shapeType;
            Color = color;
            IsVisible = visible;
            IsAddressSearch = adressSearch;
            _initialized = true;

            IdZone = idZone;
            IdGroup = idGroup;
        }


        #endregion


        #region Implementation of ICloneable

        public object Clone()
        {
            // The copy is shallow: Polygon, Tunnel, NextZone and PrevZone are shared with the
            // original, so editing a clone's polygon vertices changes the original's shape too.
            // The cached center, ellipse constants and _initialized flag are copied as they are.
            return this.MemberwiseClone();
        }

        #endregion

        #region Implementation of IEquatable<IMapZone>

        public bool Equals(IMapZone other)
        {
            // Only MapZone instances can compare equal; any other IMapZone, or null, gives false.
            MapZone zone = other as MapZone;

            if (zone == null)
                return false;

            // Compares bounds through the getters (computed from vertices for polygons), the shape
            // and the name. Color, ids, visibility and group are ignored, so two polygons with
            // different vertices but the same bounding box and name compare equal.
            return zone.WestLon == WestLon &&
                zone.EastLon == EastLon &&
                zone.NorthLat == NorthLat &&
                zone.SouthLat == SouthLat &&
                zone.ShapeType == ShapeType &&
                zone.ZoneName == ZoneName;
        }

        #endregion
    }
}
