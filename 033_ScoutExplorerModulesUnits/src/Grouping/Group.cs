/*
 * Groups map items by merging several QuadItem entries into one Group. The constructor derives the
 * group's screen center, geographic center and radius from the items, and leaves WeightCenter,
 * ScreenPoints and GeoPoints for the caller to set. GetDistance and Intersect read WeightCenter,
 * so it must be assigned before either is called.
 */
using Scout.Infrastructure.Geo;
using System;
using System.Windows;

namespace Scout.Explorer.Modules.Units.Grouping
{
    public class Group : IGroupedItem
    {
        // Свойства интерфейса «IGroupedItem».

        public double Radius { get; private set; }
        public QuadItem[] Items { get; private set; }
        public WeightPoint WeightCenter { get; set; }
        public Point[] ScreenPoints { get; set; }
        public Location[] GeoPoints { get; set; }
        public Point ScreenCenter { get; set; }
        public Location GeoCenter { get; set; }

        // Свойства класса.

        public bool IsSelected { get; set; }

        /// <summary>
        /// A null or empty array is stored as given and leaves Radius at 0 and both centers at
        /// their default values.
        /// </summary>
        public Group(QuadItem[] items)
        {
            Items = items;

            // Strict comparisons keep the first item found at each extreme, so ties resolve to the
            // lowest index.
            if (items != null && items.Length > 0)
            {
                // Определение центра и радиуса группы.

                double max_latitude = items[0].WeightCenter.Point.Y;
                double min_latitude = items[0].WeightCenter.Point.Y;
                double min_longitude = items[0].WeightCenter.Point.X;
                double max_longitude = items[0].WeightCenter.Point.X;

                int max_latitudeIndex = 0;
                int min_latitudeIndex = 0;
                int max_longitudeIndex = 0;
                int min_longitudeIndex = 0;

                for (int i = 1; i < items.Length; i++)
                {
                    if (items[i].WeightCenter.Point.X < min_longitude)
                    {
                        min_longitude = items[i].WeightCenter.Point.X;
                        min_longitudeIndex = i;
                    }
                    if (items[i].WeightCenter.Point.X > max_longitude)
                    {
                        max_longitude = items[i].WeightCenter.Point.X;
                        max_longitudeIndex = i;
                    }
                    if (items[i].WeightCenter.Point.Y > max_latitude)
                    {
                        max_latitude = items[i].WeightCenter.Point.Y;
                        max_latitudeIndex = i;
                    }
                    if (items[i].WeightCenter.Point.Y < min_latitude)
                    {
                        min_latitude = items[i].WeightCenter.Point.Y;
                        min_latitudeIndex = i;
                    }
                }

                // The screen center is the midpoint of the bounding box of the items'
                // weight-center points, with X read as longitude and Y as latitude.
                ScreenCenter = new Point((min_longitude + max_longitude) * 0.5, (max_latitude + min_latitude) * 0.5);
                // Latitude averages the geo-area centers of the items at the highest and lowest Y.
                // Longitude does the same for the items at the lowest and highest X. This is not a
                // bounding box of the geographic centers themselves.
                GeoCenter = new Location((items[max_latitudeIndex].GeoArea.Center.Latitude + items[min_latitudeIndex].GeoArea.Center.Latitude) * 0.5,
                    (items[min_longitudeIndex].GeoArea.Center.Longitude + items[max_longitudeIndex].GeoArea.Center.Longitude) * 0.5);

                // The group radius is the largest item radius. The radii are not summed.
                var radius = items[0].Radius;
                foreach (var item in items)
                {
                    if (item.Radius > radius)
                    {
                        radius = item.Radius;
                    }
                }
                Radius = radius;
            }
        }

        public double GetDistance(IGroupedItem another)
        {
            // Manhattan distance between the weight centers: points (0,0) and (3,4) give 7.
            return Math.Abs(another.WeightCenter.Point.X - WeightCenter.Point.X) + Math.Abs(another.WeightCenter.Point.Y - WeightCenter.Point.Y);
        }

        public bool Intersect(IGroupedItem another)
        {
            // The comparison is strict, so with radii 3 and 4, a distance of exactly 7 counts as
            // no intersection.
            return GetDistance(another) < Radius + another.Radius;
        }
    }
}
