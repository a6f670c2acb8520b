/*
 * Wraps a list of GeoPoint behind the non-generic ICollection interface and adds indexed access,
 * appending and clearing. Every member forwards straight to the one inner list.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class GeoPointCollection : IGeoPointCollection, ICollection
    {
        IList<GeoPoint> _points;

        public GeoPointCollection()
        {
            _points = new List<GeoPoint>();
        }

        public GeoPointCollection(IList<GeoPoint> pSource)
        {
            // Keeps the caller's list itself rather than a copy, so later changes through either
            // reference are seen by both. A null source becomes an empty list.
            _points = pSource;
            if (_points == null)
            {
                _points = new List<GeoPoint>();
            }
        }

        public GeoPoint this[int index]
        {
            get { return _points[index]; }
            set { _points[index] = value; }
        } 

        public int Count
        {
            get
            {
                return _points.Count;
            }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public Object SyncRoot
        {
            get { return _points; }
        }

        public void CopyTo(Array array, int index)
        {
            // The target must be a GeoPoint array. Any other array type fails the cast with an
            // InvalidCastException.
            _points.CopyTo((GeoPoint[])array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return _points.GetEnumerator();
        } 

        public void Add(GeoPoint pGeoPoint)
        {
            _points.Add(pGeoPoint);
        }

        public void Clear()
        {
            this._points.Clear();
        }

        /// <summary>
        /// Hands out the inner list itself, not a copy.
        /// </summary>
        public IList<GeoPoint> GetList()
        {
            return _points;
        }
    }
}
